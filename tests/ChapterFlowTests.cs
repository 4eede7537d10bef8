/*
 * Covers how the game reaches chapters and moves between them: a new game's loading bar and
 * tutorial, continuing from a saved chapter, the scenario and review at a chapter's end, chapter
 * select, tutorial paging, and one benchmark scene. Some Sessions receive a saved callback that
 * writes PlayerPrefs first. Restart then checks what a second launch does with the same prefs.
 */
using System.Collections.Generic;
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterFlowTests
{
    /// <summary>
    /// Writes the save that Continue reads: chapter_number plus a per-chapter flag. For example,
    /// saved(4) sets chapter_number to 4 and 4_beforeInitialize to 1.
    /// </summary>
    static void saved(int chapter)
    {
        PlayerPrefs.SetInt("chapter_number", chapter);
        PlayerPrefs.SetInt(chapter + "_beforeInitialize", 1);
    }

    /// <summary>
    /// Returns null, instead of throwing, when the object or its TMP_Text is missing.
    /// </summary>
    static string text(string name) => Session.Find(name)?.GetComponent<TMP_Text>()?.text;

    [Fact]
    public void NewGameLoadsThenTutorialThenChapterOneWithItsIntroOnce()
    {
        using var session = new Session();
        Session.Find("StartButton").GetComponent<Button>().onClick.Invoke();
        var progress = new List<float>();
        // Twenty single frames let the load bar run from a first recorded value of 0 to a last of
        // 1 and then disappear. A value is recorded only on frames where the bar exists.
        for (int i = 0; i < 20; i++)
        {
            Engine.Step();
            if (Session.Find("Progress") is GameObject bar) progress.Add(bar.GetComponent<Image>().fillAmount);
        }
        Assert.Equal(new[] { 0f, 1f }, new[] { progress.First(), progress.Last() });
        Assert.Null(Session.Find("Progress"));

        session.Do("wait 1", "tap MessageWindow", "tap MessageWindow", "tap MessageWindow");
        var output = session.Output;
        Assert.Contains("[text] 案内「ようこそ。部屋を調べて謎を解こう。」", output);
        Assert.Contains("[text] 飼い猫のニャー太がいなくなった。", output);
        Assert.NotNull(Session.Find("sofa"));
        Assert.NotNull(Session.Find("Hammer"));
        Assert.Equal("ニャー太を探せ", text("ChapterName"));

        // After Restart the tutorial and intro lines are not replayed, yet the chapter one room
        // still loads.
        session.Restart();
        output = session.Do("tap StartButton", "look");
        Assert.DoesNotContain("ようこそ", output);
        Assert.DoesNotContain("ニャー太がいなくなった", output);
        Assert.NotNull(Session.Find("sofa"));
    }

    [Fact]
    public void ContinueResumesTheSavedChapterWithChapterFourInTheToiletAndMapBarred()
    {
        using var session = new Session(saved: () => saved(4));
        // Chapter four keeps the player in the toilet: the map shows its prohibit text and no
        // BackButton.
        session.Do("tap StartButton", "tap MapButton");
        Assert.Equal("トイレから脱出せよ", text("ChapterName"));
        Assert.NotNull(Session.Find("MapProhibitText"));
        Assert.NotNull(Session.Find("toilet_exit"));
        Assert.Null(Session.Find("BackButton"));

        // Rewriting the save and restarting resumes at chapter five, where the map is not barred.
        saved(5);
        session.Restart();
        session.Do("tap StartButton");
        Assert.Equal("犯人を探せ", text("ChapterName"));
        Assert.NotNull(Session.Find("SearchFinishButton"));
        Assert.Null(Session.Find("MapProhibitText"));
    }

    [Fact]
    public void EndScenarioPlaysTheAfterScenarioShowsTheReviewAndStartsTheNextChapter()
    {
        using var session = new Session(saved: () => saved(1));
        // Leaving chapter one plays its closing scenario, shows the review and saves
        // chapter_number as 3, and the opening line of that chapter follows.
        var output = session.Do("tap StartButton", "tap exit", "tap MessageWindow", "tap MessageWindow");
        Assert.Contains("[text] ニャー太が見つかった！", output);
        Assert.NotNull(Session.Find("ReviewWindow"));
        Assert.Equal(3, PlayerPrefs.GetInt("chapter_number"));
        Assert.Contains("[text] 品川君が閉じ込められた。", output);
        session.Do("tap MessageWindow");
        Assert.Equal("品川君を救え", text("ChapterName"));
    }

    [Fact]
    public void ChapterSelectListsTheChaptersAndStartsTheChosenOne()
    {
        using var session = new Session();
        session.Do("tap StartButton", "tap ChapterListButton");
        // Four titles are listed, one per chapter. Tapping a title starts that chapter with only
        // its own intro.
        var titles = Session.Find("ChapterSelect").GetComponentsInChildren<Text>().Select(t => t.text);
        Assert.Equal(new[] { "ニャー太を探せ", "品川君を救え", "トイレから脱出せよ", "犯人を探せ" }, titles);

        var output = session.Do("tap 犯人を探せ", "tap MessageWindow", "wait 1");
        Assert.Contains("[text] 犯人はこの中にいる。", output);
        Assert.DoesNotContain("ニャー太がいなくなった", output);
        Assert.Equal("犯人を探せ", text("ChapterName"));
        Assert.Null(Session.Find("ChapterSelect"));
    }

    [Fact]
    public void TutorialNextPlaysTheExplanationAndSkipEndsItOnTheSecondPress()
    {
        using var session = new Session();
        // TutorialNext plays the explanation lines, and the welcome line closes the output.
        var output = session.Do("tap StartButton", "tap TutorialNextButton", "tap MessageWindow", "tap MessageWindow");
        Assert.Contains("[text] 案内「アイテムは二度タップすると説明が出る。」", output);
        Assert.EndsWith("[text] 案内「ようこそ。部屋を調べて謎を解こう。」\n", output);

        // The first skip press during the explanation shows no welcome line, while the second
        // press ends the tutorial with it.
        output = session.Do("tap TutorialNextButton", "tap TutorialSkipButton");
        Assert.DoesNotContain("ようこそ", output);
        output = session.Do("tap TutorialSkipButton");
        Assert.Contains("[text] 案内「ようこそ。部屋を調べて謎を解こう。」", output);
    }

    [Fact]
    public void Benchmark03SpawnsItsLabels()
    {
        // The Benchmark03 scene spawns twelve TextMeshPro labels, each showing @ at size 96 and
        // centred.
        using var session = new Session("Benchmark03");
        var labels = Engine.AllObjects().SelectMany(o => o.GetComponentsInChildren<TextMeshPro>()).ToList();
        Assert.Equal(12, labels.Count);
        Assert.All(labels, l => Assert.Equal(("@", 96f, TextAlignmentOptions.Center), (l.text, l.fontSize, l.alignment)));
    }
}
