/*
 * Covers the settings menu, the audio sliders and mutes, the backlog, debug mode, the review
 * prompt and native ads by running commands and inspecting objects by name. The helpers report
 * whether a named graphic is enabled, whether the big banner is enabled, and return the AdvConfig
 * component that holds the applied volumes. Audio settings are checked in three places: the saved
 * PlayerPrefs values, the live config or audio controller, and the slider positions when the menu
 * is reopened.
 */
using System.Linq;
using NendUnityPlugin.AD;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Returns false both when the object is missing and when its graphic is disabled, because the
    /// null-conditional yields null and null == true is false.
    /// </summary>
    static bool shown(string name) => Session.Find(name)?.GetComponent<Graphic>().enabled == true;

    /// <summary>
    /// Throws if BigBanner is absent, because only the helper above guards against null.
    /// </summary>
    static bool banner() => Session.Find("BigBanner").GetComponent<NendAdBanner>().enabled;

    static AdvConfig config() => Session.Find("AdvConfig").GetComponent<AdvConfig>();

    [Fact]
    public void SettingsShowTheNextHintAfterTheRewardedVideoAndReturnToTitle()
    {
        using var session = Session.InChapter(1);
        session.Do("tap sofa", "tap MessageWindow", "tap SettingsButton");
        Assert.NotNull(Session.Find("SettingMenu"));
        Assert.False(shown("HintText") || shown("BossText"));
        Assert.True(banner());
        Assert.Null(Session.Find("RoomTitle"));

        // Click bypasses Do, and BGM is muted right away; after the one-second wait the menu has
        // closed, the hint and boss texts are shown, the banner is disabled and BGM is unmuted.
        Session.Click("AdMovieButton");
        Assert.True(PlayerManager.Instance.BgmMute);
        session.Do("wait 1");
        Assert.Null(Session.Find("SettingMenu"));
        Assert.Equal("第1章のヒント2", Session.Find("HintText").GetComponent<TMP_Text>().text);
        Assert.True(shown("HintText") && shown("BossText"));
        Assert.False(banner() || PlayerManager.Instance.BgmMute);

        session.Do("tap BackButton");
        Assert.Null(Session.Find("SettingWindow"));
        Assert.NotNull(Session.Find("RoomTitle"));
        // ReturnTopButton loads the Title scene, which the log reports as a sceneLoaded line, and
        // StartButton appears there.
        var output = session.Do("tap SettingsButton", "tap ReturnTopButton");
        Assert.Contains("[log] sceneLoaded (scene : Title)", output);
        Assert.NotNull(Session.Find("StartButton"));

        // After going back through the title, the video button closes the menu and shows the hint
        // at once, with no wait.
        session.Do("tap StartButton", "tap SettingsButton", "tap AdMovieButton");
        Assert.Null(Session.Find("SettingMenu"));
        Assert.True(shown("HintText") && shown("BossText"));
    }

    [Fact]
    public void VolumeSlidersAndMutesAreSavedAppliedAndRestored()
    {
        using var session = Session.InChapter(1);
        session.Do("tap SettingsButton");
        // Every default is 0.5, and the Ambience channel follows the SE controls, as the later
        // SeMute and SeSlider steps show.
        Assert.Equal((0.5f, 0.5f, 0.5f), (config().BgmVolume, config().VoiceVolume, AudioController.volumes["Ambience"]));
        // Slider steps are tenths: a value of 3 saves 0.3 and a value of 2 applies 0.2.
        session.Do("slide BgmSlider 3", "slide VoiceSlider 2");
        Assert.Equal((0.3f, 0.2f), (PlayerPrefs.GetFloat("BgmVolume"), config().VoiceVolume));
        // Muting saves 1 under BgmMute and applies volume 0. It also swaps BgmOn for BgmOff,
        // changes the handle sprite, flips the toggle handle with an x scale of -1 and greys the
        // fill.
        session.Do("tap BgmMute");
        Assert.Equal((1, 0f), (PlayerPrefs.GetInt("BgmMute"), config().BgmVolume));
        Assert.True(Session.Find("BgmOff") != null && Session.Find("BgmOn") == null);
        Assert.Equal("Texture/handle_mute", Session.Find("BgmHandle").GetComponent<Image>().sprite.name);
        Assert.Equal(-1f, Session.Find("BgmToggleHandle").transform.localScale.x);
        Assert.Equal((Color)new Color32(132, 129, 132, 255), Session.Find("BgmFill").GetComponent<Image>().color);

        // Moving the slider clears the mute toggle and applies the new value, so a value of 4
        // gives 0.4.
        session.Do("slide BgmSlider 4");
        Assert.Equal((false, 0.4f), (Session.Find("BgmMute").GetComponent<Toggle>().isOn, config().BgmVolume));
        session.Do("tap SeMute");
        Assert.Equal(0f, AudioController.volumes["Ambience"]);
        session.Do("slide SeSlider 8");
        Assert.Equal(0.8f, AudioController.volumes["Ambience"]);

        // Reopening the menu restores the raw slider positions 4, 8 and 2 rather than the applied
        // volumes.
        session.Do("tap BackButton", "tap SettingsButton");
        Assert.Equal(new[] { 4f, 8f, 2f }, new[] { "Bgm", "Se", "Voice" }.Select(n => Session.Find(n + "Slider").GetComponent<Slider>().value));
    }

    [Fact]
    public void BacklogShowsTheMessagesSoFarAndBackClosesIt()
    {
        using var session = Session.InChapter(1);
        session.Do("tap sofa", "tap MessageWindow");
        // The backlog output prints the message history under a [backlog] header and puts
        // AdvUiManager into the Backlog status; BackButton closes it and returns the status to
        // Default.
        var output = session.Do("tap BacklogButton");
        Assert.Contains("[backlog]\nソファの下にハンマーがあった。", output);
        Assert.NotNull(Session.Find("Backlog"));
        Assert.Equal(AdvUiManager.UiStatus.Backlog, Session.Find("MessageWindow").GetComponent<AdvUiManager>().Status);
        session.Do("tap BackButton");
        Assert.Null(Session.Find("Backlog"));
        Assert.Equal(AdvUiManager.UiStatus.Default, Session.Find("MessageWindow").GetComponent<AdvUiManager>().Status);
    }

    [Fact]
    public void DebugModeSwitchesItsLabelAndTheButtonsTransparency()
    {
        using var session = Session.InChapter(1);
        // Investigation buttons start fully transparent; after DebugButton the label text changes
        // and buttons in the next room are opaque.
        Assert.Equal(0f, Session.Find("sofa").GetComponent<Image>().color.a);
        session.Do("tap SettingsButton");
        Assert.Equal("デバックモード", Session.Find("DebugText").GetComponent<Text>().text);
        session.Do("tap DebugButton");
        Assert.Equal("通常モード", Session.Find("DebugText").GetComponent<Text>().text);
        session.Do("tap BackButton", "tap キッチン");
        Assert.Equal(1f, Session.Find("fridge").GetComponent<Image>().color.a);
    }

    [Fact]
    public void ReviewWindowOpensTheStoreOrCloses()
    {
        using var session = Session.InChapter(1);
        // Going through exit takes two message taps before the review window appears;
        // ReviewCloseButton plays select_button and removes the window.
        session.Do("tap exit", "tap MessageWindow", "tap MessageWindow");
        Assert.Contains("[se] select_button", session.Do("tap ReviewCloseButton"));
        Assert.Null(Session.Find("ReviewWindow"));

        // Going through exit again brings the window back, and ReviewButton logs an [open] of the
        // store address before the window closes.
        session.Do("tap MessageWindow", "tap exit", "tap MessageWindow");
        Assert.NotNull(Session.Find("ReviewWindow"));
        Assert.Contains("[open] market://details?id=YOUR_APP_ID", session.Do("tap ReviewButton"));
        Assert.Null(Session.Find("ReviewWindow"));
    }

    [Fact]
    public void NativeAdsFillTheirTextImageButtonAndReload()
    {
        // A plain Session starts on the title screen, where AdButton exists, and StartButton then
        // fills the native ad with its PR label and first image.
        using var session = new Session();
        Assert.NotNull(Session.Find("AdButton"));
        session.Do("tap StartButton");
        Assert.Equal(("AD", "native ad 1"), (Session.Find("AdPR").GetComponent<Text>().text, Session.Find("AdImage").GetComponent<RawImage>().texture.name));
        Assert.NotNull(Session.Find("AdLinkButton"));
        Assert.Contains("[log] Click AD.", session.Do("tap NativeAd"));

        // With auto reload on, 30 seconds loads the second ad; after toggling it off, another 30
        // seconds keeps that same ad.
        session.Do("tap AutoReloadToggle", "wait 30");
        Assert.Equal("native ad 2", Session.Find("AdImage").GetComponent<RawImage>().texture.name);
        session.Do("tap AutoReloadToggle", "wait 30");
        Assert.Equal("native ad 2", Session.Find("AdImage").GetComponent<RawImage>().texture.name);

        // While the drawer message is showing, the native ad moves up to y 77, and dismissing the
        // message puts it back at y -91.76.
        session.Do("tap MessageWindow", "tap MessageWindow", "tap MessageWindow", "tap drawer");
        Assert.Equal(new Vector2(-210f, 77f), ((RectTransform)Session.Find("NativeAd").transform).anchoredPosition);
        session.Do("tap MessageWindow");
        Assert.Equal(new Vector2(-210f, -91.76f), ((RectTransform)Session.Find("NativeAd").transform).anchoredPosition);
    }
}
