/*
 * Implements a screw puzzle in which each of four screw buttons turns once and appends its id to
 * sequenceList, but only while the tutorial scenario is paused and the required item is selected.
 * Once all four are turned, the click order is compared with the goalNumber given to Init. A match
 * hides the screws, saves a PlayerPrefs flag and advances the hint, and Init reads that flag to
 * keep a solved puzzle hidden.
 */
using UniRx;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScrewController : MonoBehaviour
{
    [SerializeField] RectTransform leftTopTransform;
    [SerializeField] RectTransform leftBottomTransform;
    [SerializeField] RectTransform rightTopTransform;
    [SerializeField] RectTransform rightBottmTransform;
    [SerializeField] GameObject beforeScrewGO;
    /// <summary>
    /// Ids 1 to 4 (left top, left bottom, right top, right bottom) in click order; each id appears
    /// at most once.
    /// </summary>
    List<int> sequenceList;
    int goalNumber;
    int itemNumber;

    private void Start()
    {
        sequenceList = new List<int>();
    }

    public void OnClickLeftTop()
    {
        // Clicks only count while the scenario is paused; past this point the click sound plays
        // even if the item check fails.
        if (!TutorialManager.Instance.IsPausingScenario()) return;
        AudioController.Play("safe_click");
        // A screw already in the list is ignored, and the item at itemNumber in ItemController
        // must be selected.
        if (!sequenceList.Any(sequence => sequence == 1) && ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value) {
            sequenceList.Add(1);
            leftTopTransform.rotation = Quaternion.Euler(0f, 0f, 90f);
            checkScrewSequence();
        }
    }

    public void OnClickLeftBottom()
    {
        if (!TutorialManager.Instance.IsPausingScenario()) return;
        AudioController.Play("safe_click");
        if (!sequenceList.Any(sequence => sequence == 2) && ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value) {
            sequenceList.Add(2);
            leftBottomTransform.rotation = Quaternion.Euler(0f, 0f, 90f);
            checkScrewSequence();
        }
    }

    public void OnClickRightTop()
    {
        if (!TutorialManager.Instance.IsPausingScenario()) return;
        AudioController.Play("safe_click");
        if (!sequenceList.Any(sequence => sequence == 3) && ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value) {
            sequenceList.Add(3);
            rightTopTransform.rotation = Quaternion.Euler(0f, 0f, 90f);
            checkScrewSequence();
        }
    }

    public void OnClickRightBottom()
    {
        if (!TutorialManager.Instance.IsPausingScenario()) return;
        AudioController.Play("safe_click");
        if (!sequenceList.Any(sequence => sequence == 4) && ItemController.Instance.GetItemPresenterByIndex(itemNumber).Item.IsSelected.Value) {
            sequenceList.Add(4);
            rightBottmTransform.rotation = Quaternion.Euler(0f, 0f, 90f);
            checkScrewSequence();
        }
    }

    void checkScrewSequence()
    {
        // Nothing is checked until all four screws are turned.
        if (sequenceList.Count != 4) return;
        // Digits are joined in click order, so right top, left top, right bottom, left bottom
        // gives 3142.
        int number = int.Parse($"{sequenceList[0]}{sequenceList[1]}{sequenceList[2]}{sequenceList[3]}");
        // On a wrong order the list stays full and every screw stays turned, so further clicks add
        // nothing until Init runs again.
        if (goalNumber == number) {
            AudioController.Play("item_get");
            TutorialManager.Instance.IconChange("small_toilet_jikokeihatu_screw_before", "small_toilet_jikokeihatu_screw_after", true);
            PlayerPrefs.SetInt("jikokeihatu", 1);
            beforeScrewGO.SetActive(false);
            leftTopTransform.gameObject.SetActive(false);
            leftBottomTransform.gameObject.SetActive(false);
            rightBottmTransform.gameObject.SetActive(false);
            rightTopTransform.gameObject.SetActive(false);
            TutorialManager.Instance.SetHintNumber(6);
        }
    }

    public void Init(int goalNumber, int itemNumber)
    {
        this.itemNumber = itemNumber;
        // A stored flag of 1 means the puzzle was solved earlier, so the screws stay hidden and
        // goalNumber is left unset.
        if (PlayerPrefs.GetInt("jikokeihatu") == 1) {
            beforeScrewGO.SetActive(false);
            leftTopTransform.gameObject.SetActive(false);
            leftBottomTransform.gameObject.SetActive(false);
            rightBottmTransform.gameObject.SetActive(false);
            rightTopTransform.gameObject.SetActive(false);
        } else {
            this.goalNumber = goalNumber;
            sequenceList = new List<int>();
            leftTopTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
            leftBottomTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
            rightTopTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
            rightBottmTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }
}
