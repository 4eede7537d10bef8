/*
 * Responds to a tap on a screen object once Init has stored an index into ItemController's
 * children, acting only when that item is both selected and owned. Outside chapter 5 it plays a
 * click and shows a large ad banner. In chapter 5 it shows one of two answer objects instead,
 * chosen by a saved progress value. Enabling or disabling the component hides the banner and both
 * answers.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using NendUnityPlugin.AD;

public class AdTvController : MonoBehaviour
{
    
    // 標示パネル
    [SerializeField]
    private NendAdBanner nendBigBanner;
    [SerializeField]
    private GameObject fifthAnswer;
    [SerializeField]
    private GameObject finalAnswer;
    /// <summary>
    /// Child index into ItemController's transform; it stays 0 until Init sets it.
    /// </summary>
    private int itemIndexNumber;

    private void OnEnable()
    {
        nendBigBanner.Hide();
        fifthAnswer.SetActive(false);
        finalAnswer.SetActive(false);
    }

    private void OnDisable()
    {
        nendBigBanner.Hide();
        fifthAnswer.SetActive(false);
        finalAnswer.SetActive(false);
    }

    // item初期化
    public void Init(int itemIndexNumber)
    {
        this.itemIndexNumber = itemIndexNumber;
    }

    // 画面選択時
    public void OnClickScreen()
    {
        // 調べたいアイテムを入手してるか
        var itemPresenter = ItemController.Instance.transform.GetChild(itemIndexNumber).GetComponent<ItemPresenter>();

        if (itemPresenter.Item.IsSelected.Value && itemPresenter.Item.HasItem.Value)
        {
            AudioController.Play("safe_click");
            if (TutorialManager.Instance.GetChapterNumber() != 5)
            {
                nendBigBanner.Show();
            }
            else
            {
                int prefsNum = PlayerPrefs.GetInt("5_aisle_5_4", 0);
                Debug.LogWarning($"prefsNum = {prefsNum}");
                // Any saved value other than 2, including 0 for a missing key, shows the fifth
                // answer with hint 6; exactly 2 shows the final answer with hint 23.
                if (prefsNum != 2)
                {
                    fifthAnswer.SetActive(true);
                    TutorialManager.Instance.SetHintNumber(6);
                }
                else
                {
                    finalAnswer.SetActive(true);
                    TutorialManager.Instance.SetHintNumber(23);
                }
            }
        }
    }
}
