/*
 * Runs a four-letter code lock. Four reactive indices into A to Z are drawn as letters, and on
 * every change they are joined as decimal digits and compared with a goal number. A match is saved
 * to PlayerPrefs under a key given at init. Chapter 5 draws on a separate set of text fields and
 * runs a 20-second countdown that jumps to a bad-ending scenario when it runs out; a solve there
 * jumps to a success scenario one second later. alphaBetCode is created in Start, and LateInit
 * needs it, which is why LateInit waits several frames before writing values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Holds the four letter indices, 0 to 25; as ReactiveProperties, each change runs the controller's
/// subscriptions, which redraw the letter and re-check the code.
/// </summary>
public class AlphaBetCode{
    public ReactiveProperty<int> FirstNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> SecondNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> ThirdNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> FourthNumber = new ReactiveProperty<int>();
}

public class CharacterInputController : MonoBehaviour
{
    private AlphaBetCode alphaBetCode;

    /// <summary>
    /// The 26 letters; alphabets[index] is an index's letter, and Length - 1 (25) is the wrap point
    /// for the up and down buttons.
    /// </summary>
    private readonly static string[] alphabets = new string[] {
        "A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"
        };


    [SerializeField]
    private TextMeshProUGUI firstText;
    [SerializeField]
    private TextMeshProUGUI secondText;
    [SerializeField]
    private TextMeshProUGUI thirdText;
    [SerializeField]
    private TextMeshProUGUI fourthText;
    /// <summary>
    /// Shown on a solve outside chapter 5; its enabled flag also gates the plain, non-wrapping step
    /// in the up and down buttons.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI correntText;


    // 終章のみの暗号代入
    [SerializeField]
    private TextMeshProUGUI firstFinalText;
    [SerializeField]
    private TextMeshProUGUI secondFinalText;
    [SerializeField]
    private TextMeshProUGUI thirdFinalText;
    [SerializeField]
    private TextMeshProUGUI fourthFinalText;
    [SerializeField]
    private GameObject chapterCharacterGO;

    /// <summary>
    /// PlayerPrefs key that holds 1 once this code is solved; assigned in LateInit.
    /// </summary>
    private string prefsCharacterInput;
    /// <summary>
    /// PlayerPrefs key set to 1 on a solve outside chapter 5; LateInit assigns it only outside
    /// chapter 5.
    /// </summary>
    private string characterInputMove;
    /// <summary>
    /// Target for the joined digit string; replaced by correctNumber in LateInit.
    /// </summary>
    private int goalNumber = 1;

    [SerializeField]
    private TextMeshProUGUI countDownText;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribe on a ReactiveProperty fires at once with the current value. Each handler
        // therefore draws "A" and runs the check here, where goal 1 against value 0 does not
        // match.
        alphaBetCode = new AlphaBetCode();

        alphaBetCode.FirstNumber.Subscribe(num => {
            if(TutorialManager.Instance.GetChapterNumber() != 5){
                firstText.text = alphabets[num];
            }else{
                firstFinalText.text = alphabets[num];
            }
            checkCharacterInput();
        });
        alphaBetCode.SecondNumber.Subscribe(num => {
            if(TutorialManager.Instance.GetChapterNumber() != 5){
                secondText.text = alphabets[num];
            }else{
                secondFinalText.text = alphabets[num];
            }
            checkCharacterInput();
        });
        alphaBetCode.ThirdNumber.Subscribe(num => {
            if(TutorialManager.Instance.GetChapterNumber() != 5){
                thirdText.text = alphabets[num];
            }else{
                thirdFinalText.text = alphabets[num];
            }
            checkCharacterInput();
        });
        alphaBetCode.FourthNumber.Subscribe(num => {
            if(TutorialManager.Instance.GetChapterNumber() != 5){
                fourthText.text = alphabets[num];
            }else{
                fourthFinalText.text = alphabets[num];
            }
            checkCharacterInput();
        });

    }

    /// <summary>
    /// Indices are joined as decimal text, not one digit each. Indices 1, 2, 3, 4 give "1234", or
    /// 1234, but 12, 0, 3, 4 give "12034". Leading zeros vanish in the parse, so 0, 0, 1, 2 becomes
    /// 12, and the goal number has to be written in that form.
    /// </summary>
    private void checkCharacterInput(){
        var stringValue = $"{alphaBetCode.FirstNumber.Value}{alphaBetCode.SecondNumber.Value}{alphaBetCode.ThirdNumber.Value}{alphaBetCode.FourthNumber.Value}";
        
        var inputValue = int.Parse(stringValue);

        // The saved-flag check stops a solved code from firing again, both when indices change
        // afterwards and when LateInit restores the solved letters.
        if(goalNumber == inputValue && PlayerPrefs.GetInt(prefsCharacterInput) != 1){
            Debug.LogWarning("correct");
            AudioController.Play("correct_answer");
            PlayerPrefs.SetInt(prefsCharacterInput, 1);
            if(TutorialManager.Instance.GetChapterNumber() != 5){
                correntText.enabled = true;
                PlayerPrefs.SetInt(characterInputMove, 1);
                TutorialManager.Instance.SetHintNumber(7);
            }else{
                // In chapter 5 a solve hides the countdown and leaves the scenario jump to the
                // delayed coroutine.
                countDownText.gameObject.SetActive(false);
                StartCoroutine(lateShowAnswer4Final());
            }
        }
    }

    /// <summary>
    /// Waits one second, clears the DuringCharaCode UI flag and jumps to the success scenario;
    /// LateInit also calls it when the chapter-5 code was already solved.
    /// </summary>
    private IEnumerator lateShowAnswer4Final(){
        yield return new WaitForSeconds(1f);
        TutorialManager.Instance.GetUI.DuringCharaCode.Value = false;
        TutorialManager.Instance.JumpScenario("quiz_correct_2");
    }

    //--------------------------
    public void FirstUpButton(){
        // Each up and down pair steps one index with wrap-around: up from 25 (Z) gives 0 (A), and
        // down from 0 gives 25. The wrap runs whenever isUnLocked holds, while the plain step also
        // needs correntText hidden or chapter 5.
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.FirstNumber.Value == alphabets.Length - 1){
                alphaBetCode.FirstNumber.Value = 0;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.FirstNumber.Value++;
            }
        }
    }

    public void FirstDownButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.FirstNumber.Value == 0){
                alphaBetCode.FirstNumber.Value = alphabets.Length - 1;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.FirstNumber.Value--;
            }
        }
    }

    public void SecondUpButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.SecondNumber.Value == alphabets.Length - 1){
                alphaBetCode.SecondNumber.Value = 0;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.SecondNumber.Value++;
            }
        }
    }

    public void SecondDownButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.SecondNumber.Value == 0){
                alphaBetCode.SecondNumber.Value = alphabets.Length - 1;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.SecondNumber.Value--;
            }
        }
    }

    public void ThirdUpButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.ThirdNumber.Value == alphabets.Length - 1){
                alphaBetCode.ThirdNumber.Value = 0;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.ThirdNumber.Value++;
            }
        }
    }

    public void ThirdDownButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.ThirdNumber.Value == 0){
                alphaBetCode.ThirdNumber.Value = alphabets.Length - 1;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.ThirdNumber.Value--;
            }
        }
    }

    public void FourthUpButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.FourthNumber.Value == alphabets.Length - 1){
                alphaBetCode.FourthNumber.Value = 0;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.FourthNumber.Value++;
            }
        }
    }

    public void FourthDownButton(){
        if(isUnLocked()){
            AudioController.Play("safe_click");
            if(alphaBetCode.FourthNumber.Value == 0){
                alphaBetCode.FourthNumber.Value = alphabets.Length - 1;
            }else if(!correntText.enabled || TutorialManager.Instance.GetChapterNumber() == 5){
                alphaBetCode.FourthNumber.Value--;
            }
        }
    }

    /// <summary>
    /// Input is accepted only while TutorialManager reports the scenario as paused and this code's
    /// saved flag is not yet 1.
    /// </summary>
    private bool isUnLocked(){
        return TutorialManager.Instance.IsPausingScenario() && (PlayerPrefs.GetInt(prefsCharacterInput) != 1);
    }

    public void Init(string prefsCharacterInput, int correctNumber, string characterCorrect, string characterInputMove){
        StartCoroutine(LateInit(prefsCharacterInput, correctNumber, characterCorrect, characterInputMove));
    }

    /// <summary>
    /// The chapter-5 path of LateInit never reads the restore pattern or the move key, which
    /// InitFinal passes as empty strings.
    /// </summary>
    public void InitFinal(string prefsCharacterInput, int correctNumber){
        StartCoroutine(LateInit(prefsCharacterInput, correctNumber, string.Empty, string.Empty));
    }
    
    private IEnumerator LateInit(string prefsCharacterInput, int correctNumber, string characterCorrect, string characterInputMove){
        
        // The writes below need alphaBetCode from Start; skipping four frames puts Start ahead of
        // them when Init is called on the frame the object becomes active.
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        // These resets run the check before goalNumber and the key below are assigned, so at that
        // point they compare against the previous goal and key.
        alphaBetCode.FirstNumber.Value = 0;
        alphaBetCode.SecondNumber.Value = 0;
        alphaBetCode.ThirdNumber.Value = 0;
        alphaBetCode.FourthNumber.Value = 0;

        goalNumber = correctNumber;

        this.prefsCharacterInput = prefsCharacterInput;

        if(TutorialManager.Instance.GetChapterNumber() != 5){

            this.characterInputMove = characterInputMove;

            var prefsCharacterInputNumber = PlayerPrefs.GetInt(this.prefsCharacterInput);

            // A saved 0, also returned for a missing key, leaves the lock at AAAA with the correct
            // text hidden. A saved 1 shows the correct text and restores the letters from
            // characterCorrect as four underscore-separated indices, such as "1_2_3_4". Any other
            // value skips both cases.
            switch(prefsCharacterInputNumber){
                case 0 :
                    correntText.enabled = false;
                    break;

                case 1 :
                    correntText.enabled = true;

                    string[] chars = characterCorrect.Split('_');

                    alphaBetCode.FirstNumber.Value = int.Parse(chars[0]);
                    alphaBetCode.SecondNumber.Value = int.Parse(chars[1]);
                    alphaBetCode.ThirdNumber.Value = int.Parse(chars[2]);
                    alphaBetCode.FourthNumber.Value = int.Parse(chars[3]);
                    break; 
            }
        }else{
            chapterCharacterGO.SetActive(true);

            // If chapter 5's code is already solved, the countdown is skipped and only the delayed
            // success jump runs.
            if(PlayerPrefs.GetInt(this.prefsCharacterInput) == 1){
                StartCoroutine(lateShowAnswer4Final());
            }else{
                // Publish makes the countdown start only at Connect, which comes after the
                // subscriber is attached, so the first tick (20) reaches it.
                var startConnectableObservable = CreateCountDownObservable(20)
                    .Publish();

                startConnectableObservable.Subscribe(timer =>
                {
                    // Shows seconds as two digits; the values run from 20 down to 1, so the modulo
                    // leaves them unchanged.
                    countDownText.text = string.Format("{0:00}", timer % 60);
                },
                // 再生完了時（onCompletedが呼ばれた時）の処理
                () =>
                {
                    // On completion the bad-ending jump happens only if the code is still
                    // unsolved; a solve during the count lets the timer run on, but this step then
                    // does nothing.
                    if(PlayerPrefs.GetInt(this.prefsCharacterInput) != 1){
                        countDownText.gameObject.SetActive(false);
                        TutorialManager.Instance.GetUI.DuringCharaCode.Value = false;
                        TutorialManager.Instance.JumpScenario("doubt_adachi_bad_1");
                    }
                    
                })
                .AddTo(this); // GameObjectの破棄と同時にこのストリームの生存期間もなくなる
                startConnectableObservable.Connect();

                countDownText.gameObject.SetActive(true);
            }
        }
    }

    // 一秒ごとにcountTimeから1までカウントダウンし、最後にCompleteを出力して終了する
    private IObservable<int> CreateCountDownObservable(int countTime)
    {
        // Timer emits 0, 1, 2 and so on, at once and then every second, and countTime - x turns
        // these into 20, 19 and onward. TakeWhile ends the stream when it reaches 0, so ticks 20
        // to 1 arrive over 19 seconds and completion comes at the 20-second mark.
        return Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
            .Select(x => (int) (countTime - x)) // 何秒経ったかの値を反転する
            .TakeWhile(x => x > 0);
    }

}
