/*
 * Handles the item-choice step of a doubt scene. The use button is hidden on each enable and shown
 * by ShowSelectButton. On click, a selected item's name is passed to the scenario, which jumps to
 * <prefix>_1 when the item's list position equals the index from Init and to <prefix>_0 otherwise.
 * The items and the item UI are then put away.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class DoubtItemSelectController : MonoBehaviour
{
    [SerializeField]
    private GameObject itemUseButtonGO;
    private string scenarioPrefix;
    private int correctItemIndex;

    private void Start(){
  
    }

    private void OnEnable(){
        itemUseButtonGO.SetActive(false);
    }

    public void OnClickItemUse(){
        List<ItemPresenter> items = ItemController.Instance.GetAllItems();

        foreach (var item in items)
        {
            // The loop does not stop at a match: each selected item runs the whole body.
            if(item.Item.IsSelected.Value){
                TutorialManager.Instance.GetUI.DuringPeepPhone.Value = false;
                TutorialManager.Instance.SetParameterItemSelect("item_select", item.ItemName);
                // The position counts within GetAllItems' list, so correctItemIndex is 2 for the
                // third item there.
                if(items.IndexOf(item) == correctItemIndex){
                    TutorialManager.Instance.JumpScenario($"{scenarioPrefix}_{1}");
                }else{
                    TutorialManager.Instance.JumpScenario($"{scenarioPrefix}_{0}");
                }
                
                ItemController.Instance.NonActiveItems();

                TutorialManager.Instance.GetUI.HasItem.Value = false;
                TutorialManager.Instance.SelectedDoubtItemUse();
            }
        }
    }

    public void ShowSelectButton(){
        itemUseButtonGO.SetActive(true);
    }

    public void Init(string scenarioPrefix, int correctItemIndex){
        this.scenarioPrefix = scenarioPrefix;
        this.correctItemIndex = correctItemIndex;
    }
}
