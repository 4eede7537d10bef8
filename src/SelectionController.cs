/*
 * Shows a four-option choice panel and reports the picked option to TutorialManager. Init fills
 * the four labels from one underscore-separated string, resets the option rows and slides the
 * panel in from the left. A click on an option hides the other three rows, shakes the chosen row,
 * then slides it right. Once that tween finishes, a coroutine closes the panel through
 * TutorialManager and sends the key "{prefsName}_{index}" on. Init must run before any click,
 * because the click path reads prefsName and hasDoubt that Init stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class SelectionController : MonoBehaviour
{
    /// <summary>
    /// Key prefix that waitForChangeSelection joins with the chosen index to name the next step.
    /// </summary>
    private string prefsName;
    /// <summary>
    /// Parts of the Init string; only indices 0 to 3 are shown.
    /// </summary>
    private string[] selectStatements;
    /// <summary>
    /// Decides whether the chosen key goes to JumpScenario or CallFromSelection; it is also passed
    /// on when the panel closes.
    /// </summary>
    private bool hasDoubt;

    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private TextMeshProUGUI selectionFirstStatement;
    [SerializeField]
    private TextMeshProUGUI selectionSecondStatement;
    [SerializeField]
    private TextMeshProUGUI selectionThirdStatement;
    [SerializeField]
    private TextMeshProUGUI selectionFourthStatement;
    [SerializeField]
    private RectTransform firstParent;
    [SerializeField]
    private RectTransform secondParent;
    [SerializeField]
    private RectTransform thirdParent;
    [SerializeField]
    private RectTransform fourthParent;

    /// <summary>
    /// Prepares the panel for a new question, so it can run again on the same object after an
    /// earlier selection.
    /// </summary>
    public void Init(string prefsName, string selectCommaSeparatedStatements, bool hasDoubt = false)
	{
        this.prefsName = prefsName;
        this.hasDoubt = hasDoubt;
        // A previous click hid three rows and moved one to x 700, so every row is shown again and
        // put back at its fixed y position with x 0.
        firstParent.gameObject.SetActive(true);
        secondParent.gameObject.SetActive(true);
        thirdParent.gameObject.SetActive(true);
        fourthParent.gameObject.SetActive(true);
        firstParent.anchoredPosition = new Vector2(0.0f,250.33f);
        secondParent.anchoredPosition = new Vector2(0.0f,101.1f);
        thirdParent.anchoredPosition = new Vector2(0.0f,-47.7f);
        fourthParent.anchoredPosition = new Vector2(0.0f,-196.5f);
        // The split is on '_', not on commas: "A_B_C_D" fills all four labels. With fewer than
        // four parts, the missing index throws IndexOutOfRangeException, and parts past the fourth
        // are ignored.
        selectStatements = selectCommaSeparatedStatements.Split('_');
        selectionFirstStatement.text = selectStatements[0];
        selectionSecondStatement.text = selectStatements[1];
        selectionThirdStatement.text = selectStatements[2];
        selectionFourthStatement.text = selectStatements[3];

        // Moves the panel 500 units left of its current x, then tweens its local x to 0 over one
        // second. For example, x 0 becomes -500 and slides back to 0.
        float tmpX = rectTransform.anchoredPosition.x;
        tmpX -= 500.0f;
        rectTransform.anchoredPosition = new Vector3(tmpX, rectTransform.anchoredPosition.y);

        rectTransform.DOLocalMoveX(0.0f, 1.0f);
    }
    
    /// <summary>
    /// Button handler, where selectNumber is 0 to 3 for the rows from top to bottom. Any other
    /// value only plays the sound. Each case runs the same chain on its own row: the row shakes,
    /// then slides off to the right, then the coroutine reports the choice.
    /// </summary>
    public void OnClickSelection(int selectNumber)
    {
        AudioController.Play("shake");
        switch (selectNumber)
        {
            case 0:
                // The three rows that were not chosen are hidden at once, so only the chosen row
                // stays visible during the animation.
                secondParent.gameObject.SetActive(false);
                thirdParent.gameObject.SetActive(false);
                fourthParent.gameObject.SetActive(false);
                // Shakes for 0.4 s with strength 1, vibrato 10, randomness 90, no snapping and
                // fade-out on. The slide starts only in OnComplete, so the two tweens run one
                // after the other.
                firstParent.DOShakePosition(0.4f, 1f, 10, 90f, false, true)
                        .OnStart(() => {
                        })
                        .OnUpdate(() =>
                        {
                        })
                        .OnComplete(() => {
                            // Slides the chosen row to local x 700 over 0.5 s. The coroutine
                            // starts only after this tween completes, so the panel stays open
                            // until the row has moved off.
                            firstParent.DOLocalMoveX(700.0f, 0.5f, false)
                            .OnStart(()=>
                            {
                            })
                            .OnUpdate(()=>
                            {
                            })
                            .OnComplete(()=>
                            {
                                StartCoroutine(waitForChangeSelection(selectNumber));
                            }
                            );
                        });
            break;

            case 1:
                firstParent.gameObject.SetActive(false);
                thirdParent.gameObject.SetActive(false);
                fourthParent.gameObject.SetActive(false);
                secondParent.DOShakePosition(0.4f, 1f, 10, 90f, false, true)
                        .OnStart(() => {
                        })
                        .OnUpdate(() =>
                        {
                        })
                        .OnComplete(() => {
                            secondParent.DOLocalMoveX(700.0f, 0.5f, false)
                            .OnStart(()=>
                            {
                            })
                            .OnUpdate(()=>
                            {
                            })
                            .OnComplete(()=>
                            {
                                StartCoroutine(waitForChangeSelection(selectNumber));
                            }
                            );
                        });
            break;

            case 2:
                firstParent.gameObject.SetActive(false);
                secondParent.gameObject.SetActive(false);
                fourthParent.gameObject.SetActive(false);
                thirdParent.DOShakePosition(0.4f, 1f, 10, 90f, false, true)
                        .OnStart(() => {
                        })
                        .OnUpdate(() =>
                        {
                        })
                        .OnComplete(() => {
                            thirdParent.DOLocalMoveX(700.0f, 0.5f, false)
                            .OnStart(()=>
                            {
                            })
                            .OnUpdate(()=>
                            {
                            })
                            .OnComplete(()=>
                            {
                                StartCoroutine(waitForChangeSelection(selectNumber));
                            }
                            );
                        });
            break;

            case 3:
                firstParent.gameObject.SetActive(false);
                secondParent.gameObject.SetActive(false);
                thirdParent.gameObject.SetActive(false);
                fourthParent.DOShakePosition(0.4f, 1f, 10, 90f, false, true)
                        .OnStart(() => {
                        })
                        .OnUpdate(() =>
                        {
                        })
                        .OnComplete(() => {
                            fourthParent.DOLocalMoveX(700.0f, 0.5f, false)
                            .OnStart(()=>
                            {
                            })
                            .OnUpdate(()=>
                            {
                            })
                            .OnComplete(()=>
                            {
                                StartCoroutine(waitForChangeSelection(selectNumber));
                            }
                            );
                        });
            break;
        }
    }

    /// <summary>
    /// Waits one frame, then closes the panel and passes on the key. For example, prefsName "q1"
    /// and selectNumber 2 give "q1_2".
    /// </summary>
    IEnumerator waitForChangeSelection(int selectNumber)
    {
        yield return null;
        // The close call comes before the scenario call and gets the same hasDoubt flag.
        TutorialManager.Instance.OnClickCloseSelectionController(hasDoubt);
        if(!hasDoubt)
        {
            TutorialManager.Instance.CallFromSelection(string.Format("{0}_{1}", prefsName, selectNumber));
        }
        else
        {
            TutorialManager.Instance.JumpScenario(string.Format("{0}_{1}", prefsName, selectNumber));
        }
    }
}
