/*
 * Positions a tutorial UI button from its touchButtonDto and, when clicked, builds a scenario
 * label and asks TutorialManager to run it. Awake caches the RectTransform, so SetButton must run
 * after Awake and after touchButtonDto is assigned. Start waits for IsReady before running a slide
 * tween for button types -6 and -5. OnClick often adds a suffix to jumpLabel from a PlayerPrefs
 * counter, keyed either by the label alone or by the chapter number plus the label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class TouchButton : MonoBehaviour
{

    /// <summary>
    /// Cached in Awake; Start and SetButton both use it.
    /// </summary>
    RectTransform rectTransform;
    public TouchButtonDto touchButtonDto { get; set; }

    public bool IsReady;
    public int ButtonType;
    [SerializeField] Image image;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    IEnumerator Start()
    {
        // Yields one frame per pass; if IsReady is never set, the tween below never starts.
        while (!IsReady)
            yield return 0;

        switch (ButtonType)
        {
            // The button jumps 100 units right of its anchored x, then its local x tweens to 320
            // over 0.4 seconds.
            case -6:
                float rightPositionX = rectTransform.anchoredPosition.x;
                rightPositionX += 100;
                rectTransform.anchoredPosition = new Vector3(rightPositionX, rectTransform.anchoredPosition.y);
                rectTransform.DOLocalMoveX(320, 0.4f);
                break;
            // Mirror of -6: shifts 100 units left, then tweens local x to -320.
            case -5:
                float positionX = rectTransform.anchoredPosition.x;
                positionX -= 100;
                rectTransform.anchoredPosition = new Vector3(positionX, rectTransform.anchoredPosition.y);
                rectTransform.DOLocalMoveX(-320, 0.4f);
                break;
        }
    }

    public void SetButton()
    {
        int chapterNumber = TutorialManager.Instance.GetChapterNumber();
        // Key is chapter plus label, e.g. chapter 2 and label "door" read "2_door"; an unset key
        // gives 0.
        var value = PlayerPrefs.GetInt(chapterNumber + "_" + touchButtonDto.jumpLabel, 0);
        // Only types -1 to -4 use the saved value as an index into x and y, so it must be below
        // both array lengths; e.g. value 1 uses x[1] and -y[1]. All other types use entry 0. The
        // stored y is negated.
        rectTransform.anchoredPosition =
            touchButtonDto.Type == -1 || touchButtonDto.Type == -2
                || touchButtonDto.Type == -3 || touchButtonDto.Type == -4
                ? new Vector3(touchButtonDto.x[value], -touchButtonDto.y[value])
                : new Vector3(touchButtonDto.x[0], -touchButtonDto.y[0])
            ;

        rectTransform.sizeDelta = new Vector2(touchButtonDto.width, touchButtonDto.height);
    }

    public void OnClick()
    {
        // Clicks do nothing unless the scenario is paused and no doubt selection is in progress.
        if (!TutorialManager.Instance.IsPausingScenario()
            || TutorialManager.Instance.GetUI.DuringSelectDoubt.Value)
            return;

        // The room name is the text after the first '/', e.g. "moveroom/hall" gives "hall"; a
        // label without '/' throws here.
        if (touchButtonDto.jumpLabel.Contains("moveroom"))
        {
            // Types 8 and 9 read the counter keyed by the room name alone and pass true. Saved 0
            // gives "hall"; saved 2 gives "hall_2".
            if (touchButtonDto.Type == 8 || touchButtonDto.Type == 9)
            {
                TutorialManager.Instance.CallRoomScenerio(PlayerPrefs.GetInt(touchButtonDto.jumpLabel.Split('/')[1]) == 0
                ? touchButtonDto.jumpLabel.Split('/')[1]
                : touchButtonDto.jumpLabel.Split('/')[1]
                  + "_"
                  + PlayerPrefs.GetInt(touchButtonDto.jumpLabel.Split('/')[1]), touchButtonDto.buttonId, true);
            }
            else
            {
                // Other types key the counter as chapter plus "_" plus room, e.g. "3_hall", and
                // pass false.
                TutorialManager.Instance.CallRoomScenerio(PlayerPrefs.GetInt(
                                                              TutorialManager.Instance.GetChapterNumber() + "_" +
                                                              touchButtonDto.jumpLabel.Split('/')[1]) == 0
                ? touchButtonDto.jumpLabel.Split('/')[1]
                : touchButtonDto.jumpLabel.Split('/')[1]
                  + "_"
                  + PlayerPrefs.GetInt(TutorialManager.Instance.GetChapterNumber() + "_" +
                                       touchButtonDto.jumpLabel.Split('/')[1]), touchButtonDto.buttonId, false);
            }
            // Returning here keeps the Type switch below from also firing for room moves.
            return;
        }

        switch (touchButtonDto.Type)
        {
            case 0:
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel, false);
                break;
            case 1:
                // Unlike the room branch, the counter is appended even when 0, e.g. label "talk"
                // gives "talk_0" if nothing is stored.
                Debug.LogWarning(touchButtonDto.jumpLabel + "_" + PlayerPrefs.GetInt(touchButtonDto.jumpLabel));
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + PlayerPrefs.GetInt(touchButtonDto.jumpLabel), false);
                break;
            case 2:
                // Each child of ItemController whose trimmed name equals the trimmed Value
                // triggers a call. If the item is both selected and held, Value is added as a
                // suffix; otherwise the plain label is used.
                foreach (Transform child in ItemController.Instance.transform)
                {
                    Debug.LogWarning(child.gameObject.name);
                    Debug.LogWarning(touchButtonDto.Value);
                    if (child.gameObject.name.Trim().Equals(touchButtonDto.Value.Trim()))
                    {
                        if (child.gameObject.GetComponent<ItemPresenter>().Item.IsSelected.Value
                            && child.gameObject.GetComponent<ItemPresenter>().Item.HasItem.Value)
                        {
                            Debug.LogWarning(touchButtonDto.jumpLabel + "_" + touchButtonDto.Value.Trim());
                            TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + touchButtonDto.Value.Trim(), false);
                        }
                        else
                        {
                            Debug.LogWarning("touchButtonDto jumplabel = " + touchButtonDto.jumpLabel);
                            TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel, false);
                        }
                    }
                }
                break;
            case 3:
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel, false);
                break;
            case 4:
                // Hides the button controller before the scenario starts.
                TutorialManager.Instance.ShowHideButtonController(false);
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + PlayerPrefs.GetInt(touchButtonDto.jumpLabel), false);
                break;
            case 5:
                // Same label as case 1, but passes true as the second argument.
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + PlayerPrefs.GetInt(touchButtonDto.jumpLabel), true);
                break;
            case 6:
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel, false);
                // Hides this button's image after starting the scenario.
                DeactiveImage();
                break;
            case 7:
                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + PlayerPrefs.GetInt(touchButtonDto.jumpLabel), true);
                break;
            case 8:
                foreach (Transform child in ItemController.Instance.transform)
                {
                    if (child.gameObject.name.Trim().Equals(touchButtonDto.Value.Trim()))
                    {
                        if (child.gameObject.GetComponent<ItemPresenter>().Item.IsSelected.Value
                            && child.gameObject.GetComponent<ItemPresenter>().Item.HasItem.Value)
                        {
                            // Case 8 adds the counter only when it is non-zero, e.g. "label_key_2"
                            // against "label_key".
                            if (PlayerPrefs.GetInt(touchButtonDto.jumpLabel) != 0)
                            {
                                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel
                                                                      + "_"
                                                                      + touchButtonDto.Value.Trim()
                                                                      + "_"
                                                                      + PlayerPrefs.GetInt(touchButtonDto.jumpLabel), false
                                );
                            }
                            else
                            {
                                TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel + "_" + touchButtonDto.Value.Trim(), false);
                            }
                        }
                        else
                        {
                            TutorialManager.Instance.CallScenerio(touchButtonDto.jumpLabel, false);
                        }
                    }
                }
                break;
            // Unknown types are ignored.
            default:
                break;
        }
    }

    public void DeactiveImage()
    {
        // image is serialized and may be unassigned, so both toggles check for null first.
        if (image != null)
            image.enabled = false;
    }
    public void ActiveImage()
    {
        if (image != null)
            image.enabled = true;
    }
}
