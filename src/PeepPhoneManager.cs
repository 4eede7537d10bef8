/*
 * Runs a four-digit passcode lock on a phone screen. Button clicks fill the DigitsPhoneNumber
 * slots from left to right, and each slot's subscription shows or hides its check image. The
 * fourth digit triggers checkUnlock, which starts one of two coroutines. A correct code swaps the
 * home screen for the browser screen, grants an item and saves the unlocked state under prefsName;
 * three wrong codes end the scene through TutorialManager. Init must follow Awake and precede
 * clicks, since Init sets the slots to the empty marker 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 盗み見たスマホ用のマネージャ。
/// </summary>
public class PeepPhoneManager : MonoBehaviour
{
    /// <summary>
    /// Number of wrong codes that ends the attempt; lateAfterNotCorrect compares with ==, so the
    /// end sequence runs when failCount reaches exactly 3.
    /// </summary>
    private const int MAX_FAIL_COUNT = 3;

    [SerializeField] private Image firstChceckDigit = null;
    [SerializeField] private Image secondCheckDigit = null;
    [SerializeField] private Image thirdCheckDigit = null;
    [SerializeField] private Image fourthCheckDigit = null;
    [SerializeField] private RectTransform headerDigitsParent = null;

    private DigitsPhoneNumber digitsPhoneNumber = null;

    /// <summary>
    /// Compared with the four digits read as one integer, so a code starting with 0 is matched by
    /// its value without the leading zero (0427 matches 427).
    /// </summary>
    private int correctDigits = 0; //! 正解の数字の組み合わせ
    private string prefsName; //! PlayerPrefs用の名前
    private int failCount = 0; //! 失敗回数

    [SerializeField] private RectTransform firstScreenTransform = null; //!  最初に表示されるホーム画面
    [SerializeField] private RectTransform secondScreenTransform = null; //!  ブラウザ画面

    [SerializeField] private TMPro.TextMeshProUGUI passwordInputText = null;

	private void Awake()
	{
        digitsPhoneNumber = new DigitsPhoneNumber();

    }

	// Start is called before the first frame update
	void Start()
    {
        // A ReactiveProperty pushes its current value on subscribe and then each change, so the
        // image shows whenever the slot holds 0 to 9 and hides at 10.
        digitsPhoneNumber.FirstDigit.Subscribe(firstNumber => {
            firstChceckDigit.enabled = firstNumber != 10;
        });

        digitsPhoneNumber.SecondDigit.Subscribe(secondNumber => {
            secondCheckDigit.enabled = secondNumber != 10;
        });

        digitsPhoneNumber.ThirdDigit.Subscribe(thirdNumber => {
            thirdCheckDigit.enabled = thirdNumber != 10;
        });

        digitsPhoneNumber.FourthDigit.Subscribe(fourthNumber => {
            fourthCheckDigit.enabled = fourthNumber != 10;
        });
    }

    /// <summary>
    /// 押下事象。
    /// </summary>
    public void OnClickButton(int number)
    {
        AudioController.Play("safe_click");
        // Fills the first slot still holding 10; once all four are full, clicks only play the
        // sound until lateAfterNotCorrect clears them, and after a success they stay full.
        if (digitsPhoneNumber.FirstDigit.Value == 10)
        {
            digitsPhoneNumber.FirstDigit.Value = number;
        } else if (digitsPhoneNumber.SecondDigit.Value == 10)
        {
            digitsPhoneNumber.SecondDigit.Value = number;
        } else if (digitsPhoneNumber.ThirdDigit.Value == 10)
        {
            digitsPhoneNumber.ThirdDigit.Value = number;
        }
        else if (digitsPhoneNumber.FourthDigit.Value == 10)
        {
            digitsPhoneNumber.FourthDigit.Value = number;
            // Checked only after the fourth digit lands, so a code always has four digits.
            checkUnlock();
        }
    }

    public void Init(string prefsName, int correctDigits, bool duringItemSelect)
    {
        this.correctDigits = correctDigits;
        this.prefsName = prefsName;
        // Hides the check images directly, because setting a slot to 10 when it already holds 10
        // sends no change to the subscriptions.
        deActiveCheckDigit();

        int prefsNameInt = PlayerPrefs.GetInt(this.prefsName, 0);

        // Half size while an item is being selected, full size otherwise.
        GetComponent<RectTransform>().localScale = duringItemSelect ? new Vector3(0.5f, 0.5f, 0.5f) : new Vector3(1.0f, 1.0f, 1.0f);

        // Saved state: 0 or a missing key shows the home screen, 1 (written on unlock) shows the
        // browser screen, and 2 leaves both screens as they are.
        switch (prefsNameInt)
        {
            case 0:
                firstScreenTransform.gameObject.SetActive(true);
                secondScreenTransform.gameObject.SetActive(false);

                break;
            case 1:
                firstScreenTransform.gameObject.SetActive(false);
                secondScreenTransform.gameObject.SetActive(true);

                break;
            case 2:

                break;
        }

        digitsPhoneNumber.FirstDigit.Value = 10;
        digitsPhoneNumber.SecondDigit.Value = 10;
        digitsPhoneNumber.ThirdDigit.Value = 10;
        digitsPhoneNumber.FourthDigit.Value = 10;
        headerDigitsParent.gameObject.SetActive(true);
        passwordInputText.text = "パスワードを入力";
        failCount = 0;
    }

    /// <summary>
    /// ロック解除のチェック。
    /// </summary>
    private void checkUnlock()
    {
		// Example: slots 1, 9, 0, 5 give "1905", which is parsed to 1905.
		string charDigits = digitsPhoneNumber.FirstDigit.Value.ToString() + digitsPhoneNumber.SecondDigit.Value.ToString() + digitsPhoneNumber.ThirdDigit.Value.ToString() + digitsPhoneNumber.FourthDigit.Value.ToString();

		int intDigits = int.Parse(charDigits);
		if (intDigits == correctDigits)
		{
            StartCoroutine(lateAfterUnlock());
        } else
        {
            StartCoroutine(lateAfterNotCorrect());
        }
    }

    /// <summary>
    /// 正解の時の処理。
    /// </summary>
    /// <returns></returns>
    IEnumerator lateAfterUnlock()
    {
		// Waits 0.2 s, then shrinks the home screen to zero over 0.5 s and waits that long before
		// swapping screens, so the animation finishes first.
		yield return new WaitForSeconds(0.2f);
		firstScreenTransform.DOScale(new Vector3(0, 0), 0.5f);
		yield return new WaitForSeconds(0.5f);
      
		firstScreenTransform.gameObject.SetActive(false);
		secondScreenTransform.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);

		var itemPresenter = ItemController.Instance.GetItemPresenterByIndex(6); // ここだけ決め打ちだけど・・・
        itemPresenter.Item.HasItem.Value = true;
		// Marks the item as obtained for this chapter under "{chapter}_{item object name}".
		PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
		AudioController.Play("item_get");
		TutorialManager.Instance.SetHintNumber(11);
        // Makes the next Init open straight to the browser screen.
        PlayerPrefs.SetInt(prefsName, 1);
        TutorialManager.Instance.ShowItemController();
    }

    /// <summary>
    /// 失敗の時の処理。
    /// </summary>
    /// <returns></returns>
    IEnumerator lateAfterNotCorrect()
    {
		yield return new WaitForSeconds(0.2f);
        headerDigitsParent.DOPunchPosition(new Vector3(10, 1.1f, 0), 0.5f, 10, 1.0f);
        AudioController.Play("vib_phone");
        // Waits slightly longer than the 0.5 s punch, then snaps the header back to its resting
        // position.
        yield return new WaitForSeconds(0.51f);
        headerDigitsParent.localPosition = Vector3.zero;
        failCount++;

        if (failCount == MAX_FAIL_COUNT)
        {
            headerDigitsParent.gameObject.SetActive(false);
            passwordInputText.text = "使用できません";
            yield return new WaitForSeconds(1.0f);
            TutorialManager.Instance.JumpScenario("doubt_shinagawa_bad_7");
            TutorialManager.Instance.GetUI.HasExplanationDone.Value = false;
            TutorialManager.Instance.GetUI.HasItem.Value = false;
            TutorialManager.Instance.GetUI.DuringPeepPhone.Value = false;
            TutorialManager.Instance.DeleteButton();
            TutorialManager.Instance.OnClickFinishDoubt(false);
            TutorialManager.Instance.ChapterTitleOut();
        }

        // Runs after every wrong code, including the third, so entry starts again from empty
        // slots.
        digitsPhoneNumber.FirstDigit.Value = 10;
        digitsPhoneNumber.SecondDigit.Value = 10;
        digitsPhoneNumber.ThirdDigit.Value = 10;
        digitsPhoneNumber.FourthDigit.Value = 10;
    }

    /// <summary>
    ///  チェックのついたものを非表示。
    /// </summary>
    private void deActiveCheckDigit()
    {
        firstChceckDigit.enabled = false;
        secondCheckDigit.enabled = false;
        thirdCheckDigit.enabled = false;
        fourthCheckDigit.enabled = false;
    }
}
