/*
 * Drives chapter-one play through scripted tap commands and checks room moves, how each button
 * type responds, the floor map and the item bar. Each test opens a session, passes command strings
 * to Do, and checks both the returned output log and scene objects looked up by name. The two
 * helpers read the current room title and the order of the room's buttons, so they only work while
 * those objects exist. Saved progress is checked through PlayerPrefs keys, and the last test
 * restarts the session to show that obtained items are kept.
 */
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

public class RoomTests
{
    /// <summary>
    /// Throws if RoomText is absent, because Session.Find returns null for missing objects, so call
    /// it only while a room screen is showing.
    /// </summary>
    static string title() => Session.Find("RoomText").GetComponent<TMP_Text>().text;

    /// <summary>
    /// Enumerating a Transform yields only its direct children in hierarchy order, and that order
    /// is what the expected arrays list.
    /// </summary>
    static string[] buttons() => Session.Find("Buttons").transform.Cast<Transform>().Select(t => t.name).ToArray();

    [Fact]
    public void MoveroomButtonsMoveToTheSavedStateOfTheRoomAndBackReturnsToIt()
    {
        // The using declaration disposes the session when the test method exits.
        using var session = Session.InChapter(1);
        // Entering a room prints its intro line and then waits on the message window, so a
        // MessageWindow tap dismisses it before the room buttons are checked.
        var output = session.Do("tap キッチン", "tap MessageWindow");
        Assert.Contains("[text] キッチンだ。", output);
        Assert.Equal("キッチン", title());
        Assert.Equal(new[] { "fridge", "tv", "ラウンジ", "書斎", "ホール" }, buttons());

        // Investigating fridge saves 1 under 1_kitchen_1, so leaving for ラウンジ and coming back
        // shows the room's saved state, which has a different intro line.
        output = session.Do("tap fridge", "tap MessageWindow", "tap ラウンジ", "tap キッチン");
        Assert.Equal(1, PlayerPrefs.GetInt("1_kitchen_1"));
        Assert.Contains("[text] 片付いたキッチンだ。", output);

        session.Do("tap MessageWindow", "tap ラウンジ", "tap small_box", "tap MessageWindow");
        // Click bypasses Do, and Engine.Run(0.1f) then lets the engine run for a tenth of a second
        // before the next command.
        Session.Click("BackButton");
        Engine.Run(0.1f);
        output = session.Do("tap small_door", "tap MessageWindow");
        Assert.Equal(665f, Session.Find("HeaderBar").transform.localPosition.y);
        output += session.Do("tap BackButton");
        // Only output after the echoed "> tap BackButton" marker is searched, so the hall line has
        // to come from the back action and not from earlier text.
        Assert.Contains("[text] 玄関ホールだ。", output.Substring(output.IndexOf("> tap BackButton")));
        Assert.Equal("small_door", title());

        session.Do("tap MessageWindow", "tap MapButton", "tap MessageWindow");
        // Once the map is open, the room buttons sit at fixed anchored positions.
        Assert.Equal(new Vector2(100, -150), ((RectTransform)Session.Find("キッチン").transform).anchoredPosition);
        Assert.Equal(new Vector2(-150, -200), ((RectTransform)Session.Find("ラウンジ").transform).anchoredPosition);
    }

    [Fact]
    public void EachButtonTypeInvestigatesItsOwnWay()
    {
        using var session = Session.InChapter(1);
        // Each investigation type gives its own line, and the MessageWindow tap closes it before
        // the next button is tried.
        Assert.Contains("[text] 鍵がかかっている。", session.Do("tap cabinet", "tap MessageWindow"));
        Assert.Contains("[text] 窓がガタガタ揺れた。", session.Do("tap window", "tap MessageWindow"));
        Assert.Contains("[text] 古いポスターだ。", session.Do("tap poster", "tap MessageWindow"));
        Assert.Contains("[text] 引き出しの中は空だ。", session.Do("tap drawer", "tap MessageWindow"));
        Assert.NotNull(Session.Find("BackButton"));
        Assert.Contains("[text] 小箱だ。", session.Do("tap BackButton", "tap small_box", "tap MessageWindow"));
        Assert.NotNull(Session.Find("BackButton"));

        // While the small_clock text is showing, the Buttons container is removed; it returns once
        // the message is dismissed, and the clock image is swapped for small_clock_after.
        Assert.Contains("[text] 時計の裏に 1450 と書いてある。", session.Do("tap BackButton", "tap small_clock"));
        Assert.Null(Session.Find("Buttons"));
        session.Do("tap MessageWindow");
        Assert.NotNull(Session.Find("Buttons"));
        Assert.False(Session.Find("small_clock").GetComponent<Image>().enabled);
        Assert.True(Session.Find("small_clock_after").GetComponent<Image>().enabled);

        session.Do("tap small_cup", "tap MessageWindow");
        Assert.False(Session.Find("small_cup").GetComponent<Image>().enabled);
        Assert.Contains("[text] 固い机だ。", session.Do("tap desk", "tap MessageWindow"));
        // Taking the hammer from sofa, selecting Hammer and tapping desk opens the desk, so the
        // later cabinet tap gives the opened line instead of the earlier cabinet line.
        var output = session.Do("tap sofa", "tap MessageWindow", "tap Hammer", "tap desk", "tap MessageWindow", "tap cabinet");
        Assert.Contains("[text] ハンマーで机をこじ開けた。棚の鍵が入っていた。", output);
        Assert.Contains("[text] 棚が開いた。メモがある。", output);
        // Tapping desk a second time gives a different line, which shows that the opened state is
        // remembered.
        Assert.Contains("[text] もう開いている。", session.Do("tap MessageWindow", "tap desk"));
    }

    [Fact]
    public void MapShowsTheFloorsRoomsAndChangeFloorTurnsTheStairs()
    {
        using var session = Session.InChapter(1);
        var output = session.Do("tap MapButton", "tap MessageWindow");
        Assert.Contains("[text] 1階の見取り図だ。", output);
        // The map lists the floor label first, then the rooms, then stairs.
        Assert.Equal(new[] { "1F", "ラウンジ", "キッチン", "書斎", "ホール", "stairs" }, buttons());
        Assert.Equal("1F", Session.Find("1F").GetComponentsInChildren<TMP_Text>()[0].text);

        // Tapping stairs plays the stairs effect and switches the map to the other floor, which
        // has only 寝室 and stairs.
        output = session.Do("tap stairs", "tap MessageWindow", "tap BackButton", "tap MapButton", "tap MessageWindow");
        Assert.Contains("[se] stairs", output);
        Assert.Contains("[text] 2階の見取り図だ。", output);
        Assert.Equal(new[] { "2F", "寝室", "stairs" }, buttons());
        Assert.Contains("[text] 寝室だ。", session.Do("tap 寝室"));

        // Leaving through exit with three message taps moves play into another chapter, whose map
        // has only 1F and ラウンジ.
        output = session.Do("tap MessageWindow", "tap ラウンジ", "tap MessageWindow", "tap exit", "tap MessageWindow", "tap MessageWindow", "tap MessageWindow", "tap MapButton", "tap MessageWindow");
        Assert.Contains("[text] 3章の見取り図だ。", output);
        Assert.Equal(new[] { "1F", "ラウンジ" }, buttons());
    }

    [Fact]
    public void ItemsAreShownSelectedExplainedAndKeptForTheChapter()
    {
        using var session = Session.InChapter(1);
        // Picking up the item plays item_get and saves 1 under 1_Hammer.
        var output = session.Do("tap sofa", "tap MessageWindow");
        Assert.Contains("[se] item_get", output);
        Assert.Equal(1, PlayerPrefs.GetInt("1_Hammer"));
        Assert.NotNull(Session.Find("HammerImage"));
        // ItemButton toggles the item bar: one tap hides it and the next shows it again.
        session.Do("tap ItemButton");
        Assert.Null(Session.Find("ItemBar"));
        // Tapping Driver and then Hammer leaves Hammer selected with its frame showing, and
        // BackButton is hidden while an item is selected.
        session.Do("tap ItemButton", "tap Driver", "tap Hammer");
        Assert.NotNull(Session.Find("HammerFrame"));
        Assert.Null(Session.Find("BackButton"));

        // Tapping the selected item again explains it and brings BackButton back.
        output = session.Do("tap Hammer", "tap MessageWindow");
        Assert.Contains("[text] 頑丈なハンマーだ。", output);
        Assert.NotNull(Session.Find("BackButton"));

        // After Restart and StartButton, HammerImage is shown again but DriverImage is not.
        session.Restart();
        session.Do("tap StartButton");
        Assert.NotNull(Session.Find("HammerImage"));
        Assert.Null(Session.Find("DriverImage"));
    }
}
