/*
 * Tracks a detergent step on a toilet bowl in a PlayerPrefs int under prefsName. Init restores the
 * images from the stored state. A tap while the given item is selected moves state 0 to
 * afterPrefsNum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToiletController : MonoBehaviour
{
    private int itemNumber;
    private string prefsName;
    [SerializeField]
    private Image detergentBefore;
    [SerializeField]
    private Image detergentAfter;
    private int afterPrefsNum;

    public void OnClickBowlTap()
    {
        // Acts only while the item at itemNumber is selected and the stored state is 0. A missing
        // key reads as 0.
        if(ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value && PlayerPrefs.GetInt(prefsName) == 0)
        {
            detergentBefore.enabled = true;
            // Only the before image is shown now, whatever afterPrefsNum is. The stored value
            // takes effect on the next Init: 1 shows the before image, and 2 shows the after image
            // and sets hint 3.
            PlayerPrefs.SetInt(prefsName, afterPrefsNum);
        }
    }

    public void Init(string prefsName, int itemNumber, int afterPrefsNum)
    {
        this.itemNumber = itemNumber;
        this.prefsName = prefsName;
        this.afterPrefsNum = afterPrefsNum;

        int prefsNumber = PlayerPrefs.GetInt(prefsName);
        Debug.LogWarning(string.Format("prefsNumber = {0}", prefsNumber));
        // Any state other than 0, 1 or 2 leaves both images as they were.
        switch(prefsNumber)
        {
            case 0:
                detergentAfter.enabled = false;
                detergentBefore.enabled = false;
                break;
            
            case 1:
                detergentBefore.enabled = true;
                detergentAfter.enabled = false;
                break;

            case 2:
                detergentBefore.enabled = false;
                detergentAfter.enabled = true;
                TutorialManager.Instance.SetHintNumber(3);
                break;
        }
    }
}
