using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 金庫のロジック。
/// </summary>
public class SafeController : MonoBehaviour
{
    /// <summary>
    /// Shows which way the dial turns; 左 when isLeft is true, otherwise 右.
    /// </summary>
    [SerializeField] private TextMeshProUGUI characterText = null; //!< 左 or 右
    private bool isLeft = false; //!< 左 か右 か

    [SerializeField] private TextMeshProUGUI numberText = null; //!< 数字
    [SerializeField] private GameObject imageBefore = null; //!< 金庫の開ける前。
    [SerializeField] private GameObject safeParent = null; //!< 金庫
    [SerializeField] private GameObject imageAfterPaper = null; //!< 金庫の開けた後

    /// <summary>
    /// Left/right presses concatenated as digits (left = 1, right = 0) and read as one int; leading
    /// rights vanish, so right, left, left is 11.
    /// </summary>
    private int correctLeftOrRight = 0; //!< 正解の左 or 右 
    /// <summary>
    /// Dial numbers of every confirmed step concatenated and read as one int, e.g. steps 3, 0, 5
    /// give 305.
    /// </summary>
    private int correctNumber = 0; //!< 正解の数字
    /// <summary>
    /// Grows by one entry per confirm and is emptied when a wrong attempt has as many steps as the
    /// correct number has digits.
    /// </summary>
    private List<int> leftOrRightList; //!< 押された左 or 右 をチェック。
    private List<int> numberList; //!< 押された数字
    private int number = 0; //!< 数字

    private string prefsName;  //!< 対応するPlayerPrefsの値

    /// <summary>
    /// 左右を切り替える押下事象
    /// </summary>
    public void OnClickLeftOrRight()
    {
        // Input is accepted only while the scenario is paused.
        if (!TutorialManager.Instance.IsPausingScenario()) return;

        AudioController.Play("safe_click");
        isLeft = !isLeft;
        setCharacterText();
    }

    /// <summary>
    /// 数字を増やす押下事象
    /// </summary>
    public void OnClickNumber()
    {
        if (!TutorialManager.Instance.IsPausingScenario()) return;

        AudioController.Play("safe_click");
        // The dial cycles 0 to 9 and wraps back to 0 after 9.
        number++;

        if (number == 10)
        {
            number = 0;
        }

        numberText.text = number.ToString();
    }

    /// <summary>
    /// 金庫から出てくる紙の押下事象
    /// </summary>
    public void OnClickItemPaper()
    {
        imageAfterPaper.SetActive(false);
        // Item index 7 is fixed for this safe; the saved key is chapter number plus the item
        // object's name.
        var itemPresenter = ItemController.Instance.GetItemPresenterByIndex(7);
        itemPresenter.Item.HasItem.Value = true;
        PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
        AudioController.Play("item_get");
        TutorialManager.Instance.SetHintNumber(8);
        TutorialManager.Instance.ShowItem();
    }

    /// <summary>
    /// 確認押下時
    /// </summary>
    public void OnClickNext()
    {
        if (!TutorialManager.Instance.IsPausingScenario()) return;

        // Left is stored as 1 and right as 0, matching the digit encoding of correctLeftOrRight.
        int intIsLeft = isLeft ? 1 : 0;

        leftOrRightList.Add(intIsLeft);
        numberList.Add(number);

        // On a wrong answer the dial is reset; the recorded steps are cleared once they are complete.
        if (checkUnLock())
        {
            AudioController.Play("equipment_open");
            TutorialManager.Instance.SetHintNumber(7);
            imageBefore.SetActive(false);
            imageAfterPaper.SetActive(true);
            TutorialManager.Instance.IconChange("small_launge_safe_before", "small_launge_safe_after", true);
            // The flag must be saved before CallScenerio, which builds its scenario name from the
            // saved value, e.g. "<prefsName>_1".
            PlayerPrefs.SetInt(prefsName, 1);
            safeParent.SetActive(false);
            TutorialManager.Instance.CallScenerio(string.Format("{0}_{1}", prefsName, PlayerPrefs.GetInt(prefsName)), false);
        } else {
            AudioController.Play("change_dial");
            if (numberList.Count >= correctNumber.ToString().Length)
            {
                leftOrRightList.Clear();
                numberList.Clear();
            }
            isLeft = false;
            number = 0;
            numberText.text = number.ToString();
            setCharacterText();
        }
    }

    /// <summary>
    /// unlockになるかチェック
    /// </summary>
    /// <returns>true:正解。</returns>
    private bool checkUnLock()
    {
        // Turns the recorded steps into two numbers and compares them with the expected ones, e.g.
        // right 3 then left 5 gives 01 → 1 and 35.
        string leftOrRightDigits = string.Empty;

        for (int i = 0; i < leftOrRightList.Count; i++)
        {
            leftOrRightDigits += leftOrRightList[i].ToString();
        }

        string numberDigits = string.Empty;
        for (int i = 0; i < numberList.Count; i++)
        {
            numberDigits += numberList[i].ToString();
        }

        return correctNumber == int.Parse(numberDigits) && correctLeftOrRight == int.Parse(leftOrRightDigits);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="correctLeftOrRight">正解の左 or 右 </param>
    /// <param name="correctNumber">正解の数字</param>
    public void Init(string prefsName, int correctLeftOrRight, int correctNumber)
    {
        isLeft = false;
        this.correctLeftOrRight = correctLeftOrRight;
        this.correctNumber = correctNumber;

        leftOrRightList = new List<int>();
        numberList = new List<int>();

        setCharacterText();

        number = 0;
        numberText.text = number.ToString();
        this.prefsName = prefsName;
        // A saved value of 1 means already opened: the safe stays hidden and only the paper is
        // shown.
        safeParent.SetActive(!(PlayerPrefs.GetInt(this.prefsName, 0) == 1));
        imageBefore.SetActive(!(PlayerPrefs.GetInt(this.prefsName, 0) == 1));
        imageAfterPaper.SetActive(PlayerPrefs.GetInt(this.prefsName, 0) == 1);
    }

    /// <summary>
    /// 左_右 を表示。
    /// </summary>
    private void setCharacterText()
    {
        if (isLeft)
        {
            characterText.text = "左";
        } else
        {
            characterText.text = "右";
        }
    }
}
