// The scenes and prefabs the scripts expect, built as the editor would have saved them: objects
// start active or inactive as a player first sees them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NendUnityPlugin.AD;
using Stubs;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utage;
using static Build;

static class Scenes
{
    public const string GameScene = "GameScene";
    static readonly string[] order = { "first", "second", "third", "fourth" };

    public static void Register()
    {
        Engine.RegisterScene("Title", title);
        Engine.RegisterScene("LoadingScene", loading);
        Engine.RegisterScene(GameScene, game);
        Engine.RegisterScene("Benchmark03", () => { Add<Camera>("Main Camera"); Add<Benchmark03>("Benchmark03"); });
        Engine.RegisterPrefab("Prefab/Chapter", _ => chapter());
        foreach (var plain in new[] { "TouchButton", "TouchButton_navi", "ArrowButton", "BackButton" })
            Engine.RegisterPrefab("Prefab/" + plain, touchButton);
        Engine.RegisterPrefab("Prefab/small/TouchButton_", touchButton);
        Engine.RegisterPrefab("Prefab/small/TouchDrag_", touchDrag);
        Engine.RegisterPrefab("Prefab/MapText", _ => mapText());
        Engine.RegisterPrefab("Prefab/", item);
    }

    static void title()
    {
        Add<Camera>("Main Camera");
        var canvas = Add<Canvas>("Canvas").gameObject;
        Tmp("TitleText", canvas, "タイトル");
        var manager = Add<TitleManager>("TitleManager", canvas);
        Button("StartButton", canvas, manager.OnClickStart);
        manager.Set("nativeAdAdvancedUi", nativeAd(canvas, false)).Set("adButton", Button("AdButton", canvas, null, false).gameObject);
    }

    static void loading()
    {
        Add<Camera>("Loading Camera");
        var canvas = Add<Canvas>("LoadingCanvas").gameObject;
        Add<LoadingSceneManager>("LoadingSceneManager", canvas).Set("progressMask", Image("Progress", canvas));
    }

    static NativeAdAdvancedUI nativeAd(GameObject parent, bool isTutorial)
    {
        var ad = Add<NativeAdAdvancedUI>("NativeAd", parent);
        ad.Set("image", Add<RawImage>("AdImage", ad.gameObject)).Set("pr", Text("AdPR", ad.gameObject)).Set("isTutorial", isTutorial);
        Add<Toggle>("AutoReloadToggle", parent).onValueChanged.AddListener(ad.OnValueChanged);
        return ad;
    }

    static void game()
    {
        Add<Camera>("Main Camera");
        var canvas = Add<Canvas>("Canvas").gameObject;
        var tm = Add<TutorialManager>("TutorialManager", canvas);
        var background = Image("Background", canvas);

        var engine = Add<AdvEngine>("AdvEngine", canvas);
        var receiver = Add<UtageRecieveMessage>("UtageRecieveMessage", canvas).Set("engine", engine);
        var backlog = Add<AdvUguiBacklogManager>("Backlog", canvas, false);
        backlog.Set("text", Text("BacklogText", backlog.gameObject));
        var window = Add<AdvUiManager>("MessageWindow", canvas);
        window.gameObject.AddComponent<Button>().onClick.AddListener(window.OnTapMessageWindow);
        window.Set("backlogManager", backlog).Set("messageText", Text("Message", window.gameObject));
        engine.Set("messageTarget", receiver.gameObject).Set("uiManager", window);
        Add<PlayerManager>("PlayerManager", canvas).Set("advConfig", Add<AdvConfig>("AdvConfig", canvas));

        var header = Go("HeaderBar", canvas);
        header.Rect().anchoredPosition = new Vector2(202.7f, 665f);
        Button("MapButton", header, tm.ShowMapButton);
        Button("ItemButton", header, tm.OnClickItemButton);
        Button("SettingsButton", header, tm.OnClickSettings);
        Button("BacklogButton", header, tm.OnClickShowBackLog);
        var roomTitle = Go("RoomTitle", canvas);
        roomTitle.Rect().anchoredPosition = new Vector2(-543f, 470f);
        var chapterTitle = Go("ChapterTitle", canvas);
        chapterTitle.Rect().anchoredPosition = new Vector2(-240f, 560f);

        var buttons = Add<ButtonController>("Buttons", canvas);
        var chapters = Add<ChapterController>("ChapterSelect", canvas);
        Button("ChapterListButton", chapters.gameObject, chapters.SetChapterFromCsv);
        Button("TutorialNextButton", chapters.gameObject, tm.OnClickNextSenerio);
        Button("TutorialSkipButton", chapters.gameObject, tm.OnClickSkipButton);
        Add<ItemController>("ItemBar", canvas);

        var banner = Add<NendAdBanner>("BigBanner", canvas);
        banner.enabled = false;
        var ad = nativeAd(canvas, true);
        var review = Add<ReviewWindow>("ReviewWindow", canvas, false);
        Tmp("ReviewMessage", review.gameObject, "レビューをお願いします");
        Button("ReviewButton", review.gameObject, review.OnClickReview);
        Button("ReviewCloseButton", review.gameObject, review.OnClickClose);

        var settings = Add<SettingWindow>("SettingWindow", canvas, false);
        var menu = Go("SettingMenu", settings.gameObject);
        Button("AdMovieButton", menu, settings.OnClickAdMovie);
        Button("ReturnTopButton", menu, settings.OnClickReturnTop);
        var debugButton = Button("DebugButton", menu, tm.OnClickDebugMode);
        foreach (var (name, type) in new[] { ("Bgm", 0), ("Se", 1), ("Voice", 2) }) volume(name, type, menu);
        settings.Set("settingMenuGO", menu).Set("hintText", Tmp("HintText", settings.gameObject)).Set("bossText", Tmp("BossText", settings.gameObject, "ヒント"))
            .Set("nendBigBanner", banner).Set("roomTitleGameObject", roomTitle);

        var tv = Add<AdTvController>("AdTv", canvas, false);
        Button("TvScreen", tv.gameObject, tv.OnClickScreen);
        tv.Set("nendBigBanner", banner).Set("fifthAnswer", Tmp("FifthAnswer", tv.gameObject, "5番目の答え").gameObject)
            .Set("finalAnswer", Tmp("FinalAnswer", tv.gameObject, "最後の答え").gameObject);
        var badEnding = Add<BadEndingController>("BadEnding", canvas, false);
        badEnding.Set("comment", Tmp("BadComment", badEnding.gameObject)).Set("retryButtonGO", Button("RetryButton", badEnding.gameObject, badEnding.OnClickRetry).gameObject);
        var doubtItem = Add<DoubtItemSelectController>("DoubtItemSelect", canvas, false);
        doubtItem.Set("itemUseButtonGO", Button("ItemUseButton", doubtItem.gameObject, doubtItem.OnClickItemUse).gameObject);

        tm.Set("engine", engine).Set("headerBarTransform", header.Rect()).Set("roomTitleTranform", roomTitle.Rect())
            .Set("backButtonFromItem", Button("BackButton", canvas, tm.OnClickBackFromExplain, false).gameObject)
            .Set("nativeAdGameObject", ad.gameObject).Set("twitterButton", Button("AdLinkButton", canvas, null, false).gameObject)
            .Set("reviewWindow", review.gameObject).Set("buttonController", buttons).Set("chapterController", chapters)
            .Set("passCodeController", passCode(canvas)).Set("characterInputController", charaInput(canvas)).Set("screwController", screw(canvas))
            .Set("toiletController", toiletBowl(canvas)).Set("toiletVaseController", toiletVase(canvas)).Set("safeController", safe(canvas))
            .Set("peepPhoneManager", phone(canvas)).Set("itemTouchController", itemTouch(canvas)).Set("picTouchController", picTouch(canvas))
            .Set("selectionController", selection(canvas)).Set("doubtItemSelectController", doubtItem).Set("settingWindow", settings)
            .Set("advUguiBacklogManager", backlog).Set("roomText", Tmp("RoomText", roomTitle))
            .Set("searchFinishButtonGO", Button("SearchFinishButton", canvas, tm.OnClickDoubt, false).gameObject)
            .Set("selectDoubtController", selectDoubt(canvas)).Set("badEndingController", badEnding).Set("adTvController", tv)
            .Set("chapterName", Tmp("ChapterName", chapterTitle)).Set("mapProhibitText", Tmp("MapProhibitText", canvas, "立ち入り禁止", false).gameObject)
            .Set("debugText", Text("DebugText", debugButton.gameObject))
            .Set("shakeObjectList", new List<ShakeObjectController> { background.gameObject.AddComponent<ShakeObjectController>(), buttons.gameObject.AddComponent<ShakeObjectController>() })
            .Set("nendBigBanner", banner).Set("nativeAdAdvancedUi", ad).Set("chapterTitle", chapterTitle.Rect());
    }

    static void volume(string name, int type, GameObject parent)
    {
        var control = Add<VolumeControl>(name + "Volume", parent);
        var slider = Add<Slider>(name + "Slider", control.gameObject);
        slider.maxValue = 10;
        slider.handleRect = Image(name + "Handle", slider.gameObject).Rect();
        var toggle = Add<Toggle>(name + "Mute", control.gameObject);
        control.Set("syncVolumeType", type).Set("volumeSlider", slider).Set("muteToggle", toggle)
            .Set("onLabel", Text(name + "On", toggle.gameObject, "ON")).Set("offLabel", Text(name + "Off", toggle.gameObject, "OFF"))
            .Set("toggleHandle", Go(name + "ToggleHandle", toggle.gameObject).Rect()).Set("colorSyncImage", new[] { Image(name + "Fill", slider.gameObject) })
            .Set("handleImageNormal", Resources.Load<Sprite>("Texture/handle")).Set("handleImageMute", Resources.Load<Sprite>("Texture/handle_mute"));
    }

    static PassCodeController passCode(GameObject canvas)
    {
        var lockPanel = Add<PassCodeController>("PassCode", canvas, false);
        var go = lockPanel.gameObject;
        lockPanel.Set("beforeImage", Image("LockBefore", go)).Set("afterImage", Image("LockAfter", go, enabled: false));
        UnityAction[] ups = { lockPanel.FirstUpButton, lockPanel.SecondUpButton, lockPanel.ThirdUpButton, lockPanel.FourthUpButton };
        UnityAction[] downs = { lockPanel.FirstDownButton, lockPanel.SecondDownButton, lockPanel.ThirdDownButton, lockPanel.FourthDownButton };
        string[] dials = { "one", "two", "three", "four" };
        for (int i = 0; i < 4; i++)
        {
            var dial = Go("Dial" + (i + 1), go);
            lockPanel.Set(dials[i], dial).Set(order[i] + "Text", Tmp("Digit" + (i + 1), dial, "0"));
            Button("Up" + (i + 1), dial, ups[i]);
            Button("Down" + (i + 1), dial, downs[i]);
        }
        return lockPanel.Set("hammer", ImageButton("PassHammer", go, lockPanel.OnClickHammer)).Set("screw", ImageButton("PassScrew", go, lockPanel.OnClickScrew))
            .Set("paper", ImageButton("PassPaper", go, lockPanel.OnClickPaper));
    }

    static CharacterInputController charaInput(GameObject canvas)
    {
        var input = Add<CharacterInputController>("CharaInput", canvas, false);
        var go = input.gameObject;
        var final = Go("FinalCode", go, false);
        var correct = Tmp("CorrectText", go, "正解！");
        correct.enabled = false;
        input.Set("correntText", correct).Set("chapterCharacterGO", final).Set("countDownText", Tmp("CountDown", go, "", false));
        UnityAction[] ups = { input.FirstUpButton, input.SecondUpButton, input.ThirdUpButton, input.FourthUpButton };
        UnityAction[] downs = { input.FirstDownButton, input.SecondDownButton, input.ThirdDownButton, input.FourthDownButton };
        for (int i = 0; i < 4; i++)
        {
            input.Set(order[i] + "Text", Tmp("Letter" + (i + 1), go, "A")).Set(order[i] + "FinalText", Tmp("FinalLetter" + (i + 1), final, "A"));
            Button("LetterUp" + (i + 1), go, ups[i]);
            Button("LetterDown" + (i + 1), go, downs[i]);
        }
        return input;
    }

    static ScrewController screw(GameObject canvas)
    {
        var screws = Add<ScrewController>("Screw", canvas, false);
        var go = screws.gameObject;
        return screws.Set("beforeScrewGO", Image("ScrewBefore", go).gameObject)
            .Set("leftTopTransform", ImageButton("ScrewLeftTop", go, screws.OnClickLeftTop).Rect())
            .Set("leftBottomTransform", ImageButton("ScrewLeftBottom", go, screws.OnClickLeftBottom).Rect())
            .Set("rightTopTransform", ImageButton("ScrewRightTop", go, screws.OnClickRightTop).Rect())
            .Set("rightBottmTransform", ImageButton("ScrewRightBottom", go, screws.OnClickRightBottom).Rect());
    }

    static ToiletController toiletBowl(GameObject canvas)
    {
        var bowl = Add<ToiletController>("ToiletBowl", canvas, false);
        Button("Bowl", bowl.gameObject, bowl.OnClickBowlTap);
        return bowl.Set("detergentBefore", Image("DetergentBefore", bowl.gameObject, enabled: false))
            .Set("detergentAfter", Image("DetergentAfter", bowl.gameObject, enabled: false));
    }

    static ToiletVaseController toiletVase(GameObject canvas)
    {
        var vase = Add<ToiletVaseController>("ToiletVase", canvas, false);
        Button("Vase", vase.gameObject, vase.OnClickVase);
        return vase.Set("beforeImage", Image("VaseBefore", vase.gameObject)).Set("afterImage", Image("VaseAfter", vase.gameObject, enabled: false))
            .Set("paper", ImageButton("VasePaper", vase.gameObject, vase.OnClickPaper));
    }

    static SafeController safe(GameObject canvas)
    {
        var safe = Add<SafeController>("Safe", canvas, false);
        var go = safe.gameObject;
        var dial = Go("SafeDial", go);
        Button("SafeLeftRight", dial, safe.OnClickLeftOrRight);
        Button("SafeNumberButton", dial, safe.OnClickNumber);
        Button("SafeNext", dial, safe.OnClickNext);
        return safe.Set("imageBefore", Image("SafeBefore", go).gameObject).Set("safeParent", dial)
            .Set("imageAfterPaper", ImageButton("SafePaper", go, safe.OnClickItemPaper).gameObject)
            .Set("characterText", Tmp("SafeDirection", dial, "右")).Set("numberText", Tmp("SafeNumber", dial, "0"));
    }

    static PeepPhoneManager phone(GameObject canvas)
    {
        var phone = Add<PeepPhoneManager>("Phone", canvas, false);
        var home = Go("PhoneHome", phone.gameObject);
        var browser = Go("PhoneBrowser", phone.gameObject, false);
        Tmp("BrowserPage", browser, "検索履歴");
        var digits = Go("PhoneDigits", home);
        phone.Set("firstScreenTransform", home.Rect()).Set("secondScreenTransform", browser.Rect()).Set("headerDigitsParent", digits.Rect())
            .Set("passwordInputText", Tmp("PhonePrompt", home));
        foreach (var (field, i) in new[] { "firstChceckDigit", "secondCheckDigit", "thirdCheckDigit", "fourthCheckDigit" }.Select((f, i) => (f, i)))
            phone.Set(field, Image("Check" + (i + 1), digits, enabled: false));
        for (int d = 0; d < 10; d++)
        {
            int digit = d;
            Button("Key" + d, home, () => phone.OnClickButton(digit));
        }
        return phone;
    }

    static ItemTouchController itemTouch(GameObject canvas)
    {
        var touch = Add<ItemTouchController>("ItemTouch", canvas, false);
        return touch.Set("targetImage", ImageButton("Prop", touch.gameObject, touch.OnClick))
            .Set("makimonoImage", Button("PropScroll", touch.gameObject, touch.OnClickItem, false))
            .Set("hatenaImage", Button("PropQuestion", touch.gameObject, touch.OnClickItem, false));
    }

    static PicTouchController picTouch(GameObject canvas)
    {
        var pics = Add<PicTouchController>("PicTouch", canvas, false);
        UnityAction[] clicks = { pics.OnClickFirstPic, pics.OnClickSecondPic, pics.OnClickThirdPic, pics.OnClickFourthPic };
        string[] images = { "fristImage", "secondImage", "thirdImage", "fourthImage" };
        for (int i = 0; i < 4; i++)
        {
            var pic = ImageButton("Pic" + (i + 1), pics.gameObject, clicks[i]);
            int n = i + 1;
            pics.Set(images[i], pic).Set(order[i] + "PicTransform", pic.Rect())
                .Set(order[i] + "Sprites", Enumerable.Range(0, 4).Select(s => Resources.Load<Sprite>($"Texture/pic{n}_{s}")).ToList());
        }
        var correct = Tmp("PicCorrect", pics.gameObject, "正解！");
        correct.enabled = false;
        return pics.Set("correctLabel", correct).Set("countDownText", Tmp("PicCountDown", pics.gameObject, "", false));
    }

    static SelectionController selection(GameObject canvas)
    {
        var selection = Add<SelectionController>("Selection", canvas, false);
        selection.Set("rectTransform", selection.Rect());
        string[] statements = { "selectionFirstStatement", "selectionSecondStatement", "selectionThirdStatement", "selectionFourthStatement" };
        for (int i = 0; i < 4; i++)
        {
            int choice = i;
            var row = Button("Choice" + (i + 1), selection.gameObject, () => selection.OnClickSelection(choice));
            selection.Set(order[i] + "Parent", row.Rect()).Set(statements[i], Tmp("Statement" + (i + 1), row.gameObject));
        }
        return selection;
    }

    static SelectDoubtController selectDoubt(GameObject canvas)
    {
        var doubt = Add<SelectDoubtController>("SelectDoubt", canvas, false);
        var go = doubt.gameObject;
        var header = Tmp("SuspectHeader", go, "犯人は誰だ？").gameObject;
        var yes = Button("YesButton", go, doubt.OnClickYesButton).gameObject;
        doubt.Set("rectTransform", doubt.Rect()).Set("desideButton", yes).Set("refuseButton", Button("RefuseButton", go, doubt.OnClickNoButton).gameObject)
            .Set("headerGO", new List<GameObject> { header, yes }).Set("nextPersonGO", Button("NextPersonButton", go, doubt.OnClickNextPerson, false).gameObject);
        var shakes = new List<ShakeObjectController>();
        // The card order is the selection number: daisuke 1, yuuichi 2, hiroshi 3, tomokazu 4.
        foreach (var (field, number, label) in new[] { ("daisuke", 1, "練馬"), ("yuuichi", 2, "品川"), ("hiroshi", 3, "千葉"), ("tomokazu", 4, "足立") })
        {
            var name = char.ToUpper(field[0]) + field.Substring(1);
            var card = Button(name, go, () => doubt.OnClickCharacter(number));
            var face = Image(name + "Face", card.gameObject);
            shakes.Add(face.gameObject.AddComponent<ShakeObjectController>());
            doubt.Set(field + "Parent", card.Rect()).Set(field, face).Set(field + "Waku", Image(name + "Frame", card.gameObject, enabled: false))
                .Set(field + "Complete", Image(name + "Complete", card.gameObject, false).Rect())
                .Set(field + "Text", new List<TextMeshProUGUI> { Tmp(name + "Name", card.gameObject, label) });
        }
        return doubt.Set("shakeObjectList", shakes);
    }

    static GameObject chapter()
    {
        var button = Add<ChapterButton>("Chapter");
        button.Set("text", Text("Text", button.gameObject));
        button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClick);
        return button.gameObject;
    }

    // An "_after" icon starts hidden until its swap shows it.
    static GameObject touchButton(string path)
    {
        var image = Image(Path.GetFileName(path), null, enabled: !path.EndsWith("_after"));
        var button = image.gameObject.AddComponent<TouchButton>().Set("image", image);
        image.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClick);
        return image.gameObject;
    }

    // The handle, at the right end of the lever, is what follows the drag.
    static GameObject touchDrag(string path)
    {
        var root = touchButton(path);
        var handle = Image(path.Substring("Prefab/small/TouchDrag_".Length) + "Handle", root);
        handle.Rect().anchoredPosition = new Vector2(40, 0);
        handle.gameObject.AddComponent<DraggedObject>().Set("transform", handle.Rect());
        return root;
    }

    static GameObject mapText()
    {
        var go = Go("MapText");
        go.AddComponent<TouchButton>();
        Tmp("Text", go);
        return go;
    }

    static GameObject item(string path)
    {
        var name = Path.GetFileName(path);
        var presenter = Add<ItemPresenter>(name);
        presenter.gameObject.AddComponent<Button>().onClick.AddListener(presenter.OnClickItem);
        return presenter.Set("item_image", Image(name + "Image", presenter.gameObject, false).gameObject)
            .Set("item_frame", Image(name + "Frame", presenter.gameObject, false).gameObject).gameObject;
    }
}
