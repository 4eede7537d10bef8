/*
 * Walks chapter one's rooms with scenario commands and checks the effect of each. The effects
 * checked are PlayerPrefs writes, sound and shake lines in the output, UI moves and image swaps,
 * and the message receiver's wait handling. A second class checks that the chapter four tank acts
 * only from its own condition value.
 */
using System.Globalization;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

public class CommandTests
{
    [Fact]
    public void ScenarioCommandsReachTheirEffects()
    {
        using var session = Session.InChapter(1);
        session.Do("tap sofa", "tap MessageWindow", "tap 書斎", "tap MessageWindow");
        Assert.Equal("1", PlayerPrefs.GetString("hint1"));
        Assert.Contains("[text] 本にしおりが挟まっていた。", session.Do("tap book"));
        Assert.Equal(1, PlayerPrefs.GetInt("study_book"));

        session.Do("tap MessageWindow");
        // de-DE writes decimals with a comma. The shake started by the lamp must still move the
        // Background under that culture, and the culture is put back only after the message
        // closes.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Session.Click("lamp");
        Engine.Run(0.1f);
        Assert.NotEqual(Vector3.zero, Session.Find("Background").transform.localPosition);
        session.Do("tap MessageWindow");
        CultureInfo.CurrentCulture = culture;
        // Closing the message ends the shake and returns the Background to zero.
        Assert.Equal(Vector3.zero, Session.Find("Background").transform.localPosition);
        Assert.Contains("[se] thunder\n[bgm] stop\n[se] shake\n", session.Output);

        var output = session.Do("tap radio");
        // A message name with no handler is logged as Unknown Message, and the tutorial message
        // window is shown.
        Assert.Contains("[log] Unknown Message:RadioOn", output);
        Assert.True(TutorialManager.Instance.GetUI.IsShowWindowMessage.Value);
        output = session.Do("tap MessageWindow", "tap chest", "tap MessageWindow");
        Assert.Contains("[text] 箱が開いた。", output);
        Assert.DoesNotContain("飛ばされる", output);

        session.Do("tap picture");
        // The picture event removes Buttons and puts ChapterTitle at x -520. BackButton returns
        // only after the message is closed.
        Assert.Null(Session.Find("Buttons"));
        Assert.Equal(-520f, Session.Find("ChapterTitle").transform.localPosition.x);
        session.Do("tap MessageWindow");
        Assert.NotNull(Session.Find("BackButton"));

        session.Do("tap BackButton", "tap MessageWindow", "tap vase", "tap MessageWindow", "tap ラウンジ");
        // After the vase, the lounge shows small_box_after in place of small_box.
        Assert.False(Session.Find("small_box").GetComponent<Image>().enabled);
        Assert.True(Session.Find("small_box_after").GetComponent<Image>().enabled);

        output = session.Do("tap 書斎", "tap MessageWindow", "tap globe", "tap MessageWindow");
        Assert.Contains("[text] 地球儀の仕掛けで棚が動いていた。", output);
        Assert.Equal("キッチン", Session.Find("RoomText").GetComponent<TMP_Text>().text);
        // The globe moves the shelf: 1_kitchen_1 becomes 2, 1_study_1 becomes 0, 1_globe becomes
        // 1, and RoomText names the kitchen.
        Assert.Equal((2, 0, 1), (PlayerPrefs.GetInt("1_kitchen_1"), PlayerPrefs.GetInt("1_study_1"), PlayerPrefs.GetInt("1_globe")));

        // OnWait sets IsWait to true for InputFileld and to false for ShowWindow, so only the
        // input command waits.
        var waits = new[] { new AdvCommandSendMessage { Name = "InputFileld" }, new AdvCommandSendMessage { Name = "ShowWindow" } };
        foreach (var command in waits) Session.Find("UtageRecieveMessage").SendMessage("OnWait", command);
        Assert.Equal((true, false), (waits[0].IsWait, waits[1].IsWait));
    }
}

public class ToiletFlashTests
{
    [Fact]
    public void ToiletFlashMovesOnlyFromItsConditionValue()
    {
        using var session = Session.InChapter(4);
        // The first flush sets flush to 1 and leaves tank_lid at 0. With tank_lid forced to 5, a
        // second tap changes neither value.
        Assert.Contains("[text] 水が流れた。", session.Do("tap tank", "tap MessageWindow"));
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("flush"), PlayerPrefs.GetInt("tank_lid")));
        PlayerPrefs.SetInt("tank_lid", 5);
        session.Do("tap tank", "tap MessageWindow");
        Assert.Equal((1, 5), (PlayerPrefs.GetInt("flush"), PlayerPrefs.GetInt("tank_lid")));
    }
}
