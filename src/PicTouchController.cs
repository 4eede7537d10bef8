/*
 * Runs a puzzle of four tappable pictures whose positions together form a four-digit answer. Each
 * tap advances one counter and turns or swaps its picture according to picType. checkNumber then
 * joins the four counters into an integer and compares it with correctNumber. On a match it shows
 * the correct label and stores 1 under prefsName; this blocks further taps and makes the next Init
 * show the solved layout. Init must run before any tap. For picType 2 without a sprite name, Init
 * also starts a 30-second countdown that sends an unsolved puzzle to a failure scenario.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 写真タッチのクイズのコントローラー。
/// </summary>
public class PicTouchController : MonoBehaviour
{
	private string prefsName; //! 対応するPlayerPrefsの値
	/// <summary>
	/// 0 means eight turns of 45°, 1 means four turns of 90°, and any other value cycles the
	/// picture through its sprite list.
	/// </summary>
	private int picType = 0; //! 写真の種類
	private int correctNumber = 0; //! 正解の数字

	/// <summary>
	/// Tap count for the first picture, kept in 0..7 for picType 0, in 0..3 for picType 1, and in 0
	/// to list size minus 1 otherwise; it is one digit of the answer.
	/// </summary>
	private int firstPicNumber = 0; //! 現在出ている1番目の絵。
	private int secondPicNumber = 0; //! 現在出ている2番目の絵。
	private int thirdPicNumber = 0; //! 現在出ている3番目の絵。
	private int fourthPicNumber = 0; //! 現在出ている4番目の絵。

    private string spriteName; //! 絵をResources.Loadで使う場合の名前。

    [SerializeField] private Image fristImage = null; //! 1番目の写真。
    [SerializeField] private Image secondImage = null; //! 2番目の写真。
    [SerializeField] private Image thirdImage = null; //! 3番目の写真。
    [SerializeField] private Image fourthImage = null; //! 4番目の写真。

    [SerializeField] private RectTransform firstPicTransform = null; //!  1番目の写真。
    [SerializeField] private RectTransform secondPicTransform = null; //!  2番目の写真。
    [SerializeField] private RectTransform thirdPicTransform = null; //!  3番目の写真。
    [SerializeField] private RectTransform fourthPicTransform = null; //!  4番目の写真。

	[SerializeField] private TextMeshProUGUI correctLabel = null; //! 正解のラベル
	[SerializeField] private List<Sprite> firstSprites = null; //! 寄せ書きの1番目の写真
	[SerializeField] private List<Sprite> secondSprites = null; //! 寄せ書きの2番目の写真
	[SerializeField] private List<Sprite> thirdSprites = null; //! 寄せ書きの3番目の写真
	[SerializeField] private List<Sprite> fourthSprites = null; //! 寄せ書きの4番目の写真

	[SerializeField] private TextMeshProUGUI countDownText = null; //! カウントダウン用のテキスト。

    /// <summary>
    /// 1番目の絵の押下事象。
    /// </summary>
    public void OnClickFirstPic()
    {
        // Taps work only while the stored value is 0 or missing; once checkNumber stores 1, the
        // pictures are frozen.
        if (PlayerPrefs.GetInt(prefsName) != 0) return;
        AudioController.Play("safe_click");
        firstPicNumber++;

        if (picType == 0)
        {
            // Eight 45° steps make a full turn, so the eighth tap wraps the counter to 0 and
            // writes the local rotation instead of turning again.
            if (firstPicNumber == 8)
            {
                firstPicNumber = 0;
                firstPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                firstPicTransform.Rotate(new Vector3(0, 0, -45.0f));
            }
        } else if (picType == 1)
        {
            // Same wrap for four 90° steps.
            if (firstPicNumber == 4)
            {
                firstPicNumber = 0;
                firstPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                firstPicTransform.Rotate(new Vector3(0, 0, -90.0f));
            }
        } else
        {
            // Wrapping before indexing keeps the counter inside the sprite list.
            if (firstPicNumber == firstSprites.Count)
            {
                firstPicNumber = 0;
            }

            fristImage.overrideSprite = firstSprites[firstPicNumber];
        }

        // Checked after every tap, so the answer is accepted the moment all four counters match.
        checkNumber();
    }

    /// <summary>
    /// 2番目の押下事象。
    /// </summary>
    public void OnClickSecondPic()
    {
        if (PlayerPrefs.GetInt(prefsName) != 0) return;

        AudioController.Play("safe_click");
        secondPicNumber++;

        if (picType == 0)
        {
            if (secondPicNumber == 8)
            {
                secondPicNumber = 0;
                secondPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                secondPicTransform.Rotate(new Vector3(0, 0, -45.0f));
            }
        } else if (picType == 1)
        {
            if (secondPicNumber == 4)
            {
                secondPicNumber = 0;
                secondPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                secondPicTransform.Rotate(new Vector3(0, 0, -90.0f));
            }
        } else
        {
            if (secondPicNumber == secondSprites.Count)
            {
                secondPicNumber = 0;
            }

            secondImage.overrideSprite = secondSprites[secondPicNumber];
        }

        checkNumber();
    }

    /// <summary>
    /// 3番目の押下事象。
    /// </summary>
    public void OnClickThirdPic()
    {
        if (PlayerPrefs.GetInt(prefsName) != 0) return;

        AudioController.Play("safe_click");
        thirdPicNumber++;

        if (picType == 0)
        {
            if (thirdPicNumber == 8)
            {
                thirdPicNumber = 0;
                thirdPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                thirdPicTransform.Rotate(new Vector3(0, 0, -45.0f));
            }
        } else if (picType == 1)
        {
            if (thirdPicNumber == 4)
            {
                thirdPicNumber = 0;
                thirdPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                thirdPicTransform.Rotate(new Vector3(0, 0, -90.0f));
            }
        } else
        {
            if (thirdPicNumber == thirdSprites.Count)
            {
                thirdPicNumber = 0;
            }

            thirdImage.overrideSprite = thirdSprites[thirdPicNumber];
        }

        checkNumber();
    }

    /// <summary>
    /// 4番目の押下事象。
    /// </summary>
    public void OnClickFourthPic()
    {
        if (PlayerPrefs.GetInt(prefsName) != 0) return;

        fourthPicNumber++;
        AudioController.Play("safe_click");

        if (picType == 0)
        {
            if (fourthPicNumber == 8)
            {
                fourthPicNumber = 0;
                fourthPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                fourthPicTransform.Rotate(new Vector3(0, 0, -45.0f));
            }
        } else if (picType == 1)
        {
            if (fourthPicNumber == 4)
            {
                fourthPicNumber = 0;
                fourthPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
            } else
            {
                fourthPicTransform.Rotate(new Vector3(0, 0, -90.0f));
            }
        } else
        {
            if (fourthPicNumber == fourthSprites.Count)
            {
                fourthPicNumber = 0;
            }

            fourthImage.overrideSprite = fourthSprites[fourthPicNumber];
        }

        checkNumber();
    }

    /// <summary>
    /// 数字をチェックして、正解だったら、正解ラベルをつけます。
    /// </summary>
    private void checkNumber()
    {
        // Example: counters 1, 4, 6, 5 give "1465" and then 1465; a leading 0 drops out (0, 3, 2,
        // 1 give 321), and a counter of 10 or more adds two characters.
        string charNumber = string.Format("{0}{1}{2}{3}", firstPicNumber, secondPicNumber, thirdPicNumber, fourthPicNumber);
        int intNumber = int.Parse(charNumber);

        if (intNumber == this.correctNumber)
        {
            correctLabel.enabled = true;
            // Storing 1 locks the taps and lets Init restore the solved state.
            PlayerPrefs.SetInt(prefsName, 1);
            AudioController.Play("correct_answer");

            // Chapter 5 continues the scenario after a short delay; in chapter 3 the answer 1465
            // also moves the hint to 4.
            if (TutorialManager.Instance.GetChapterNumber() == 5)
            {
                StartCoroutine(lateShowCorrect());
            }

            if (TutorialManager.Instance.GetChapterNumber() == 3 && intNumber == 1465)
            {
                TutorialManager.Instance.SetHintNumber(4);
            }
        }
    }

    /// <summary>
    /// 正解の吹き出しを見せる。
    /// </summary>
    /// <returns></returns>
    IEnumerator lateShowCorrect()
    {
        // Waits 0.1 s before jumping to the correct-answer scenario and ending the picture-touch
        // mode.
        yield return new WaitForSeconds(0.1f);
        TutorialManager.Instance.JumpScenario("quiz_correct_1");
        TutorialManager.Instance.GetUI.DuringPicTouch.Value = false;
    }

	/// <summary>
	/// このスクリプトがアタッチされているGameObjectが基本エクスピリエンスを開始した時のために初期化。
	/// </summary>
	/// <param name="prefsName">対応するPlayerPrefsの値</param>
	/// <param name="picType">写真の種類</param>
    public void Init(string prefsName, int picType, int correctNumber, string spriteName = "")
    {
        this.prefsName = prefsName;
        this.picType = picType;
        this.correctNumber = correctNumber;

        this.spriteName = spriteName;
        firstPicNumber = 0;
        // Every counter and rotation is reset first, so the solved branch below can turn each
        // picture from the start by a whole multiple of its step.
        firstPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
        secondPicNumber = 0;
        secondPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
        thirdPicNumber = 0; 
        thirdPicTransform.localRotation = new Quaternion(0, 0, 0, 0);
        fourthPicNumber = 0;
        fourthPicTransform.localRotation = new Quaternion(0, 0, 0, 0);

        // Any stored value other than 1, including a missing key, starts a fresh puzzle.
        if (PlayerPrefs.GetInt(this.prefsName) != 1)
        {
            if (!this.spriteName.Equals(string.Empty))
            {
                // With a sprite name, the four pictures are loaded from Resources at
                // Texture/small/{name}_1 to _4 instead of the serialized lists, and no countdown
                // starts.
                fristImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/small/{0}_1", this.spriteName));
                secondImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/small/{0}_2", this.spriteName));
                thirdImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/small/{0}_3", this.spriteName));
                fourthImage.overrideSprite = Resources.Load<Sprite>(string.Format("Texture/small/{0}_4", this.spriteName));
            } else
            {
                // The counters are 0 here, so each picture shows the first sprite of its list.
                fristImage.overrideSprite = firstSprites[firstPicNumber];
                secondImage.overrideSprite = secondSprites[secondPicNumber];
                thirdImage.overrideSprite = thirdSprites[thirdPicNumber];
                fourthImage.overrideSprite = fourthSprites[fourthPicNumber];

                if (this.picType == 2)
                {
                    
                    // Publish makes the countdown one shared timer that starts only at Connect,
                    // after the subscriber is attached.
                    var countdown = CreateCountDownObservable(30).Publish();

                    countdown.Subscribe(timer => {
                        // Ticks show 30 down to 1 as two digits (30 gives "30", 5 gives "05").
                        countDownText.text = string.Format("{0:00}", timer % 60);
                    }, () => {
                        // The completion handler checks the stored value again, so a puzzle solved
                        // before time runs out does not trigger the failure scenario.
                        if (PlayerPrefs.GetInt(this.prefsName) != 1)
                        {
                            countDownText.gameObject.SetActive(false);
                            TutorialManager.Instance.GetUI.DuringPicTouch.Value = false;
                            TutorialManager.Instance.JumpScenario("doubt_adachi_bad_1");
                        }
                    }).AddTo(this);

                    countdown.Connect();
                    countDownText.gameObject.SetActive(true);
                }
            }

            correctLabel.enabled = false;
        } else
        {
            // Rebuilds the counters from the answer's decimal digits, so correctNumber needs at
            // least four digits; 1465 gives counters 1, 4, 6, 5.
            var correctNumbers = this.correctNumber.ToString().ToCharArray();
            firstPicNumber = int.Parse(correctNumbers[0].ToString());
            secondPicNumber = int.Parse(correctNumbers[1].ToString());
            thirdPicNumber = int.Parse(correctNumbers[2].ToString());
            fourthPicNumber = int.Parse(correctNumbers[3].ToString());

            if (this.picType == 0)
            {
                // Turns each picture from the reset rotation by its counter times the step; for
                // example, a 6 in picType 0 turns it by -270°.
                firstPicTransform.Rotate(new Vector3(0, 0, -45.0f * firstPicNumber));
                secondPicTransform.Rotate(new Vector3(0, 0, -45.0f * secondPicNumber));
                thirdPicTransform.Rotate(new Vector3(0, 0, -45.0f * thirdPicNumber));
                fourthPicTransform.Rotate(new Vector3(0, 0, -45.0f * fourthPicNumber));
            } else if (this.picType == 1)
            {
                firstPicTransform.Rotate(new Vector3(0, 0, -90.0f * firstPicNumber));
                secondPicTransform.Rotate(new Vector3(0, 0, -90.0f * secondPicNumber));
                thirdPicTransform.Rotate(new Vector3(0, 0, -90.0f * thirdPicNumber));
                fourthPicTransform.Rotate(new Vector3(0, 0, -90.0f * fourthPicNumber));
            } else
            {
                // For other types, the answer digits index the sprite lists directly.
                fristImage.overrideSprite = firstSprites[firstPicNumber];
                secondImage.overrideSprite = secondSprites[secondPicNumber];
                thirdImage.overrideSprite = thirdSprites[thirdPicNumber];
                fourthImage.overrideSprite = fourthSprites[fourthPicNumber];
            }

            correctLabel.enabled = true;
            // A solved puzzle reopened in chapter 5 replays the correct-answer scenario.
            if (TutorialManager.Instance.GetChapterNumber() == 5)
            {
                StartCoroutine(lateShowCorrect());
            }
        }
    }

    private IObservable<int> CreateCountDownObservable(int countTime)
    {
        // Timer emits 0, 1, 2, … every second, starting at once. Select maps x to countTime - x
        // (30, 29, …), and TakeWhile completes the stream when 0 arrives, after countTime seconds,
        // without emitting it.
        return Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
                            .Select(x => (int)(countTime - x))
                            .TakeWhile(x => x > 0);
    }   
}
