/*
 * Handles scenario commands passed in as Utage AdvCommandSendMessage objects and dispatches them
 * by Name. Arguments arrive as the strings Arg2 to Arg5. Most cases parse the numeric ones and
 * forward them to TutorialManager.Instance, which shows the puzzle screens, items and scenario
 * jumps. Other cases read and write progress integers in PlayerPrefs themselves, under either a
 * bare label or a key of the form "{chapter}_{label}". A few cases start coroutines on this
 * component. OnWait separately decides whether a command is waited on.
 */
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
        // Each case reads its arguments from Arg2 onward. int.Parse uses the current culture and
        // throws on null, empty or non-numeric text, so a malformed argument ends the handler with
        // an exception.
        switch (command.Name)
        {

            // Item Element
            case "ItemShow":
                // Arg2 is the index used to look up the item's presenter in ItemController.
                int itemIndex = int.Parse(command.Arg2);

                var itemPresenter = ItemController.Instance.GetItemPresenterByIndex(itemIndex);
                itemPresenter.Item.HasItem.Value = true; 

                AudioController.Play("item_get");
                // Persists the pickup under a chapter-prefixed key. If GetChapterNumber gives 3
                // and the presenter's GameObject is named Key, the key is "3_Key" and the stored
                // value is 1.
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), itemPresenter.gameObject.name), 1);
                TutorialManager.Instance.ShowItemController();
                

                break;

            case "MoveScenario":
                string moveScenarioLabel = command.Arg2;
                // The label is a bare PlayerPrefs key with no chapter prefix, so Arg2 "door" with
                // Arg3 "2" sets "door" to 2 for every chapter.
                int moveScenarioNum = int.Parse(command.Arg3);

                PlayerPrefs.SetInt(moveScenarioLabel, moveScenarioNum);
                break;

            case "EndScenario":
                // The coroutine runs on this component, so it stops if this GameObject is disabled
                // or destroyed before it finishes.
                StartCoroutine(TutorialManager.Instance.AfterChapter());
                break;

            case "PassCode":
                // Arg3, Arg4 and Arg5 must all parse as integers before ShowPassCode runs; Arg2 is
                // passed on as text.
                var prefsPassCode = command.Arg2;
                var passCodeCorrectNumber = int.Parse(command.Arg3);
                var passCodeItemImageType = int.Parse(command.Arg4);
                var passCodeItemIndex = int.Parse(command.Arg5);
                TutorialManager.Instance.ShowPassCode(prefsPassCode, passCodeCorrectNumber, passCodeItemImageType, passCodeItemIndex);
                break;
            case "ShowWindow":
                TutorialManager.Instance.TurningOnWindow();

                break;
            case "ChangeFloor":
                var floor = int.Parse(command.Arg2);
                TutorialManager.Instance.ChangeFloor(floor);
                break;
            case "CharaInput":
                // Unlike PassCode, only Arg3 is parsed here; Arg2, Arg4 and Arg5 are passed on as
                // text.
                var prefsCharacterInput = command.Arg2;
                var charaCorrectNumber = int.Parse(command.Arg3);
                var characterCorrect = command.Arg4;
                var characterInputMove = command.Arg5;
                TutorialManager.Instance.ShowCharaCode(prefsCharacterInput, charaCorrectNumber, characterCorrect,characterInputMove);
                break;

            case "IconChange":
                var deactiveObjectName = command.Arg2;
                var activeObjectName = command.Arg3;
                // The two icon cases differ only in the last argument: false here and true for
                // HasIconChange.
                TutorialManager.Instance.IconChange(deactiveObjectName, activeObjectName,false);
                break;
            case "HasIconChange":
                var hasChangeDeactiveObjectName = command.Arg2;
                var hasChangeActiveObjectName = command.Arg3;
                TutorialManager.Instance.IconChange(hasChangeDeactiveObjectName, hasChangeActiveObjectName,true);
                break;
            
            case "ShowScrew":
                var screwSequenceNumber = int.Parse(command.Arg2);
                var screwItemNumber = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowScrew(screwSequenceNumber, screwItemNumber);
                break;
            case "CommonExpand":
                StartCoroutine(TutorialManager.Instance.CommonExpand());
                break;
            case "MoreLabel":
                var moreLabelName = command.Arg2;
                // Builds the label from the bare key's current value, which is 0 when unset. Arg2
                // "desk" holding 2 gives "desk_2", and an unset "desk" gives "desk_0".
                TutorialManager.Instance.MoreLabel(string.Format("{0}_{1}", moreLabelName, PlayerPrefs.GetInt(moreLabelName)));
                break;
            case "MoveScenarioUnderCondition":
                var moveScenarioUnderConditionLabel = command.Arg2;
                var moveScenarioConditionNum = int.Parse(command.Arg3);
                var moveScenarioLabelNum = int.Parse(command.Arg4);
                // A guarded step on a bare key. With stored 1, Arg3 "1" and Arg4 "2", the key
                // moves to 2; any other stored value leaves it unchanged. An unset key reads 0, so
                // Arg3 "0" matches it.
                if (moveScenarioConditionNum == PlayerPrefs.GetInt(moveScenarioUnderConditionLabel))
                {
                    PlayerPrefs.SetInt(moveScenarioUnderConditionLabel, moveScenarioLabelNum);
                }
                break;
            case "ToiletBowl":
                var toiletBowlPrefsName = command.Arg2;
                var toiletBowlItemNumber = int.Parse(command.Arg3);
                var toiletBowlAfterPrefsNum = int.Parse(command.Arg4);
                TutorialManager.Instance.ShowToiletBowl(toiletBowlPrefsName, toiletBowlItemNumber, toiletBowlAfterPrefsNum);
                break;
            case "ToiletVase":
                // Arg3 and Arg4 are parsed inline, so a bad number throws before ShowToiletVase is
                // entered; Arg2 and Arg5 stay text.
                TutorialManager.Instance.ShowToiletVase(command.Arg2, int.Parse(command.Arg3), int.Parse(command.Arg4), command.Arg5);
                break;
            case "ToiletFlash":
                var prefsToiletFlashLabel = command.Arg2;
                var prefsToiletFlashConditionNum = int.Parse(command.Arg3);
                var prefsToiletFlashAimNum = int.Parse(command.Arg4);
                var prefsToiletFlashDestroy = command.Arg5;
                // These warnings log the inputs and the stored value on every call, whether or not
                // the condition matches.
                Debug.LogWarning(string.Format("prefsToiletFlashAimNum = {0}", prefsToiletFlashAimNum));
                Debug.LogWarning(string.Format("prefsToiletFlashConditionNum = {0}", prefsToiletFlashConditionNum));
                Debug.LogWarning(string.Format("PlayerPrefs getint  prefsToiletFlashLabel = {0}", PlayerPrefs.GetInt(prefsToiletFlashLabel)));
                // When the Arg2 key holds Arg3, it advances to Arg4 and the Arg5 key is set to
                // Arg3. For example, label at 1, Arg3 "1", Arg4 "2" and Arg5 "pipe" leave label at
                // 2 and pipe at 1. Both keys are bare, with no chapter prefix.
                if (PlayerPrefs.GetInt(prefsToiletFlashLabel) == prefsToiletFlashConditionNum)
                {
                    PlayerPrefs.SetInt(prefsToiletFlashLabel, prefsToiletFlashAimNum);
                    PlayerPrefs.SetInt(prefsToiletFlashDestroy, prefsToiletFlashConditionNum);
                }
                break;
            case "ShakeWindow":
                // Arg2 is read with a '.' decimal separator whatever the device locale.
                var shakeDurationTime = float.Parse(command.Arg2, System.Globalization.CultureInfo.InvariantCulture);
                TutorialManager.Instance.ShakeWindow(shakeDurationTime);
                break;
            case "SetHint":
                var hintNumber = int.Parse(command.Arg2);
                TutorialManager.Instance.SetHintNumber(hintNumber);
                break;
            case "Safe":
                var safePrefsName = command.Arg2;
                var safeLeftOrRight = int.Parse(command.Arg3);
                var safeNumber = int.Parse(command.Arg4);
                TutorialManager.Instance.ShowSafe(safePrefsName, safeLeftOrRight, safeNumber);
                break;
            case "Phone":
                var phonePrefsName = command.Arg2;
                var phoneCorrectDigits = int.Parse(command.Arg3);
                var duringItemSelect = int.Parse(command.Arg4);
                // Only Arg4 "1" passes true; any other integer passes false.
                TutorialManager.Instance.ShowPhone(phonePrefsName, phoneCorrectDigits, duringItemSelect == 1);
                break;

            case "ItemTouch":
                var itemTouchPrefsName = command.Arg2;
                var itemTouchItemType = int.Parse(command.Arg3);
                // Arg4 is passed on as text, not parsed, unlike the index in ItemShow.
                var itemTouchIndexNumber = command.Arg4;
                var itemTouchSpriteName = command.Arg5;
                TutorialManager.Instance.ShowItemTouch(itemTouchPrefsName, itemTouchItemType, itemTouchIndexNumber, itemTouchSpriteName);
                break;
            case "PicTouch":
                var picTouchPrefsName = command.Arg2;
                var picTouchPicType = int.Parse(command.Arg3);
                var picTouchCorrectNumber = int.Parse(command.Arg4);
                var picTouchSpriteName = command.Arg5;
                TutorialManager.Instance.ShowPicTouch(picTouchPrefsName, picTouchPicType, picTouchCorrectNumber,picTouchSpriteName);
                break;

            case "Selection":
                var selectionPrefsName = command.Arg2;
                var selectionStatements = command.Arg3;
                var selectionHasDoubt = int.Parse(command.Arg4);
                // Arg4 "1" means true; Arg3 is passed on as one unsplit string.
                TutorialManager.Instance.ShowSelection(selectionPrefsName, selectionStatements, selectionHasDoubt == 1);
                break;

            case "MoveRoomScenario":
                var mrsPrefsLabels = command.Arg2;
                var mrsPrefsValues = command.Arg3;
                var mrsScenarioId = command.Arg4;
                var mrsStatus = command.Arg5;
                // Arg2 holds two labels split on ',' and Arg3 two values split on '_', paired by
                // position. Arg5 is "value_label", with the value first. Fewer than two parts in
                // any of them throws IndexOutOfRangeException, and extra parts are ignored.
                var mrsLabelParts = mrsPrefsLabels.Split(',');
                var mrsValueParts = mrsPrefsValues.Split('_');
                var mrsStatusParts = mrsStatus.Split('_');
                // All three writes use chapter-prefixed keys. With chapter 2, Arg2 "room,door",
                // Arg3 "1_0" and Arg5 "3_light", they set "2_room"=1, "2_door"=0 and "2_light"=3.
                // Values are parsed write by write, so a bad later value leaves the earlier keys
                // already set.
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[0]), int.Parse(mrsValueParts[0]));
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[1]), int.Parse(mrsValueParts[1]));
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsStatusParts[1]), int.Parse(mrsStatusParts[0]));
                // Reads back the key just written, so the label depends only on the first value: a
                // nonzero "1" gives "room_1", and zero gives the bare "room".
                var mrsScenarioLabel = PlayerPrefs.GetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrsLabelParts[0]), 0) != 0
                    ? string.Format("{0}_{1}", mrsLabelParts[0], mrsValueParts[0])
                    : mrsLabelParts[0];
                StartCoroutine(lateMoveRoomScenario(mrsScenarioLabel, mrsScenarioId));
                break;

            case "AdTvScreen":
                var tvScreenItemIndex = int.Parse(command.Arg2);
                TutorialManager.Instance.ShowAdTvScreen(tvScreenItemIndex);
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
                var doubtScenarioPrefix = command.Arg2;
                var doubtCorrectItemIndex = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowDoubtItemUse(doubtScenarioPrefix, doubtCorrectItemIndex);
                break;
            case "DefeatDoubt":
                var defeatNum = int.Parse(command.Arg2);
                TutorialManager.Instance.DefeatDoubt(defeatNum);
                break;
            case "ChangeStatusMoveRoom":
                var mrLabel = command.Arg2;
                var mrValue = int.Parse(command.Arg3);
                // Uses the same chapter-prefixed key form as MoveRoomScenario, e.g. "2_door", but
                // starts no scenario jump.
                PlayerPrefs.SetInt(string.Format("{0}_{1}", TutorialManager.Instance.GetChapterNumber(), mrLabel), mrValue);
                break;
            case "PicTouchFinal":
                var ptPrefsName = command.Arg2;
                var ptPicType = int.Parse(command.Arg3);
                var ptCorrectNumber = int.Parse(command.Arg4);
                var ptSpriteName = command.Arg5;
                TutorialManager.Instance.ShowPicTouchFinal(ptPrefsName, ptPicType, ptCorrectNumber,ptSpriteName);
                break;
            case "CharaInputFinal":
                var chtPrefsCharacterInput = command.Arg2;
                var chtCorrectNumber = int.Parse(command.Arg3);
                TutorialManager.Instance.ShowCharaCodeFinal(chtPrefsCharacterInput, chtCorrectNumber);
                break;
            case "ShowHideButtonController":
                var isShowing = int.Parse(command.Arg2);
                // Arg2 "1" shows the button controller; any other integer hides it.
                TutorialManager.Instance.ShowHideButtonController(isShowing == 1);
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
                // Unrecognised names are logged and otherwise ignored, so nothing else signals
                // them.
                Debug.Log("Unknown Message:" + command.Name);
                break;
        }
    }

    /// <summary>
    /// Yields two frames before CallRoomScenerio runs. By then the OnDoCommand call that started it
    /// has returned and the PlayerPrefs writes are already made. false is passed as the third
    /// argument.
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
        // Only the name "InputFileld" leaves IsWait untouched. Every other name sets it false, so
        // those commands are not waited on.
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
