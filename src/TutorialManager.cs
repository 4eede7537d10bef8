/*
 * Runs the scenario screen of the game. A Utage AdvEngine plays scenario labels, and a set of
 * reactive flags held in a UI object decides what is on screen; the subscriptions made in Start
 * turn each flag into shown or hidden panels, header animations and ad positions. Chapter progress
 * is stored in PlayerPrefs under "chapter_number" and under per-chapter keys: loadChapter reads
 * it, InitializeChapter and beforeInitialize set up the first room, and AfterChapter moves the
 * number forward and loads again. Puzzle screens open through Show* methods, which raise a During*
 * flag, call the controller's Init and mostly run CommonExpand; OnClickBackFromExplain clears
 * those flags and jumps back to currentLabel. Many coroutines poll engine.IsPausingScenario every
 * frame so they act only once the label they jumped to has stopped, and most public methods need
 * ui, which Start creates one frame after it begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Utage;
using NendUnityPlugin.AD.FullBoard;
using NendUnityPlugin.AD;

public class TutorialManager : MonoBehaviour
{
    public bool hasTitle;
    /// <summary>
    /// Static access to the component stored in Awake; it is null until an Awake has run, and a
    /// later Awake replaces it.
    /// </summary>
    public static TutorialManager Instance
    {
        get { return mInstance; }
    }

    // 単一シーン
    private static TutorialManager mInstance;

    /// <summary>
    /// Scenario engine whose JumpScenario and IsPausingScenario calls drive most scene changes and
    /// waits in this class.
    /// </summary>
    [SerializeField] AdvEngine engine;

    // マップ部分
    [SerializeField] GameObject mapObjectGO;
    [SerializeField] RectTransform headerBarTransform;
    [SerializeField] RectTransform roomTitleTranform;

    /// <summary>
    /// Both the HasExplanationDone and HasLog subscriptions set this button's active state, so
    /// whichever flag changes last decides whether it shows.
    /// </summary>
    [SerializeField] GameObject backButtonFromItem;
    [SerializeField] GameObject nativeAdGameObject;
    [SerializeField] GameObject twitterButton;

    [SerializeField] GameObject reviewWindow;

    // ボタン管理
    [SerializeField] ButtonController buttonController;
    // 導入管理
    [SerializeField] ChapterController chapterController;
    // 暗証番号コントローラー
    [SerializeField] PassCodeController passCodeController;
    // 文字入力コントローラー
    [SerializeField] CharacterInputController characterInputController;
    // ネジコントローラー
    [SerializeField] ScrewController screwController;
    // トイレコントローラー
    [SerializeField] ToiletController toiletController;
    // 花瓶コントローラー
    [SerializeField] ToiletVaseController toiletVaseController;
    // 金庫場面のコントローラー
    [SerializeField] SafeController safeController;
    // 普通のスマホ場面のコントローラー
    [SerializeField] PeepPhoneManager peepPhoneManager;
    // アイテムを当てる画像コントローラー
    [SerializeField] ItemTouchController itemTouchController;
    // 写真をタッチする場面コントローラー
    [SerializeField] PicTouchController picTouchController;
    // 選択肢管理
    [SerializeField] SelectionController selectionController;
    // 間違える選択肢コントローラー
    [SerializeField] DoubtItemSelectController doubtItemSelectController;
    // 設定画面
    [SerializeField] SettingWindow settingWindow;

    // バックログ管理コントローラー
    [SerializeField] AdvUguiBacklogManager advUguiBacklogManager;
    // 部屋名テキスト
    [SerializeField] TextMeshProUGUI roomText;
    /// <summary>
    /// Shown while DuringSearch is true; beforeInitialize sets that flag for chapter 5 and clears
    /// it for the other chapters.
    /// </summary>
    [SerializeField] GameObject searchFinishButtonGO;
    [SerializeField] SelectDoubtController selectDoubtController;
    [SerializeField] BadEndingController badEndingController;

    // 広告のコントローラー
    [SerializeField] AdTvController adTvController;

    // 最後にタッチした部屋の選択肢ラベル
    string currentLabel;
    // 現在のマップの階
    int currentFloor;
    /// <summary>
    /// Its text is replaced by the chapter name passed to InitializeChapter.
    /// </summary>
    [SerializeField] TextMeshProUGUI chapterName;

    // チャプター数
    int chapterNumber;

    // 立ち入り禁止テキスト
    [SerializeField] GameObject mapProhibitText;

    /// <summary>
    /// Holds every reactive flag used below; Start creates it one frame after it begins, so it is
    /// null before that.
    /// </summary>
    UI ui;

    // デバッグモード表示時テストデータ
    [SerializeField] Text debugText;

    [SerializeField] List<ShakeObjectController> shakeObjectList;
    /// <summary>
    /// Stays null if NewFullBoardAd returned null, and in that case FullBoardLoad and FullBoardShow
    /// do nothing.
    /// </summary>
    NendAdFullBoard m_fullBoardAd = null;

    // ネイティブ広告 大き目バナー
    [SerializeField] NendAdBanner nendBigBanner;

    [SerializeField] NativeAdAdvancedUI nativeAdAdvancedUi;

    /// <summary>
    /// Slides to x -240 when a chapter or a scene after the doubt flow begins; ChapterTitleOut
    /// moves it 280 left from wherever it is.
    /// </summary>
    [SerializeField] RectTransform chapterTitle;
    // 背景曲ファイル
    AssetFile currentAssetFile;
    /// <summary>
    /// Set by ShowMapButton; OnClickBackFromExplain checks it to rebuild the room buttons for
    /// currentLabel instead of leaving the map buttons.
    /// </summary>
    bool isShowingMap;
    // 上部バーが表示されきったら
    bool hasTopBarAnimationFinished;

    // ドキドキフェイスの拡大アイコンを変更するかどうか
    bool hasIconChanged;
    /// <summary>
    /// These names are saved by IconChange only when hasItemChanged is true, so that
    /// CallRoomScenerio can apply the swap again after it rebuilds the buttons.
    /// </summary>
    string deactiveObjectName;
    string activeObjectName;


    /// <summary>
    /// Registers the singleton before Start, so other components can reach Instance from their own
    /// Start.
    /// </summary>
    void Awake ()
    {
        mInstance = this;
    }

    /// <summary>
    /// The large native banner is shown while this component is enabled and hidden again in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        nendBigBanner.Show();
    }

    void OnDisable()
    {
        nendBigBanner.Hide();
    }

    /// <summary>
    /// Returns for one frame before creating ui and wiring the subscriptions; after that it starts
    /// LateDone, which waits one more frame before loading the chapter.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        ui = new UI();
        // Keeps the room buttons in step with HasComment. On false, every child whose ButtonType
        // is not 4 or 10 is hidden; for example, children of types 1, 4 and 10 leave only the 4
        // and 10 buttons visible. On true, all children are shown.
        ui.HasComment.Subscribe(hascomment =>
        {
            foreach(Transform t in buttonController.gameObject.transform)
            {
                if(!hascomment)
                {
                    if (t.gameObject.GetComponent<TouchButton>().ButtonType != 4 && t.gameObject.GetComponent<TouchButton>().ButtonType != 10)
                    {
                        t.gameObject.SetActive(hascomment);
                    }
                    else
                    {
                        t.gameObject.SetActive(true);
                    }
                }
                else
                {
                    t.gameObject.SetActive(true);
                }
            }

            // The container itself is turned back on only when the flag is true, so a false value
            // leaves the ShowHideButtonController state as it was.
            if(hascomment)
            {
                buttonController.gameObject.SetActive(true);
            }
        }).AddTo(this);

        // When an explanation opens and HasAdImage is true, the native ad drops to y -91.76; when
        // the explanation closes it returns to y 77; when an explanation opens without HasAdImage,
        // its position is not changed.
        ui.HasExplanationDone.Subscribe(hasExplanation =>
        {
            if (hasExplanation)
            {
                if (ui.HasAdImage.Value)
                {
                    nativeAdGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-210f, -91.76f, 0);
                }
            }
            else
            {
                nativeAdGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-210f, 77f, 0);
            }

            backButtonFromItem.SetActive(hasExplanation);
        }).AddTo(this);

        ui.HasLog.Subscribe(hasLog =>
        {
            backButtonFromItem.SetActive(hasLog);
        }).AddTo(this);

        // The chapter selection panel stays hidden while a chapter is running.
        ui.DoingChapter.Subscribe(doingChapter =>
        {
            chapterController.gameObject.SetActive(!doingChapter);
        }).AddTo(this);

        // Each During* flag below maps to exactly one puzzle controller. The Show* methods set the
        // flag before calling Init, so the controller's object is already active when it is
        // initialised.
        ui.DuringPassCode.Subscribe(duringPassCode =>
        {
            passCodeController.gameObject.SetActive(duringPassCode);
        }).AddTo(this);

        ui.DuringScrew.Subscribe(duringScrew =>
        {
            screwController.gameObject.SetActive(duringScrew);
        }).AddTo(this);

        ui.DuringToiletBowl.Subscribe(duringToiletBowl =>
        {
            toiletController.gameObject.SetActive(duringToiletBowl);
        }).AddTo(this);

        ui.DuringToiletVase.Subscribe(duringToiletVase =>
        {
            toiletVaseController.gameObject.SetActive(duringToiletVase);
        }).AddTo(this);

        ui.DuringCharaCode.Subscribe(duringCharaCode =>
        {
            characterInputController.gameObject.SetActive(duringCharaCode);
        }).AddTo(this);

        ui.DuringSafe.Subscribe(duringSafe =>
        {
            safeController.gameObject.SetActive(duringSafe);
        }).AddTo(this);

        ui.DuringPeepPhone.Subscribe(duringPeepPhone =>
        {
            peepPhoneManager.gameObject.SetActive(duringPeepPhone);
        }).AddTo(this);


        ui.DuringItemTouch.Subscribe(duringItemTouch =>
        {
            itemTouchController.gameObject.SetActive(duringItemTouch);
        }).AddTo(this);

        ui.DuringPicTouch.Subscribe(duringPicTouch =>
        {
            picTouchController.gameObject.SetActive(duringPicTouch);
        }).AddTo(this);


        ui.DuringSelection.Subscribe(duringSelection =>
        {
            selectionController.gameObject.SetActive(duringSelection);
        }).AddTo(this);

        ui.DuringBadEnding.Subscribe(duringBadEnding =>
        {
            badEndingController.gameObject.SetActive(duringBadEnding);
        }).AddTo(this);

        ui.DuringDoubtItemUse.Subscribe(duringItemUse =>
        {
            doubtItemSelectController.gameObject.SetActive(duringItemUse);
        }).AddTo(this);

        ui.DuringAdTvScreen.Subscribe(duringAdTvScreen =>
        {
            adTvController.gameObject.SetActive(duringAdTvScreen);
        }).AddTo(this);

        // A value of 1 shows the debug label; any other value shows the normal-mode label.
        ui.DebugModeType.Subscribe(debug =>
        {
            if(debug == 1)
            {
                debugText.text = "デバックモード";
            }
            else
            {
                debugText.text = "通常モード";
            }
        }).AddTo(this);

        // On false, any running header tween is killed, the bar snaps to y 665 and
        // hasTopBarAnimationFinished is cleared. On true, the bar slides to y 495.6 over 0.5 s.
        // The map, settings and backlog buttons check the finished flag, so they stay inactive
        // while the bar is moving.
        ui.CanTouchTopBar.Subscribe(canTouchTopBar =>
        {
            if(!canTouchTopBar)
            {
                headerBarTransform.DOKill();
                headerBarTransform.anchoredPosition = new Vector3(202.7f, 665f, 0f);
                hasTopBarAnimationFinished = false;
            }
            else
            {
                headerBarTransform.DOLocalMove(new Vector3(202.7f, 495.6f, 0), 0.5f, false)
                .OnStart(() =>
                {

                })
                .OnUpdate(() =>
                {

                })
                .OnComplete(() =>
                {
                    // The flag is set only when the tween completes; DOKill does not complete a
                    // tween by default, so a false that arrives partway through leaves the flag
                    // cleared.
                    hasTopBarAnimationFinished = true;
                    return;
                });
            }
        }).AddTo(this);

        // On false the room title snaps to x -543; on true it slides to x -242 over one second.
        // CallRoomScenerio sets false and then true to play the slide again.
        ui.HasRoomTitle.Subscribe(hasRoomTitle => {
            if(!hasRoomTitle)
            {
                roomTitleTranform.anchoredPosition = new Vector3(-543f, 470f, 0);
            }
            else
            {
                roomTitleTranform.DOLocalMove(new Vector3(-242f, 470f, 0), 1f, false)
                .OnStart(() => {

                })
                .OnComplete(() => {

                });
            }
        }).AddTo(this);

        ui.HasSettings.Subscribe(hasSettings =>
        {
            settingWindow.gameObject.SetActive(hasSettings);
        }).AddTo(this);

        // HasAdImage also decides whether AfterChapter opens the review window and where the
        // native ad sits during explanations.
        ui.HasAdImage.Subscribe(hasAdImage =>
        {
            twitterButton.SetActive(hasAdImage);
        }).AddTo(this);

        ui.DuringSearch.Subscribe(duringSearch =>
        {
            searchFinishButtonGO.SetActive(duringSearch);
        }).AddTo(this);

        // While the doubt panel is open, the native ad moves to (-243.39, -118.4); otherwise it
        // goes back to (-210, 77). The panel itself is shown or hidden through ShowPanel.
        ui.DuringSelectDoubt.Subscribe(duringSelectDoubt =>
        {
            if (duringSelectDoubt)
            {
                nativeAdGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-243.39f, -118.4f, 0);
            }
            else
            {
                nativeAdGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(-210f, 77f, 0);
            }

            selectDoubtController.ShowPanel(duringSelectDoubt);
        }).AddTo(this);

        // 効果音の大きさ
        AudioController.SetCategoryVolume("Ambience", (PlayerPrefs.GetInt("EffectMute", 0) != 1) ? PlayerPrefs.GetFloat("EffectVolume") : 0);

        // Every session starts on floor 1, which ShowMapButton uses when it builds the map label.
        currentFloor = 1;
        // The chapter is loaded two frames after Start began, once all the subscriptions above are
        // in place.
        StartCoroutine(LateDone());

        // Shows or hides the shared ItemController object in step with HasItem.
        ui.HasItem.Subscribe(hasItem =>
        {
            ItemController.Instance.gameObject.SetActive(hasItem);
        });

        // マップの立ち入り禁止表示
        ui.HasProhibit.Subscribe(hasProhibit =>
        {
            mapProhibitText.SetActive(hasProhibit);
        }).AddTo(this);

        // DebugModeType starts at 1, so debugText shows the debug label until OnClickDebugMode
        // switches it.
        ui.DebugModeType.Value = 1;

        // ネイティブ広告　全画面広告
        m_fullBoardAd = NendAdFullBoard.NewFullBoardAd("YOUR_FULLBOARD_SPOT_ID", "YOUR_FULLBOARD_API_KEY");
        // Event handlers are attached only when the ad object exists; only the load success and
        // failure handlers do anything, and both just log.
        if (m_fullBoardAd != null)
        {
            m_fullBoardAd.AdLoaded += (NendAdFullBoard instance) =>
            {
                UnityEngine.Debug.LogWarning("load successful");
            };
            m_fullBoardAd.AdFailedToLoad += (NendAdFullBoard instance, NendAdFullBoard.FullBoardAdErrorType type) =>
            {
                UnityEngine.Debug.LogWarning("load fail");
            };
            m_fullBoardAd.AdShown += (NendAdFullBoard instance) =>
            {

            };
            m_fullBoardAd.AdClicked += (NendAdFullBoard instance) =>
            {

            };
            m_fullBoardAd.AdDismissed += (NendAdFullBoard instance) =>
            {

            };
        }
        else
        {
            UnityEngine.Debug.LogWarning("fullBoardAd is null");
        }

        // ネイティブ広告 アクションボタン付き
        nativeAdAdvancedUi.LoadNativeAd("YOUR_NATIVE_SPOT_ID", "YOUR_NATIVE_API_KEY");
        // Moves the chapter title 280 left and parks the room title at x -543; beforeInitialize
        // later slides the chapter title back to -240.
        ChapterTitleOut();
    }

    /// <summary>
    /// Loading and showing are separate calls, and callers choose when each one runs.
    /// </summary>
    public void FullBoardLoad ()
    {
        if (m_fullBoardAd != null)
        {
            m_fullBoardAd.Load();
        }
    }

    public void FullBoardShow ()
    {
        if (m_fullBoardAd != null)
        {
            m_fullBoardAd.Show();
        }
    }

    public UI GetUI
    {
        get { return ui; }
    }

    /// <summary>
    /// Toggles the button container directly, without going through HasComment and its per-button
    /// rules.
    /// </summary>
    public void ShowHideButtonController(bool isShowing)
    {
        buttonController.gameObject.SetActive(isShowing);
    }

    /// <summary>
    /// トーチで倒したとき（間違えた推理）
    /// </summary>
    public void DefeatDoubt(int defeatIndexNumber)
    {
        // The doubt panel is opened first, so the defeat animation plays on a panel that is
        // already visible.
        ui.DuringSelectDoubt.Value = true;
        selectDoubtController.DefeatAnimation(defeatIndexNumber);
    }

    #region 導入シナリオ関係

    // 他の初期化などが終わった後に導入シナリオを読み込むため
    IEnumerator LateDone()
    {
        yield return null;
        StartCoroutine(loadChapter());
    }

    /// <summary>
    /// The local chapterNumber read here is only the stored progress, which is 0 when the key is
    /// missing; InitializeChapter sets the field.
    /// </summary>
    IEnumerator loadChapter()
    {
        // chapter番号
        int chapterNumber = PlayerPrefs.GetInt("chapter_number");

        // Stored values 0, 1, 3, 4 and 5 are handled; any other value starts no chapter.
        switch (chapterNumber)
        {
            case 0:
                // 導入シナリオ
                hasTitle = true;
                // Plays the tutorial and waits each frame until the engine pauses at the end of
                // it.
                engine.JumpScenario("Tutorial");
                while (!engine.IsPausingScenario)
                {
                    yield return 0;
                }
                // チャプター選択で始めた章を上書きしない
                if (ui.DoingChapter.Value) yield break;
                // Saves 1 so that the next launch goes straight to chapter 1 and skips the
                // tutorial.
                PlayerPrefs.SetInt("chapter_number", 1);
                Instance.InitializeChapter(1, "ニャー太を探せ", 0);
                break;
            case 1:
                // ここがチャプター１の本編になる
                Instance.InitializeChapter(1, "ニャー太を探せ", 0);
                break;

            case 3:
                Instance.InitializeChapter(3, "品川君を救え", 0);
                break;

            case 4:
                // Chapter 4 passes 1 as the prohibit type, which shows the no-entry text and makes
                // ShowMapButton refuse to open the map.
                Instance.InitializeChapter(4, "トイレから脱出せよ", 1);
                break;
            case 5:
                Instance.InitializeChapter(5, "犯人を探せ", 0);
                break;
        }
    }
    #endregion

    #region BGM

    public void StopBgm()
    {
        // Fades out the current background music over 0.2 s.
        engine.SoundManager.StopBgm(0.2f);
    }

    public void SetAssetFile(AssetFile file)
    {
        currentAssetFile = file;
    }
    /// <summary>
    /// Plays whatever file SetAssetFile last stored, with a 0.2 s fade.
    /// </summary>
    public void StartBgm()
    {
        engine.SoundManager.PlayBgm(currentAssetFile, 0, 0.2f);
    }
    #endregion BGM

    #region ItemController

    /// <summary>
    /// ShowItemController and ShowItem both set HasItem to true; HideItem clears it.
    /// </summary>
    public void ShowItemController()
    {
        ui.HasItem.Value = true;
    }

    public void HideItem()
    {
        ui.HasItem.Value = false;
    }

    public void ShowItem()
    {
        ui.HasItem.Value = true;
    }

    public bool HasComment
    {
        get { return ui.HasComment.Value; }
    }

    public bool DuringDoubtItemUse
    {
        get { return ui.DuringDoubtItemUse.Value; }
    }

    #endregion ItemController

    #region 各ボタンモードコントローラー
    /// <summary>
    /// 暗証番号画面表示関係
    /// </summary>
    public void ShowPassCode(string prefsPassCode, int correctNumber, int itemImageType, int itemIndex)
    {
        // Order matters: the flag shows the controller, Init sets it up, and CommonExpand then
        // hides the room UI and waits for the engine to pause.
        ui.DuringPassCode.Value = true;

        passCodeController.Init(prefsPassCode, correctNumber, itemImageType, itemIndex);
        StartCoroutine(CommonExpand());
    }

    /// <summary>
    /// ドライバー画面
    /// </summary>
    public void ShowScrew(int screwSequenceNumber, int itemNumber)
    {
        ui.DuringScrew.Value = true;
        screwController.Init(screwSequenceNumber, itemNumber);
        StartCoroutine(CommonExpand());
    }

    public void ShowToiletBowl(string prefsName, int itemNumber, int afterPrefsNum)
    {
        ui.DuringToiletBowl.Value = true;
        toiletController.Init(prefsName, itemNumber, afterPrefsNum);
        StartCoroutine(CommonExpand());
    }

    public void ShowToiletVase(string prefsName, int itemNumber, int itemIndex, string nextCommentPrefsName)
    {
        ui.DuringToiletVase.Value = true;
        toiletVaseController.Init(prefsName, itemNumber, itemIndex, nextCommentPrefsName);
        StartCoroutine(CommonExpand());
    }

    public void ShowSafe(string prefsName, int leftOrRight, int number)
    {
        ui.DuringSafe.Value = true;
        safeController.Init(prefsName, leftOrRight, number);
        StartCoroutine(CommonExpand());
    }

    public void ShowPhone(string prefsName, int correctDigits, bool duringItemSelect)
    {
        ui.DuringPeepPhone.Value = true;
        peepPhoneManager.Init(prefsName, correctDigits, duringItemSelect);

        // While an item is being chosen, CommonExpand is skipped, so the top bar, message window
        // and room buttons keep their current state.
        if (!duringItemSelect)
        {
            StartCoroutine(CommonExpand());
        }
    }

    /// <summary>
    /// アイテムを該当させるやつ
    /// </summary>
    public void ShowItemTouch(string prefsName, int itemType, string itemIndexNumber, string spriteName)
    {
        ui.DuringItemTouch.Value = true;
        // The index string is split on commas. For example, "3" gives index 3 and a second value
        // of 0, while "3,7" gives 3 and 7. An empty or non-numeric first part makes int.Parse
        // throw.
        string[] indexNumberArray = itemIndexNumber.Split(',');
        itemTouchController.Init(prefsName, itemType, int.Parse(indexNumberArray[0]), spriteName, indexNumberArray.Length > 1 ? int.Parse(indexNumberArray[1]) : 0);
        StartCoroutine(CommonExpand());
    }

    /// <summary>
    /// タッチして写真を切り替えるやつ
    /// </summary>
    public void ShowPicTouch(string prefsName, int picType, int correctNumber, string spriteName = "")
    {
        ui.DuringPicTouch.Value = true;
        picTouchController.Init(prefsName, picType, correctNumber, spriteName);
        StartCoroutine(CommonExpand());
    }

    /// <summary>
    /// 間違えた推理で使われる
    /// </summary>
    public void ShowPicTouchFinal(string prefsName, int picType, int correctNumber, string spriteName = "")
    {
        // Same as ShowPicTouch except that CommonExpand is not run, so the surrounding UI state
        // set by the doubt flow is left alone.
        ui.DuringPicTouch.Value = true;
        picTouchController.Init(prefsName, picType, correctNumber, spriteName);
    }

    /// <summary>
    /// 3択以上の質問を出されるときの場面
    /// </summary>
    /// <param name="selectCommaSeparatedStatements">カンマ区切りでCsvに記載された選択肢</param>
    public void ShowSelection(string prefsName, string selectCommaSeparatedStatements, bool hasDoubt)
    {
        ui.DuringSelection.Value = true;
        selectionController.Init(prefsName, selectCommaSeparatedStatements, hasDoubt);

        // The expand step runs only when the doubt panel is closed and the call is not part of a
        // doubt.
        if (!ui.DuringSelectDoubt.Value && !hasDoubt)
        {
            StartCoroutine(CommonExpand());
        }
    }

    public void ShowBadEnding(string comment)
    {
        ui.DuringBadEnding.Value = true;
        // The bad ending view is active before Init runs, because the flag is set on the line
        // above.
        badEndingController.Init(comment);

        // ここはコルーチンで回しておかないとバグるので要注意
        StartCoroutine(afterBadEndingNotAppearedTouch());
    }

    public void ShowDoubtItemUse(string scenarioPrefix, int correctItemIndex)
    {
        // Raises the doubt-item flag, which also blocks settings, backlog, doubt and the extra
        // callScnerioLate wait checks.
        ui.DuringDoubtItemUse.Value = true;

        doubtItemSelectController.Init(scenarioPrefix, correctItemIndex);

        // Clears the item states through NonActiveItems and then opens the item panel for the
        // player's choice.
        ItemController.Instance.NonActiveItems();
        ShowItem();
    }

    public void ShowDoubtShowSelectButton()
    {
        doubtItemSelectController.ShowSelectButton();
    }

    /// <summary>
    /// バッドエンディング終了後、一瞬だけルームに戻ってしまうのを阻止する
    /// </summary>
    IEnumerator afterBadEndingNotAppearedTouch()
    {
        // Waits two frames and then clears HasComment, which hides the room buttons except those
        // of type 4 or 10.
        yield return null;
        yield return null;
        ui.HasComment.Value = false;
    }

    public void ShowAdTvScreen(int itemIndexNumber)
    {
        ui.DuringAdTvScreen.Value = true;

        adTvController.Init(itemIndexNumber);
        StartCoroutine(CommonExpand());
    }

    /// <summary>
    /// 文字入力画面を立たせる関数　テキストボックスの大きさとか設定
    /// </summary>
    public void ShowCharaCode(string prefsCharacterInput, int correctNumber, string characterCorrect, string characterInputMove)
    {
        ui.DuringCharaCode.Value = true;
        characterInputController.Init(prefsCharacterInput, correctNumber, characterCorrect, characterInputMove);
        StartCoroutine(CommonExpand());
    }

    /// <summary>
    /// 文字入力画面をアイテムを合わせた後、間違った推理した後に使われる
    /// </summary>
    public void ShowCharaCodeFinal(string prefsCharacterInput, int correctNumber)
    {
        ui.DuringCharaCode.Value = true;
        characterInputController.InitFinal(prefsCharacterInput, correctNumber);
    }

    /// <summary>
    /// ExpandButtonを表示したときに
    /// </summary>
    public IEnumerator CommonExpand()
    {
        // Hides the top bar, message window and room buttons at once, then waits until the engine
        // pauses on the label now running. After that, HasExplanationDone shows the back button
        // and may move the native ad.
        ui.CanTouchTopBar.Value = false;
        ui.IsShowWindowMessage.Value = false;
        ui.HasComment.Value = false;
        while (!engine.IsPausingScenario)
        {
            yield return 0;
        }
        ui.HasExplanationDone.Value = true;
    }

    public void HidePassCode(string label)
    {
        // Closes the pass code view, brings back the room buttons and continues at the label
        // given.
        ui.DuringPassCode.Value = false;
        ui.HasComment.Value = true;
        engine.JumpScenario(label);
    }
    public void SetConditionOfItem(List<ItemPresenter> items)
    {
        StartCoroutine(setConditionOfItem(items));
    }

    /// <summary>
    /// Activates one item per frame and reads its saved state after the yield, so the loop takes
    /// items.Count frames. The key is "{chapter}_{object name}"; for example, chapter 3 and an
    /// object named item_a read "3_item_a", and a stored 1 marks the item as held.
    /// </summary>
    IEnumerator setConditionOfItem(List<ItemPresenter> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(true);
            yield return null;

            if (PlayerPrefs.GetInt(string.Format("{0}_{1}",
                Instance.GetChapterNumber(),
                items[i].gameObject.name)) ==
                1)
            {
                items[i].Item.HasItem.Value = true;
            }
        }
    }

    #endregion コントローラー

    #region 実際の調査画面起動

    /// <summary>
    /// チャプター番号を返す
    /// </summary>
    public int GetChapterNumber()
    {
        return chapterNumber;
    }

    /// <summary>
    /// チャプター画面を開始する
    /// </summary>
    public void InitializeChapter(int chapterNumber, string chapterName, int mapProhibitType)
    {
        // Sets DoingChapter, which hides chapter selection, resets the floor to 1 and sets the
        // prohibit flag only when mapProhibitType is 1, before beforeInitialize builds the first
        // room.
        this.chapterName.text = chapterName;
        ui.DoingChapter.Value = true;
        this.chapterNumber = chapterNumber;
        currentFloor = 1;
        ui.HasProhibit.Value = mapProhibitType == 1;
        StartCoroutine(beforeInitialize());
    }

    /// <summary>
    /// 間違った推理の後の次の場面を開始する
    /// </summary>
    public void InitializeChapterFromDoubt()
    {
        // Resets the items and closes the bad ending, then brings back the room buttons and both
        // title slides before running the same room setup as a chapter start.
        ItemController.Instance.NonActiveItems();
        ui.DuringBadEnding.Value = false;
        ui.HasComment.Value = true;
        chapterTitle.DOLocalMoveX(-240f, 0.8f, false);
        roomTitleTranform.DOLocalMove(new Vector3(-242f, 470f, 0), 1f, false);
        StartCoroutine(beforeInitialize());
    }

    public void SelectedDoubtItemUse()
    {
        ui.DuringDoubtItemUse.Value = false;
    }

    /// <summary>
    /// チャプター終了後の処理
    /// </summary>
    public IEnumerator AfterChapter()
    {
        // Plays the closing label for the chapter, such as "scenario_3_after" for chapter 3, and
        // hides the top bar, room title and items while it runs.
        engine.JumpScenario(string.Format("scenario_{0}_after", chapterNumber));
        ui.CanTouchTopBar.Value = false;
        ui.HasRoomTitle.Value = false;
        ui.HasItem.Value = false;
        // 読み込みが止まったら次のボタンを表示
        while (!engine.IsPausingScenario)
        {
            yield return 0;
        }

        // The review window opens only when HasAdImage is true.
        if (ui.HasAdImage.Value)
        {
            AudioController.Play("select_button");
            reviewWindow.SetActive(true);
        }

        // Moves the stored progress forward 1 → 3 → 4 → 5. Chapter 5 and any other number hit
        // default and keep the stored value, so the loadChapter call below starts chapter 5 again.
        switch (GetChapterNumber())
        {
            case 1:
                PlayerPrefs.SetInt("chapter_number", 3);
                break;

            case 3:
                PlayerPrefs.SetInt("chapter_number", 4);
                break;

            case 4:
                PlayerPrefs.SetInt("chapter_number", 5);
                break;

            default:

                break;
        }

        // Clears the room buttons and item data before loadChapter builds the next chapter.
        DeleteButton();
        ItemController.Instance.DeleteItems();
        StartCoroutine(loadChapter());
    }
    #endregion ボタン

    /// <summary>
    /// The first time a chapter starts, it plays "scenario_{n}_before" and marks
    /// "{n}_beforeInitialize" as 1; for example, chapter 3 uses "scenario_3_before" and the key
    /// "3_beforeInitialize". Later starts only wait 0.1 s. Both paths then wait one more frame.
    /// </summary>
    IEnumerator beforeInitialize()
    {
        // 初回起動時のみ
        if (PlayerPrefs.GetInt(string.Format("{0}_{1}", GetChapterNumber(), "beforeInitialize")) != 1)
        {
            engine.JumpScenario(string.Format("scenario_{0}_before", chapterNumber));

            while (!engine.IsPausingScenario)
            {
                yield return 0;
            }

            PlayerPrefs.SetInt(string.Format("{0}_{1}", GetChapterNumber(), "beforeInitialize"), 1);
        }
        // 二週目以降
        else
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;

        // Clears the old item data before SetItemDataByCsv loads this chapter's item list.
        ItemController.Instance.DeleteItems();

        AudioController.Play("stage_start");
        chapterTitle.DOLocalMoveX(-240f, 0.8f, false);

        // マップを表示する準備
        ui.CanTouchTopBar.Value = true;
        ui.HasRoomTitle.Value = true;
        // Chapter 4 opens in toilet_4_1 instead of a lounge. For example, chapter 3 loads buttons
        // from "3/lounge_3_1" and jumps to "lounge_3_1".
        if (chapterNumber != 4)
        {
            buttonController.SetButtonFromCsv(string.Format("{0}/lounge_{1}_1", chapterNumber, chapterNumber), chapterNumber);
        }
        else
        {
            buttonController.SetButtonFromCsv(string.Format("{0}/toilet_{1}_1", chapterNumber, chapterNumber), chapterNumber);
        }

        // Search mode, and with it the finish-search button, is on only for chapter 5.
        ui.DuringSearch.Value = chapterNumber == 5;

        if (chapterNumber != 4)
        {
            engine.JumpScenario(string.Format("lounge_{0}_1", chapterNumber));
            // currentLabel is what OnClickBackFromExplain returns to and what it uses to rebuild
            // the buttons after the map.
            currentLabel = string.Format("lounge_{0}_1", chapterNumber);
        }
        else
        {
            engine.JumpScenario(string.Format("toilet_{0}_1", chapterNumber));
            currentLabel = string.Format("toilet_{0}_1", chapterNumber);
        }
        ItemController.Instance.SetItemDataByCsv(string.Format("{0}/item_{1}", chapterNumber, chapterNumber));

        // Room buttons and the item panel are turned on last, once the opening label and data are
        // in place.
        ui.HasComment.Value = true;
        ShowItemController();
    }

    /// <summary>
    /// 間違えた推理の後
    /// </summary>
    public void MoveScenarioFromDoubt()
    {
        // After the fifth doubt round, search ends, the titles are moved away and
        // "scenario_5_after" plays whatever the current chapter is.
        if (PlayerPrefs.GetInt("roundDoubt") == 5)
        {
            ui.DuringSearch.Value = false;
            ChapterTitleOut();
            engine.JumpScenario("scenario_5_after");
            ui.CanTouchTopBar.Value = false;
        }
        else
        {
            // Jumps to the chapter lounge and then runs beforeInitialize, which jumps again, to
            // the before scenario on a first start or to the lounge label otherwise.
            engine.JumpScenario(string.Format("lounge_{0}_1", chapterNumber));

            chapterTitle.DOLocalMoveX(-240f, 0.8f, false);
            roomTitleTranform.DOLocalMove(new Vector3(-242f, 470f, 0), 1f, false)
                .OnComplete(() =>
                {

                });
            ui.HasComment.Value = true;
            StartCoroutine(beforeInitialize());
        }
    }

    /// <summary>
    /// 説明飛ばすボタン用関数
    /// </summary>
    public void OnClickSkipButton()
    {
        // While hasTitle is set, the first press only clears the flag; later presses end the
        // running scenario.
        SkipTitle();
    }

    public void OnClickDoubt()
    {
        // Doubt opens only while the engine is paused, no selection, bad ending or doubt-item step
        // is active, and the top bar can be touched.
        if(engine.IsPausingScenario &&
            !ui.DuringSelection.Value &&
            !ui.DuringBadEnding.Value &&
            !ui.DuringDoubtItemUse.Value &&
            ui.CanTouchTopBar.Value
            )
        {
            AudioController.Play("select_button");
            // Parks the room title off its slide position and hides the top bar, message window,
            // room buttons and items behind the doubt panel.
            roomTitleTranform.anchoredPosition = new Vector3(-543f, 470f, 0);
            ui.DuringSelectDoubt.Value = true;
            ui.CanTouchTopBar.Value = false;
            ui.IsShowWindowMessage.Value = false;
            ui.HasComment.Value = false;
            ui.HasItem.Value = false;
        }

    }

    public void OnClickFinishDoubt(bool isFinishSearch = false)
    {
        // With true, the room buttons, top bar and search mode come back; with false, all three
        // stay off and only the panel closes.
        ui.HasComment.Value = isFinishSearch;
        ui.DuringSelectDoubt.Value = false;
        ui.CanTouchTopBar.Value = isFinishSearch;
        ui.DuringSearch.Value = isFinishSearch;
    }

    public void ChapterTitleOut()
    {
        // Subtracts 280 from the current x; for example, -240 becomes -520, and a second call
        // would give -800.
        float chapterTitlePosition = chapterTitle.anchoredPosition.x;
        chapterTitlePosition -= 280;

        chapterTitle.anchoredPosition = new Vector3(x: chapterTitlePosition, y: chapterTitle.anchoredPosition.y);
        roomTitleTranform.anchoredPosition = new Vector3(-543f, 470f, 0);
    }

    /// <summary>
    /// 説明を飛ばす
    /// </summary>
    void SkipTitle()
    {
        if (hasTitle)
        {
            hasTitle = false;
            return;
        }
        engine.EndScenario();
    }

    public void OnClickNextSenerio()
    {
        AudioController.Play("select_button");
        // ShowScenario resumes the engine, plays TutorialOne until the engine reports the scenario
        // ended, and then jumps back to "Tutorial".
        StartCoroutine(ShowScenario("TutorialOne"));
    }

    IEnumerator ShowScenario(string label)
    {
        engine.ResumeScenario();
        engine.JumpScenario(label);
        while (!engine.IsEndScenario)
        {
            yield return 0;
        }
        engine.JumpScenario("Tutorial");
    }

    public void CallSe(string se)
    {
        AudioController.Play(se);
    }

    public void SetParameterItemSelect(string label, string itemName)
    {
        // Stores itemName in the engine parameter named by label, so that scenarios can read the
        // chosen item.
        engine.Param.TrySetParameter(label, itemName);
    }
    #region ボタン
    /// <summary>
    /// マップボタン
    /// </summary>
    public void ShowMapButton()
    {
        // The click sound plays even when the map is refused because the engine is busy, the
        // header is still sliding, or the map is prohibited.
        AudioController.Play("select_button");
        if (engine.IsPausingScenario && hasTopBarAnimationFinished && !ui.HasProhibit.Value)
        {
            isShowingMap = true;
            ui.IsShowWindowMessage.Value = false;
            ui.CanTouchTopBar.Value = false;
            // HasExplanationDone shows the back button, and isShowingMap tells
            // OnClickBackFromExplain to restore the room buttons.
            ui.HasExplanationDone.Value = true;
            ui.HasItem.Value = false;
            buttonController.DeleteButton();
            // Map buttons come from "{n}/room_{n}_{floor}"; for example, chapter 1 on floor 2
            // loads "1/room_1_2" and jumps to "room_1_2".
            buttonController.SetButtonFromCsv(string.Format("{0}/room_{1}_{2}", chapterNumber, chapterNumber, currentFloor), chapterNumber);
            //設定で現在のフロア表示
            engine.JumpScenario(string.Format("room_{0}_{1}", chapterNumber, currentFloor));
        }
    }

    public void OnClickSettings()
    {
        AudioController.Play("select_button");
        // Settings open under the same busy checks as the backlog, plus
        // hasTopBarAnimationFinished, which is false while the header slides in.
        if (engine.IsPausingScenario &&
            !ui.DuringSelection.Value &&
            !ui.DuringBadEnding.Value &&
            !ui.DuringDoubtItemUse.Value && hasTopBarAnimationFinished)
        {
            ShowHideButtonController(false);
            ui.HasSettings.Value = true;
            ui.HasItem.Value = false;
            ui.CanTouchTopBar.Value = false;
            ui.IsShowWindowMessage.Value = false;
            ui.HasComment.Value = false;
            ui.HasExplanationDone.Value = true;
        }
    }

    public void DeleteButton()
    {
        buttonController.DeleteButton();
    }

    public void OnClickShowBackLog()
    {
        AudioController.Play("select_button");
        if (engine.IsPausingScenario &&
            !ui.DuringSelection.Value &&
            !ui.DuringBadEnding.Value &&
            !ui.DuringDoubtItemUse.Value && hasTopBarAnimationFinished)
        {
            // The checks above are the same as in OnClickSettings; the backlog itself is opened by
            // showBackLog.
            StartCoroutine(showBackLog());
        }
    }

    IEnumerator showBackLog()
    {
        AudioController.Play("select_button");

        ShowHideButtonController(false);
        // Putting Utage's UI into Backlog status shows the log; OnClickBackFromExplain closes it
        // and restores Default status.
        engine.UiManager.Status = AdvUiManager.UiStatus.Backlog;
        ui.CanTouchTopBar.Value = false;
        ui.HasComment.Value = false;
        ui.HasLog.Value = true;
        yield return null;
    }

    public void ChangeFloor(int floor)
    {
        // Plays the stairs sound only when the floor actually changes; the next ShowMapButton then
        // loads that floor's map.
        if (currentFloor != floor)
        {
            currentFloor = floor;
            AudioController.Play("stairs");
        }
    }

    public void OnClickItemButton()
    {
        AudioController.Play("select_button");

        // Flips the item panel, so a second click closes it.
        ui.HasItem.Value = !ui.HasItem.Value;
    }

    public void OnClickDebugMode()
    {
        AudioController.Play("select_button");
        // Switches between 0 and 1; any other value is left unchanged.
        if (ui.DebugModeType.Value == 0)
        {
            ui.DebugModeType.Value = 1;
        }
        else if (ui.DebugModeType.Value == 1)
        {
            ui.DebugModeType.Value = 0;
        }
    }
    public bool HasDebugMode()
    {
        return ui.DebugModeType.Value == 1;
    }

    #endregion ボタン

    #region 表示系
    public void OnClickBackFromExplain()
    {
        AudioController.Play("back");

        // Restores the top bar, hides the explanation back button, brings back the room buttons
        // and closes settings before returning to the room label.
        ui.CanTouchTopBar.Value = true;
        ui.HasExplanationDone.Value = false;
        ui.HasComment.Value = true;

        ui.HasSettings.Value = false;

        // After the map, the map buttons are replaced with the room's own buttons; for example,
        // "1/lounge_1_1".
        if (isShowingMap)
        {
            isShowingMap = false;
            buttonController.DeleteButton();
            buttonController.SetButtonFromCsv(string.Format("{0}/{1}", chapterNumber, currentLabel), chapterNumber);
        }
        UnityEngine.Debug.LogWarningFormat("this currentLabel = {0}", currentLabel);
        engine.JumpScenario(currentLabel);

        // ビューを終了させる
        ui.DuringPassCode.Value = false;
        ui.DuringCharaCode.Value = false;

        ui.DuringSafe.Value = false;
        ui.DuringPeepPhone.Value = false;

        ui.DuringItemTouch.Value = false;
        ui.DuringPicTouch.Value = false;

        ui.DuringSelection.Value = false;
        ui.DuringAdTvScreen.Value = false;

        ui.DuringScrew.Value = false;

        ui.DuringToiletBowl.Value = false;
        ui.DuringToiletVase.Value = false;

        // The backlog is closed only when it is open, and the UI status goes back to Default.
        if (ui.HasLog.Value)
        {
            advUguiBacklogManager.Close();
            engine.UiManager.Status = AdvUiManager.UiStatus.Default;
            ui.HasLog.Value = false;
        }
    }

    public void OnClickCloseSelectionController(bool hasDoubt)
    {
        ui.DuringSelection.Value = false;

        // While the doubt panel is still open, the explanation and top bar are left as they are;
        // otherwise the top bar comes back only when the selection was not part of a doubt.
        if(!ui.DuringSelectDoubt.Value)
        {
            ui.HasExplanationDone.Value = false;

            if(!hasDoubt)
            {
                ui.CanTouchTopBar.Value = true;
            }
        }
    }

    public void TurningOnWindow()
    {
        ui.IsShowWindowMessage.Value = true;
    }


    #endregion 表示系

    #region シナリオ呼び出し関係
    public void MoreLabel(string label)
    {
        engine.JumpScenario(label);
    }

    public void CallFromSelection(string label)
    {
        // Waits two frames before running the selection's answer label.
        StartCoroutine(LateAnswer(label));
    }

    public void JumpScenario(string label)
    {
        engine.JumpScenario(label);
    }

    IEnumerator LateAnswer(string label)
    {
        yield return null;
        yield return null;
        callScenarioFromSelection(label);
    }

    void callScenarioFromSelection(string label)
    {
        // Hides the room buttons; the jump happens only while the engine is paused, but
        // callScnerioLate still waits and then shows the buttons again.
        ui.HasComment.Value = false;
        if (IsPausingScenario())
        {
            engine.JumpScenario(label);
        }
        StartCoroutine(callScnerioLate());
    }

    /// <summary>
    /// The jump happens only while the scenario is paused, but the wait below always starts.
    /// </summary>
    public void CallScenerio(string label, bool isExpand = false)
    {
        ui.HasComment.Value = false;
        // With isExpand, the top bar is hidden here and callScnerioLate shows the explanation back
        // button instead of the room buttons.
        if (isExpand)
        {
            ui.CanTouchTopBar.Value = false;
        }
        if (ui.IsShowWindowMessage.Value)
        {
            ui.IsShowWindowMessage.Value = false;
        }
        if (IsPausingScenario())
        {
            engine.JumpScenario(label);
        }
        StartCoroutine(callScnerioLate(isExpand));
    }

    IEnumerator callScnerioLate(bool isExpand = false)
    {
        // Waits one frame first, then keeps waiting while the engine is running or any puzzle view
        // is open, so a label that opens a puzzle is restored only after that puzzle closes.
        yield return null;
        while (!engine.IsPausingScenario || ui.DuringCharaCode.Value || ui.DuringPassCode.Value || ui.DuringScrew.Value ||
            ui.DuringToiletBowl.Value || ui.DuringToiletVase.Value || ui.DuringSafe.Value || ui.DuringPeepPhone.Value || ui.DuringItemTouch.Value ||
            ui.DuringPicTouch.Value || ui.DuringSelection.Value || ui.DuringAdTvScreen.Value)
        {
            yield return 0;
        }

        UnityEngine.Debug.LogWarning("isExpand = " + isExpand);
        if (isExpand)
        {
            ui.HasExplanationDone.Value = true;
        }
        else
        {
            ui.HasComment.Value = true;
        }
    }

    public IEnumerator ItemShowDuringDoubt(string itemName)
    {
        // Jumps to the item's label and returns once the engine pauses, so callers can yield on it
        // during the doubt flow.
        engine.JumpScenario(itemName);
        while (!engine.IsPausingScenario)
        {
            yield return 0;
        }
    }

    public IEnumerator ItemExplain(string itemName)
    {
        // Hides the room UI, plays "explain_{n}" (for example "explain_1") and then the item
        // label, waiting for a pause after each, before showing the back button.
        ui.CanTouchTopBar.Value = false;
        ui.IsShowWindowMessage.Value = false;
        ui.HasExplanationDone.Value = false;
        ui.HasComment.Value = false;
        engine.JumpScenario(string.Format("explain_{0}", chapterNumber));
        while (!engine.IsPausingScenario)
        {
            yield return 0;
        }
        engine.JumpScenario(itemName);
        while (!engine.IsPausingScenario)
        {
            yield return 0;
        }
        ui.HasExplanationDone.Value = true;
    }

    /// <summary>
    /// ドキドキフェイスの拡大アイコンを変える
    /// </summary>
    public void IconChange(string deactiveObjectName, string activeObjectName, bool hasItemChanged = false)
    {
        // Stores 1 under the deactive object's name and 2 under the active one's name as
        // PlayerPrefs keys.
        PlayerPrefs.SetInt(deactiveObjectName, 1);
        PlayerPrefs.SetInt(activeObjectName, 2);

        // The names are remembered only when hasItemChanged is true, so that CallRoomScenerio can
        // apply the swap again after it rebuilds the buttons.
        if(hasItemChanged)
        {
            hasIconChanged = hasItemChanged;
            this.deactiveObjectName = deactiveObjectName;
            this.activeObjectName = activeObjectName;
        }

        iconChange(deactiveObjectName, activeObjectName);
    }

    void iconChange(string deactiveObjectName, string activeObjectName)
    {
        // Compares each child's name with the trimmed argument and switches matching buttons to
        // their inactive image; the second loop does the same for the active image.
        foreach (Transform t in buttonController.transform)
        {
            UnityEngine.Debug.LogWarningFormat("t.game naem = {0}", t.gameObject.name);
            UnityEngine.Debug.LogWarningFormat("deactive name = {0}", deactiveObjectName);
            if (t.gameObject.name.Equals(deactiveObjectName.Trim()))
            {
                t.gameObject.GetComponent<TouchButton>().DeactiveImage();
            }
        }
        foreach (Transform t in buttonController.transform)
        {
            UnityEngine.Debug.LogWarningFormat("t.game naem = {0}", t.gameObject.name);
            UnityEngine.Debug.LogWarningFormat("activeObjectName name = {0}", activeObjectName);
            if (t.gameObject.name.Equals(activeObjectName.Trim()))
            {
                t.gameObject.GetComponent<TouchButton>().ActiveImage();
            }
        }
    }

    public void ShakeWindow(float durationTime)
    {
        AudioController.Play("shake");
        // Plays the shake sound once, then gives each listed object that passes IsCorrectType the
        // duration and a fixed second setting of 7.5.
        foreach (ShakeObjectController shakeObject in shakeObjectList)
        {
            if (shakeObject.IsCorrectType<ShakeObjectController>())
            {
                shakeObject.SetShakeSettings(durationTime, 7.5f);
            }
        }
    }

    public void CallRoomScenerio(string label, string roomText, bool isExpand = false)
    {
        // Setting the room title false and later true makes it snap away and slide in again for
        // the new room.
        ui.HasRoomTitle.Value = false;
        ui.CanTouchTopBar.Value = true;
        ui.HasExplanationDone.Value = false;
        AudioController.Play("select_button");

        // currentLabel and roomText are updated before the buttons are rebuilt from "{n}/{label}",
        // so going back later returns to this room.
        currentLabel = label;
        this.roomText.text = roomText;
        ui.IsShowWindowMessage.Value = false;
        buttonController.DeleteButton();
        buttonController.SetButtonFromCsv(string.Format("{0}/{1}", chapterNumber, label), chapterNumber);

        // Applies an icon swap saved by IconChange to the buttons that were just rebuilt, then
        // clears the pending flag.
        if(hasIconChanged)
        {
            iconChange(deactiveObjectName, activeObjectName);
            hasIconChanged = false;
        }

        engine.JumpScenario(label);

        ui.HasRoomTitle.Value = true;
        // With isExpand, the top bar that was just raised is hidden again, and the back button
        // appears once the label and any puzzle have finished.
        if (isExpand)
        {
            ui.CanTouchTopBar.Value = false;
            StartCoroutine(lateCallRoomScenario());
        }
        else
        {

        }
    }

    IEnumerator lateCallRoomScenario()
    {
        // Uses the same wait conditions as callScnerioLate but without the first-frame delay.
        while (!engine.IsPausingScenario || ui.DuringCharaCode.Value || ui.DuringPassCode.Value || ui.DuringScrew.Value ||
            ui.DuringToiletBowl.Value || ui.DuringToiletVase.Value || ui.DuringSafe.Value || ui.DuringPeepPhone.Value || ui.DuringItemTouch.Value ||
            ui.DuringPicTouch.Value || ui.DuringSelection.Value || ui.DuringAdTvScreen.Value)
        {
            yield return 0;
        }
        ui.HasExplanationDone.Value = true;
    }

    IEnumerator lateLabel(string label)
    {
        // Jumps to the label one frame after the coroutine starts.
        yield return null;
        engine.JumpScenario(label);
    }
    public bool IsPausingScenario()
    {
        return engine.IsPausingScenario;
    }

    public void EndScenario()
    {
        engine.EndScenario();
    }

    public void SetHintNumber(int setNumber)
    {
        // Hints are kept per chapter under "hint{n}" as a comma list; a missing key gives an empty
        // string, which splits into one empty entry that is skipped.
        string convertHints = PlayerPrefs.GetString(string.Format("hint{0}", GetChapterNumber()), string.Empty);
        string[] hintNumbers = convertHints.Split(',');

        List<int> hintNumberList = new List<int>();

        for (int i = 0; i < hintNumbers.Length; i++)
        {
            if (!hintNumbers[i].Equals(string.Empty))
            {
                hintNumberList.Add(int.Parse(hintNumbers[i]));
            }

        }

        // A number is added only if it is not already in the list. For example, "2,5" with 7
        // becomes "2,5,7", and "2,5" with 5 stays "2,5". An entry that is not a number makes
        // int.Parse throw.
        if (!hintNumberList.Where(a => a == setNumber).Any())
        {
            hintNumberList.Add(setNumber);
        }

        string convertedHintString = string.Empty;

        for (int i = 0; i < hintNumberList.Count; i++)
        {
            convertedHintString += hintNumberList[i].ToString();
            if (i != hintNumberList.Count - 1)
            {
                convertedHintString += ',';
            }
        }

        PlayerPrefs.SetString(string.Format("hint{0}", GetChapterNumber()), convertedHintString);
    }

    #endregion シナリオ呼び出し
}
