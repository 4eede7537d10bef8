/*
 * Runs a two-step vase puzzle whose progress is a PlayerPrefs int under prefsName. Tapping the
 * vase with the item at itemNumber selected moves 0 to 1: the vase changes and a paper appears.
 * Tapping the paper moves 1 to 2 and gives the player the item at itemIndex. Init restores the
 * images from the stored state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToiletVaseController : MonoBehaviour
{
    [SerializeField]
    private Image beforeImage;
    [SerializeField]
    private Image afterImage;
    [SerializeField]
    private Image paper;

    private int itemNumber;
    private string prefsName;
    private int itemIndex;

    public void OnClickVase()
    {
        if (ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value && PlayerPrefs.GetInt(prefsName) == 0)
        {
            paper.enabled = true;
            beforeImage.enabled = false;
            afterImage.enabled = true;
            PlayerPrefs.SetInt(prefsName, 1);
            // Moves the hint to 5 once the vase has changed.
            TutorialManager.Instance.SetHintNumber(5);
        }
    }

    public void OnClickPaper()
    {
        // Works only in state 1, so a second tap after pickup does nothing.
        if (PlayerPrefs.GetInt(prefsName) == 1)
        {
            PlayerPrefs.SetInt(prefsName, 2);
            ItemPresenter itemPresenter = ItemController.Instance.GetItemPresenterByIndex(itemIndex);
            itemPresenter.Item.HasItem.Value = true;
            // Saves the pickup under "{chapter}_{item object name}" with value 1, alongside
            // HasItem being set in memory.
            PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
            TutorialManager.Instance.ShowItemController();
            paper.enabled = false;
        }
    }

    public void Init(string prefsName, int itemNumber, int itemIndex, string nextCommentPrefsName)
    {
        this.prefsName = prefsName;
        this.itemNumber = itemNumber;
        this.itemIndex = itemIndex;

        int prefsNumber = PlayerPrefs.GetInt(this.prefsName);
        // Any state other than 0, 1 or 2 leaves the images unchanged.
        switch (prefsNumber)
        {
            case 0:
                paper.enabled = false;
                beforeImage.enabled = true;
                afterImage.enabled = false;
                break;

            case 1:
                paper.enabled = true;
                beforeImage.enabled = false;
                afterImage.enabled = true;
                break;

            case 2:
                paper.enabled = false;
                beforeImage.enabled = false;
                afterImage.enabled = true;
                break;
        }
    }
}
