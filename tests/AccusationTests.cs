/*
 * Drives chapter five's accusation phase with scripted taps and waits on a Session, then checks
 * scene objects, PlayerPrefs and the text that Do returns. The PlayerPrefs key roundDoubt selects
 * which suspect round is live, and a defeat raises it by one, so each test writes it before
 * acting. The path the tests walk is: search, finish searching, pick a suspect, confirm, then
 * present an item from the item bar. A wrong suspect, a wrong item or a missing clue leads to a
 * failure ending, and its RetryButton brings the room back.
 */
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccusationTests
{
    /// <summary>
    /// True only when the named object exists and its Graphic is enabled. A missing object makes
    /// the ?. chain null, and the == true comparison turns that null into false instead of
    /// throwing.
    /// </summary>
    static bool shown(string name) => Session.Find(name)?.GetComponent<Graphic>().enabled == true;

    /// <summary>
    /// Starts chapter five first and only then writes roundDoubt, so the requested round is in
    /// PlayerPrefs before the first tap. For example, round(4) leaves roundDoubt at 4 for the
    /// accusation.
    /// </summary>
    static Session round(int roundDoubt)
    {
        var session = Session.InChapter(5);
        PlayerPrefs.SetInt("roundDoubt", roundDoubt);
        return session;
    }

    [Fact]
    public void AccusationNeedsAnItemThenDecidesAndDefeatsTheSuspect()
    {
        using var session = round(1);
        session.Do("tap SearchFinishButton", "tap Daisuke");
        // Before the cabinet is searched, the suspect panel still slides in to x 0, but the
        // suspect's frame stays hidden.
        Assert.Equal(0f, Session.Find("SelectDoubt").transform.localPosition.x);
        Assert.False(shown("DaisukeFrame"));
        session.Do("tap RefuseButton");
        Assert.Null(Session.Find("SelectDoubt"));
        Assert.NotNull(Session.Find("cabinet"));

        // Searching the cabinet before finishing the search is what lets the frame show on this
        // second attempt.
        session.Do("tap cabinet", "tap MessageWindow", "tap SearchFinishButton", "tap Daisuke");
        Assert.True(shown("DaisukeFrame"));
        var output = session.Do("tap YesButton");
        Assert.Contains("[bgm] stop\n[se] shake\n", output);
        Assert.Contains("[text] 練馬「証拠はあるのか？」", output);
        Assert.Null(Session.Find("SelectDoubt"));

        // Presenting the Knife defeats the suspect: the Complete marker appears, the face and name
        // turn gray, and roundDoubt goes from 1 to 2.
        output = session.Do("tap MessageWindow", "tap Knife", "tap MessageWindow", "tap ItemUseButton", "tap MessageWindow", "tap MessageWindow", "wait 1");
        Assert.Contains("[text] ナイフを突きつけた！", output);
        Assert.True(Session.Find("DaisukeComplete") != null && Session.Find("DaisukeFace").GetComponent<Image>().color.Equals(Color.gray));
        Assert.Equal(Color.gray, Session.Find("DaisukeName").GetComponent<TMP_Text>().color);
        Assert.Equal(2, PlayerPrefs.GetInt("roundDoubt"));

        Assert.Contains("[se] stage_start", session.Do("tap NextPersonButton"));
        // In round two the defeated suspect no longer takes the frame, while the next suspect
        // does.
        session.Do("tap SearchFinishButton", "tap Daisuke");
        Assert.False(shown("DaisukeFrame"));
        session.Do("tap Yuuichi");
        Assert.True(shown("YuuichiFrame"));
    }

    [Fact]
    public void RoundFourNeedsTheAisleClueAndItsDefeatEndsTheChapter()
    {
        using var session = round(4);
        session.Do("tap cabinet", "tap MessageWindow", "tap SearchFinishButton", "tap Tomokazu");
        // Accusing in round four before the aisle clue is found ends with the suspect escaping.
        Assert.Contains("[text] 足立は逃げてしまった……。", session.Do("tap YesButton"));

        session.Do("tap MessageWindow", "wait 1", "tap RetryButton", "tap footprint", "tap MessageWindow");
        // The footprint stores 2 under 5_aisle_5_2. final_code and quiz_pic are written directly
        // here rather than earned through their puzzles.
        Assert.Equal(2, PlayerPrefs.GetInt("5_aisle_5_2"));
        PlayerPrefs.SetInt("final_code", 1);
        PlayerPrefs.SetInt("quiz_pic", 1);
        session.Do(Session.LastAccusation);
        var output = session.Do("tap MessageWindow", "tap MessageWindow", "tap MessageWindow", "wait 1", "tap NextPersonButton");
        // Winning round four moves roundDoubt to 5, plays the solved line and removes the search
        // button.
        Assert.Equal(5, PlayerPrefs.GetInt("roundDoubt"));
        Assert.Contains("[text] 事件は解決した。", output);
        Assert.Null(Session.Find("SearchFinishButton"));
    }

    [Fact]
    public void EvidenceChoiceShowsTheItemAndAWrongOneEndsBadly()
    {
        using var session = round(1);
        session.Do("tap cabinet", "tap MessageWindow", "tap SearchFinishButton", "tap Daisuke", "tap YesButton", "tap MessageWindow");
        // The item bar opens without a use button, and the button appears only once an item has
        // been picked.
        Assert.NotNull(Session.Find("ItemBar"));
        Assert.Null(Session.Find("ItemUseButton"));
        session.Do("tap Card", "tap MessageWindow");
        // Picking Card brings up Phone at half scale together with the use button.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Session.Find("Phone").transform.localScale);
        Assert.NotNull(Session.Find("ItemUseButton"));

        // Picking Glove afterwards replaces the view: Phone goes away and only GloveFrame remains.
        var output = session.Do("tap Glove", "tap MessageWindow");
        Assert.Contains("[text] 片方だけの手袋だ。", output);
        Assert.Null(Session.Find("Phone"));
        Assert.True(Session.Find("GloveFrame") != null && Session.Find("CardFrame") == null);
        // Card is not accepted as evidence, so the item UI closes and the failure route follows;
        // retrying restores the cabinet.
        output = session.Do("tap Card", "tap MessageWindow", "tap ItemUseButton");
        Assert.Contains("[text] カードでは証拠にならない。", output);
        Assert.Null(Session.Find("Phone"));
        Assert.Null(Session.Find("DoubtItemSelect"));
        Assert.Null(Session.Find("ItemBar"));
        session.Do("tap MessageWindow", "tap RetryButton");
        Assert.NotNull(Session.Find("cabinet"));
    }

    [Fact]
    public void BadEndingShowsItsCommentAndRetryAfterASecondThenRetries()
    {
        using var session = round(1);
        session.Do("tap cabinet", "tap MessageWindow", "tap SearchFinishButton", "tap Yuuichi", "tap YesButton");
        // Click and Engine.Run stand in for Do here so that the scene can be checked 0.5 s after
        // the tap, before the ending is complete.
        Session.Click("MessageWindow");
        Engine.Run(0.5f);
        Assert.NotNull(Session.Find("BadEnding"));
        Assert.False(shown("BadComment"));
        Assert.Null(Session.Find("RetryButton"));

        // Another 0.6 s takes the wait past one second. By then the shake, the ad and the comment
        // text have arrived.
        var output = session.Do("wait 0.6");
        Assert.Contains("[se] shake\n[ad] full-board ad\n", output);
        Assert.Equal("犯人を間違えた……。", Session.Find("BadComment").GetComponent<TMP_Text>().text);
        Assert.True(shown("BadComment"));

        // Retry clears the bad ending, plays stage_start and restores the room.
        output = session.Do("tap RetryButton");
        Assert.Contains("[se] stage_start", output);
        Assert.Null(Session.Find("BadEnding"));
        Assert.NotNull(Session.Find("cabinet"));
    }
}

public class DoubtRoundThreeTests
{
    [Fact]
    public void DoubtSelectionJumpsToTheAnswerAndHiroshiWithoutBadEndingRestarts()
    {
        // The extra argument names an item the session starts with, here Knife, before round three
        // is selected.
        using var session = Session.InChapter(5, "Knife");
        PlayerPrefs.SetInt("roundDoubt", 3);
        session.Do("tap SearchFinishButton", "tap Hiroshi", "tap YesButton", "tap MessageWindow");
        // In round three the suspect's statements are listed with no BackButton, and Choice3 plays
        // its answer line and closes the selection.
        Assert.Equal("凶器", Session.Find("Statement3").GetComponent<TMPro.TMP_Text>().text);
        Assert.Null(Session.Find("BackButton"));
        Assert.Contains("[text] 千葉「凶器だと？」", session.Do("tap Choice3"));
        Assert.Null(Session.Find("Selection"));

        // After Restart, a wrong accusation in round three returns straight to the room with
        // stage_start instead of the bad ending.
        session.Restart();
        session.Do("tap StartButton", "tap SearchFinishButton", "tap Tomokazu", "tap YesButton");
        var output = session.Do("tap MessageWindow");
        Assert.Contains("[se] stage_start", output);
        Assert.Null(Session.Find("BadEnding"));
        Assert.NotNull(Session.Find("cabinet"));
    }
}
