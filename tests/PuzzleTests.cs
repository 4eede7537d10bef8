/*
 * Plays the room puzzles of chapters one, three and four and the timed final code. Each puzzle is
 * checked through dial text, image visibility, rotation and the PlayerPrefs progress it leaves. A
 * solved puzzle writes a state key and a hint string, and reopening it must show the solved state.
 * Session.Taps repeats one tap a given number of times, and that is how the dial settings are
 * entered.
 */
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests
{
    /// <summary>
    /// Returns null when the object is missing.
    /// </summary>
    static string text(string name) => Session.Find(name)?.GetComponent<TMP_Text>().text;

    /// <summary>
    /// True only when the object exists and its Image is enabled.
    /// </summary>
    static bool shown(string name) => Session.Find(name)?.GetComponent<Image>().enabled == true;

    [Fact]
    public void PassCodeDialsWrapWhilePausedAndTheCodeOpensTheLock()
    {
        using var session = Session.InChapter(1);
        session.Do("tap small_door", "tap MessageWindow", "tap shoebox", "tap Up1");
        // After one Up1 tap, Digit1 reads 0. Down1 then wraps it to 9, and two Up1 taps bring it
        // back through 0 to 1.
        Assert.Equal("0", text("Digit1"));
        session.Do("tap MessageWindow", "tap Down1");
        Assert.Equal("9", text("Digit1"));
        session.Do("tap Up1", "tap Up1");
        // Four Up2 taps and five Up3 taps complete the code. The lock opens, the dials go away,
        // and hint1 becomes 2.
        session.Do(Session.Taps("Up2", 4).Concat(Session.Taps("Up3", 5)).ToArray());
        Assert.True(shown("LockAfter") && shown("PassPaper"));
        Assert.Null(Session.Find("Dial1"));
        Assert.Equal("2", PlayerPrefs.GetString("hint1"));

        // Taking the paper plays item_get and opens the letter, leaving shoebox_lock at 2 and
        // 1_Letter at 1.
        Assert.Contains("[se] item_get", session.Do("tap PassPaper"));
        Assert.NotNull(Session.Find("LetterImage"));
        Assert.Equal((2, 1), (PlayerPrefs.GetInt("shoebox_lock"), PlayerPrefs.GetInt("1_Letter")));
    }

    [Fact]
    public void LetterCodeWrapsSolvesAndReopensSolved()
    {
        using var session = Session.InChapter(1);
        session.Do("tap small_door", "tap MessageWindow", "tap letterbox", "tap MessageWindow", "tap LetterDown1");
        // LetterDown1 wraps the first letter from A back to Z, and LetterUp1 returns it to A.
        Assert.Equal("Z", text("Letter1"));
        session.Do("tap LetterUp1");
        // Starting from A, three LetterUp1 taps, four LetterUp2 taps and three LetterUp4 taps
        // spell DEAD, with the third letter left at A. This solves the lock and sets letter_code
        // and letter_move to 1 and hint1 to 7.
        session.Do(Session.Taps("LetterUp1", 3).Concat(Session.Taps("LetterUp2", 4)).Concat(Session.Taps("LetterUp4", 3)).ToArray());
        Assert.True(Session.Find("CorrectText").GetComponent<TMP_Text>().enabled);
        Assert.Equal((1, 1, "7"), (PlayerPrefs.GetInt("letter_code"), PlayerPrefs.GetInt("letter_move"), PlayerPrefs.GetString("hint1")));

        // Reopening the solved box ignores LetterUp1, so the letters still read DEAD.
        session.Do("tap BackButton", "tap MessageWindow", "tap letterbox", "tap MessageWindow", "tap LetterUp1");
        Assert.Equal("DEAD", string.Concat(Enumerable.Range(1, 4).Select(i => text("Letter" + i))));
    }

    [Fact]
    public void FinalLetterCodeIsTimedAndEndsRightOrBad()
    {
        using var session = Session.InLastAccusation();
        Assert.NotNull(Session.Find("FinalCode"));
        // The countdown starts between 15 and 19 seconds, and the settings menu cannot be opened
        // while it runs.
        Assert.InRange(int.Parse(text("CountDown")), 15, 19);
        session.Do("tap MessageWindow", "tap SettingsButton");
        Assert.Null(Session.Find("SettingMenu"));
        // Waiting 20 s lets the timer run out into the escape ending.
        Assert.Contains("[text] 足立は逃げてしまった……。", session.Do("wait 20"));
        Assert.Null(Session.Find("CharaInput"));
        session.Do("tap MessageWindow", "tap RetryButton");
        // Retry must restore the room buttons exactly once.
        Session.AssertRoomButtonsOnce();

        session.Do(Session.LastAccusation);
        session.Do("tap LetterUp1");
        // The final panel keeps its own letters: LetterUp1 moves FinalLetter1 to B while Letter1
        // stays at A. Four LetterUp2 taps and three LetterUp4 taps then complete the code.
        Assert.Equal(("B", "A"), (text("FinalLetter1"), text("Letter1")));
        var output = session.Do(Session.Taps("LetterUp2", 4).Concat(Session.Taps("LetterUp4", 3)).ToArray());
        Assert.Contains("[se] correct_answer", output);
        Assert.Contains("[text] 暗号が解けた！", output);
        Assert.Null(Session.Find("CharaInput"));
    }

    [Fact]
    public void ScrewsTurnOnlyInTheGoalOrderWithTheDriver()
    {
        using var session = Session.InChapter(4, "Driver");
        session.Do("tap small_toilet_jikokeihatu_screw_before", "tap MessageWindow", "tap ScrewLeftTop");
        // A screw does not turn unless the driver is selected.
        Assert.Equal(Quaternion.identity, Session.Find("ScrewLeftTop").transform.rotation);
        // Turning all four screws in the wrong order, with one repeat, leaves the cover on and
        // jikokeihatu at 0.
        session.Do("tap Driver", "tap ScrewLeftTop", "tap ScrewLeftBottom", "tap ScrewRightTop", "tap ScrewRightBottom", "tap ScrewRightTop");
        Assert.NotNull(Session.Find("ScrewBefore"));
        Assert.Equal(0, PlayerPrefs.GetInt("jikokeihatu"));

        session.Do("tap BackButton", "tap small_toilet_jikokeihatu_screw_before", "tap MessageWindow");
        // Reopening resets the screws to their starting rotation.
        Assert.Equal(Quaternion.identity, Session.Find("ScrewLeftTop").transform.rotation);
        // The order right top, left top, right bottom, left bottom frees the cover and sets
        // jikokeihatu to 1 and hint4 to 6.
        var output = session.Do("tap ScrewRightTop", "tap ScrewLeftTop", "tap ScrewRightBottom", "tap ScrewLeftBottom");
        Assert.Contains("[se] item_get", output);
        Assert.Null(Session.Find("ScrewBefore"));
        Assert.Equal((1, "6"), (PlayerPrefs.GetInt("jikokeihatu"), PlayerPrefs.GetString("hint4")));

        session.Do("tap BackButton");
        // Back in the room, the before image is hidden and the after image is shown.
        Assert.False(shown("small_toilet_jikokeihatu_screw_before"));
        Assert.True(shown("small_toilet_jikokeihatu_screw_after"));
    }

    [Fact]
    public void ToiletBowlTakesTheDetergentThenShowsItsAfterImage()
    {
        using var session = Session.InChapter(4, "Detergent");
        session.Do("tap bowl", "tap MessageWindow", "tap Bowl");
        // Tapping the bowl with no item selected leaves DetergentBefore hidden. Using Detergent
        // shows it and sets bowl_state to 2.
        Assert.False(shown("DetergentBefore"));
        Assert.Null(Session.Find("vase"));
        session.Do("tap Detergent", "tap Bowl");
        Assert.True(shown("DetergentBefore"));
        Assert.Equal(2, PlayerPrefs.GetInt("bowl_state"));

        session.Do("tap BackButton", "tap MessageWindow", "tap bowl");
        // Once reopened, the bowl shows only its after image, and hint4 has become 3.
        Assert.True(shown("DetergentAfter") && !shown("DetergentBefore"));
        Assert.Equal("3", PlayerPrefs.GetString("hint4"));
    }

    [Fact]
    public void ToiletVaseGivesItsPaperAfterTheBrush()
    {
        using var session = Session.InChapter(4, "Brush");
        session.Do("tap vase", "tap MessageWindow", "tap VasePaper", "tap Vase");
        // The paper stays hidden until the Brush is used on the vase. That step also shows
        // VaseAfter and sets hint4 to 5.
        Assert.False(shown("VasePaper"));
        session.Do("tap Brush", "tap Vase");
        Assert.True(shown("VasePaper") && shown("VaseAfter"));
        Assert.Equal("5", PlayerPrefs.GetString("hint4"));

        session.Do("tap VasePaper");
        // Taking the paper opens its image and moves vase_state to 2.
        Assert.NotNull(Session.Find("PaperImage"));
        Assert.Equal(2, PlayerPrefs.GetInt("vase_state"));
    }

    [Fact]
    public void SafeOpensOnTheRightStepsAndKeepsOnlyThePaper()
    {
        using var session = Session.InChapter(3);
        session.Do("tap small_launge_safe_before", "tap MessageWindow", "tap SafeNumberButton", "tap SafeNext");
        // One number tap followed by SafeNext shows the direction 右 with the number back at 0, so
        // each step starts its count afresh.
        Assert.Equal(("右", "0"), (text("SafeDirection"), text("SafeNumber")));
        session.Do("tap BackButton", "tap MessageWindow", "tap small_launge_safe_before", "tap MessageWindow");
        // Reopening restarts the entry. The opening steps are then 2 taps, and 1 tap after a
        // direction switch, followed by 3 taps, and 5 taps after another switch.
        session.Do(Session.Taps("SafeNumberButton", 2).Append("tap SafeNext").Append("tap SafeLeftRight").Append("tap SafeNumberButton").Append("tap SafeNext").ToArray());
        var output = session.Do(Session.Taps("SafeNumberButton", 3).Append("tap SafeNext").Append("tap SafeLeftRight").Concat(Session.Taps("SafeNumberButton", 5)).Append("tap SafeNext").ToArray());
        Assert.Contains("[text] 金庫が開いた！中に紙が入っている。", output);
        Assert.Null(Session.Find("SafeDial"));
        // Opening the safe writes hint3 as 7 and safe_state as 1. Taking the paper then extends
        // hint3 to 7,8.
        Assert.Equal(("7", 1), (PlayerPrefs.GetString("hint3"), PlayerPrefs.GetInt("safe_state")));

        session.Do("tap MessageWindow", "tap SafePaper");
        Assert.NotNull(Session.Find("PaperImage"));
        Assert.Equal("7,8", PlayerPrefs.GetString("hint3"));
        session.Do("tap BackButton", "tap small_launge_safe_after", "tap MessageWindow");
        // Reopened after solving, the dial is gone and only the paper remains.
        Assert.Null(Session.Find("SafeDial"));
        Assert.NotNull(Session.Find("SafePaper"));
        Assert.False(shown("small_launge_safe_before"));
    }
}
