using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Utage;

/// <summary>
/// 宴のメッセージ処理.
/// </summary>
public class UtageRecieveMessage : MonoBehaviour
{

    //シナリオエンジン.
    [SerializeField]
    AdvEngine engine;

    /// <summary>
    /// アイテムID. (受け渡し用)
    /// </summary>
    static Dictionary<string, int> itemId;

    static Dictionary<string, int> picTouchData;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// コマンド.
    /// </summary>
    /// <param name="command">Command.</param>
    void OnDoCommand(AdvCommandSendMessage command)
    {
        // Dispatches on the script command name. Numeric arguments go through int.Parse, so a
        // missing or non-numeric argument throws instead of being skipped.
        switch (command.Name)
        {

            // Item Element
            case "ItemShow":
                // Arg2 is an item index, not a name.
                int itemid = int.Parse(command.Arg2);

                var item = ItemController.Instance.GetItemPresentByIndex(itemid);
                item.Item.HasItem.Value = true; 

                AudioController.Play("item_get");
                // The key is chapter number and item object name, e.g. "2_Key", set to 1 so the
                // pickup persists across sessions.
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), item.gameObject.name), 1);
                TutorialManager.Instance.ShowItemController();
                

                break;

            case "MoveScenario":
                string MoveScenario = command.Arg2;
                int ScenarioNum = int.Parse(command.Arg3);

                // Stores under the raw label with no chapter prefix, unlike ChangeStatusMoveRoom
                // and MoveRoomScenario.
                PlayerPrefs.SetInt(MoveScenario, ScenarioNum);
                break;

            case "EndScenario":
                // Runs as a coroutine on this component, so it stops if this object is disabled or
                // destroyed.
                StartCoroutine(TutorialManager.Instance.AfterChapter());
                break;

            case "PassCode":
                var passCodeGameObjectName = command.Arg2;
                var passCodeMoveNum = int.Parse(command.Arg3);
                var passCodeValueMoveLabel = int.Parse(command.Arg4);
                var passCodeScenarioNum = int.Parse(command.Arg5);
                TutorialManager.Instance.ShowPassCode(passCodeGameObjectName, passCodeMoveNum, passCodeValueMoveLabel, passCodeScenarioNum);
                break;
            case "ShowWindow":
                TutorialManager.Instance.TurningOnWindow();

                break;
            case "ChangeFloor":
                var floor = int.Parse(command.Arg2);
                TutorialManager.Instance.ChangeFloor(floor);
                break;
            case "CharaInput":
                var charaTouchInputField = command.Arg2;
                var charaTouchMoveNum = int.Parse(command.Arg3);
                var charaTouchMove = command.Arg4;
                var reappear = command.Arg5;
                TutorialManager.Instance.ShowCharaCode(charaTouchInputField, charaTouchMoveNum, charaTouchMove,reappear);
                break;

            case "IconChange":
                var changeIconName = command.Arg2;
                var changeTargetSprite = command.Arg3;
                TutorialManager.Instance.IconChange(changeIconName, changeTargetSprite,false);
                break;
            case "HasIconChange":
                var hasChangeIconName = command.Arg2;
                var hasChangeTargetSprite = command.Arg3;
                TutorialManager.Instance.IconChange(hasChangeIconName, hasChangeTargetSprite,true);
                break;
            
            case "ShowScrew":
                var screwMoveNum = int.Parse(command.Arg2);
                var screwChangeMoveNum = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowScrew(screwMoveNum, screwChangeMoveNum);
                break;
            case "CommonExpand":
                StartCoroutine(TutorialManager.Instance.CommonExpand());
                break;
            case "MoreLabel":
                var moreLabelName = command.Arg2;
                // Builds "label_value" from the stored progress, e.g. Door stored as 2 gives
                // "Door_2". A missing key reads as 0 and gives "Door_0".
                TutorialManager.Instance.MoreLabel(string.Format("{0}_{1}", moreLabelName, PlayerPrefs.GetInt(moreLabelName)));
                break;
            case "MoveScenarioUnderCondition":
                var moveScenarioUnderConditionLabel = command.Arg2;
                var moveScenarioConditionMoveNum = int.Parse(command.Arg3);
                var moveScenarioLabelNum = int.Parse(command.Arg4);
                // Advances only when the stored value equals the condition. An absent key counts
                // as 0.
                if (moveScenarioConditionMoveNum == PlayerPrefs.GetInt(moveScenarioUnderConditionLabel))
                {
                    PlayerPrefs.SetInt(moveScenarioUnderConditionLabel, moveScenarioLabelNum);
                }
                break;
            case "ToiletBowl":
                var gameObjectName = command.Arg2;
                var toiletBowlConditionNum = int.Parse(command.Arg3);
                var toiletBowlNumberLabel = int.Parse(command.Arg4);
                TutorialManager.Instance.ShowToiletBowl(gameObjectName, toiletBowlConditionNum, toiletBowlNumberLabel);
                break;
            case "ToiletVase":
                TutorialManager.Instance.ShowToiletVase(command.Arg2, int.Parse(command.Arg3), int.Parse(command.Arg4), command.Arg5);
                break;
            case "ToiletFlash":
                var prefsToiletFlashLabel = command.Arg2;
                var prefsToiletFlashConditionNum = int.Parse(command.Arg3);
                var prefsToiletFlashAimNum = int.Parse(command.Arg4);
                var prefsToiletFlashDestroy = command.Arg5;
                Debug.LogWarning(string.Format("prefsToiletFlashAimNum = {0}", prefsToiletFlashAimNum));
                Debug.LogWarning(string.Format("prefsToiletFlashConditionNum = {0}", prefsToiletFlashConditionNum));
                Debug.LogWarning(string.Format("PlayerPrefs getint  prefsToiletFlashLabel = {0}", PlayerPrefs.GetInt(prefsToiletFlashLabel)));
                // Only on a match is the label moved to the aim number and the Arg5 key set to the
                // condition number, not the aim number.
                if (PlayerPrefs.GetInt(prefsToiletFlashLabel) == prefsToiletFlashConditionNum)
                {
                    PlayerPrefs.SetInt(prefsToiletFlashLabel, prefsToiletFlashAimNum);
                    PlayerPrefs.SetInt(prefsToiletFlashDestroy, prefsToiletFlashConditionNum);
                }
                break;
            case "ShakeWindow":
                // Arg2 is read with a '.' decimal separator whatever the device locale.
                var vibrationPower = float.Parse(command.Arg2, System.Globalization.CultureInfo.InvariantCulture);
                TutorialManager.Instance.ShakeWindow(vibrationPower);
                break;
            case "SetHint":
                var seeHintNumber = int.Parse(command.Arg2);
                TutorialManager.Instance.SetHintNumber(seeHintNumber);
                break;
            case "Safe":
                var safeInputField = command.Arg2;
                var safeMoveNum = int.Parse(command.Arg3);
                var safeMoveLabel = int.Parse(command.Arg4);
                TutorialManager.Instance.ShowSafe(safeInputField, safeMoveNum, safeMoveLabel);
                break;
            case "Phone":
                var phoneName = command.Arg2;
                var movePhoneLabelNum = int.Parse(command.Arg3);
                var phoneOut = int.Parse(command.Arg4);
                // Only 1 means true. Any other number is false.
                TutorialManager.Instance.ShowPhone(phoneName, movePhoneLabelNum, phoneOut == 1 ? true : false);
                break;

            case "ItemTouch":
                var itemTouchName = command.Arg2;
                var itemTouchMoveNum = int.Parse(command.Arg3);
                var itemTouchMove = command.Arg4;
                var hasItem = command.Arg5;
                TutorialManager.Instance.ShowItemTouch(itemTouchName, itemTouchMoveNum, itemTouchMove, hasItem);
                break;
            case "PicTouch":
                var picTouchName = command.Arg2;
                var picTouchMoveNum = int.Parse(command.Arg3);
                var picTouchMoveLabel = int.Parse(command.Arg4);
                var picTouchHasItem = command.Arg5;
                TutorialManager.Instance.ShowPicTouch(picTouchName, picTouchMoveNum, picTouchMoveLabel,picTouchHasItem);
                break;

            case "Selection":
                var selectionCsvFile = command.Arg2;
                var hasItemSelection = command.Arg3;
                var selectionItemNum = int.Parse(command.Arg4);
                TutorialManager.Instance.ShowSelection(selectionCsvFile, hasItemSelection, selectionItemNum == 1 ? true : false);
                break;

            case "MoveRoomScenario":
                var mrsPrefsLabels = command.Arg2;
                var mrsPrefsValues = command.Arg3;
                var mrsScenarioId = command.Arg4;
                var mrsStatus = command.Arg5;
                // Arg2 needs at least two comma-separated labels and Arg3 two underscore-separated
                // values. Arg5 is "value_label", value first. Fewer parts throw
                // IndexOutOfRangeException.
                var mrsLabelParts = mrsPrefsLabels.Split(',');
                var mrsValueParts = mrsPrefsValues.Split('_');
                var mrsStatusParts = mrsStatus.Split('_');
                // Example: Arg2 "Room,Door", Arg3 "3_0", Arg5 "1_Lamp" on chapter 2 sets 2_Room=3,
                // 2_Door=0 and 2_Lamp=1.
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[0]), int.Parse(mrsValueParts[0]));
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[1]), int.Parse(mrsValueParts[1]));
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsStatusParts[1]), int.Parse(mrsStatusParts[0]));
                // Reads back the value just written, so a nonzero first value picks "Room_3" and
                // zero picks the bare "Room".
                var mrsScenarioLabel = PlayerPrefs.GetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[0]), 0) != 0
                    ? string.Format("{0}_{1}", mrsLabelParts[0], mrsValueParts[0])
                    : mrsLabelParts[0];
                // The room scenario is started later by a coroutine, not within this command.
                StartCoroutine(lateMoveRoomScenario(mrsScenarioLabel, mrsScenarioId));
                break;

            case "AdTvScreen":
                var tvScreenLabel = int.Parse(command.Arg2);
                TutorialManager.Instance.ShowAdTvScreen(tvScreenLabel);
                break;
            case "JumpScenario":
                string label = command.Arg2;
                TutorialManager.Instance.JumpScenario(label);
                break;
            case "BadEnding":
                var badMessage = command.Arg2;
                TutorialManager.Instance.ShowBadEnding(badMessage);
                break;
            case "DoubtItemUse":
                var doubtCsvName = command.Arg2;
                var doubtMove = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowDoubtItemUse(doubtCsvName, doubtMove);
                break;
            case "DefeatDoubt":
                var defeatNum = int.Parse(command.Arg2);
                TutorialManager.Instance.DefeatDoubt(defeatNum);
                break;
            case "ChangeStatusMoveRoom":
                var mrLabel = command.Arg2;
                var mrValue = int.Parse(command.Arg3);
                // The key is prefixed with the chapter number, e.g. "2_Door".
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrLabel), mrValue);
                break;
            case "PicTouchFinal":
                var ptHasItem = command.Arg2;
                var ptMove = int.Parse(command.Arg3);
                var ptMoveLabel = int.Parse(command.Arg4);
                var artefactColor = command.Arg5;
                TutorialManager.Instance.ShowPicTouchFinal(ptHasItem, ptMove, ptMoveLabel,artefactColor);
                break;
            case "CharaInputFinal":
                var chtHasItemName = command.Arg2;
                var chtMove = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowCharaCodeFinal(chtHasItemName, chtMove);
                break;
            case "ShowHideButtonController":
                var ins = int.Parse(command.Arg2);
                TutorialManager.Instance.ShowHideButtonController(ins == 1);
                break;
            case "ChapterTitleOut":
                TutorialManager.Instance.ChapterTitleOut();
                break;
            case "StopBgm":
                TutorialManager.Instance.StopBgm();
                break;
            case "CallSe":
                var seLabel = command.Arg2;
                TutorialManager.Instance.CallSe(seLabel);
                break;
            case "HiroshiWithoutBadEnding":
                TutorialManager.Instance.InitializeChapterFromDoubt();
                break;
            default:
                // Unknown command names are only logged, so a misspelled script command fails
                // silently.
                Debug.Log("Unknown Message:" + command.Name);
                break;
        }
    }

    /// <summary>
    /// Yields two frames before calling the room scenario, so the call happens after this command's
    /// handling has returned.
    /// </summary>
    IEnumerator lateMoveRoomScenario(string label, string id)
    {
        yield return null;
        yield return null;
        TutorialManager.Instance.CallRoomScenerio(label, id, false);
    }

    /// <summary>
    /// 待機処理.
    /// </summary>
    /// <param name="command">Command.</param>
    void OnWait(AdvCommandSendMessage command)
    {
        // Only "InputFileld", spelled exactly so, keeps the scenario waiting. Every other command
        // clears IsWait and lets the script continue at once.
        switch (command.Name)
        {
            case "InputFileld":
                break;

            default:
                command.IsWait = false;
                break;
        }
    }
}
