/*
 * Plays the remaining puzzle kinds: the phone keypad, using an item on a prop, the rotating
 * picture quizzes of chapters three and four and their timed version, the answer selection, the TV
 * screen and the lever drag. The checks read sprites, rotations, output lines and PlayerPrefs
 * progress. Helpers turn a digit string into key taps, search every object by name rather than
 * going through Session.Find, and read a rotation as degrees.
 */
using System.Linq;
using NendUnityPlugin.AD;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTwoTests
{

    /// <summary>
    /// For example, keys("34") yields "tap Key3" and "tap Key4".
    /// </summary>
    static string[] keys(string code) => code.Select(c => "tap Key" + c).ToArray();

    /// <summary>
    /// Searches all objects, so it still reaches objects the tests then check as inactive or
    /// emptied. First throws if no object has the name.
    /// </summary>
    static GameObject any(string name) => Engine.AllObjects().First(o => o.name == name);

    static float angle(string name)
    {
        // Reads the z turn as 2·atan2(z, w) in degrees, rounds it, and folds it into the range
        // -180 to 179. For example, 270 gives (270 + 540) % 360 − 180 = −90, and 180 gives −180.
        // C#'s % keeps the sign, so −45 gives (495 % 360) − 180 = −45.
        var r = any(name).transform.localRotation;
        var degrees = System.Math.Round(2 * System.Math.Atan2(r.z, r.w) * 180 / System.Math.PI);
        return (float)((degrees % 360 + 540) % 360 - 180);
    }

    [Fact]
    public void PhoneEmptiesOnAWrongCodeAndOpensTheBrowserOnTheRightOne()
    {
        using var session = Session.InChapter(3);
        session.Do("tap phone", "tap MessageWindow", "tap Key1", "tap Key2");
        // Keys 1 and 2 mark two checks. Keys 3 and 4 then complete the wrong code 1234, which
        // vibrates and clears the checks.
        Assert.True(Session.Find("Check2").GetComponent<Image>().enabled);
        Assert.Contains("[se] vib_phone", session.Do(keys("34")));
        Assert.False(Session.Find("Check1").GetComponent<Image>().enabled);

        // 4271 opens the browser and gives the card, writing hint3 as 11 and phone_state as 1.
        // Reopening the phone then skips the home screen.
        Assert.Contains("[se] item_get", session.Do(keys("4271")));
        Assert.NotNull(Session.Find("PhoneBrowser"));
        Assert.NotNull(Session.Find("CardImage"));
        Assert.Equal(("11", 1), (PlayerPrefs.GetString("hint3"), PlayerPrefs.GetInt("phone_state")));
        session.Do("tap BackButton", "tap phone");
        Assert.Null(Session.Find("PhoneHome"));
    }

    [Fact]
    public void ThirdWrongPhoneCodeLocksItAndTakesTheBadRoute()
    {
        using var session = Session.InChapter(3);
        session.Do("tap phone", "tap MessageWindow");
        // These are two wrong codes, and a third wrong code locks the phone. It shows the locked
        // prompt and removes Phone and every room button.
        session.Do(keys("11112222"));
        var output = session.Do(keys("3333").Append("wait 1").ToArray());
        Assert.Equal("使用できません", any("PhonePrompt").GetComponent<TMP_Text>().text);
        Assert.Contains("[text] スマホがロックされてしまった……。", output);
        Assert.Null(Session.Find("Phone"));
        Assert.Empty(any("Buttons").transform.Cast<Transform>());
    }

    [Fact]
    public void ItemOnPropOpensItWithTheItemAndGivesTheSecondItem()
    {
        using var session = Session.InChapter(3);
        // Searching the shelf gives an item. Tapping the prop with no item keeps the before
        // sprite, while using Soap swaps in the after sprite and writes hint3 as 2 and laundry3_4
        // as 1.
        Assert.Contains("[se] item_get", session.Do("tap shelf", "tap MessageWindow"));
        session.Do("tap laundry", "tap MessageWindow", "tap Prop");
        Assert.Equal("Texture/expand/laundry_before", Session.Find("Prop").GetComponent<Image>().overrideSprite.name);
        session.Do("tap Soap", "tap Prop");
        Assert.Equal("Texture/expand/laundry_after", Session.Find("Prop").GetComponent<Image>().overrideSprite.name);
        Assert.Equal(("2", 1), (PlayerPrefs.GetString("hint3"), PlayerPrefs.GetInt("laundry3_4")));

        // Taking the scroll appends 6 to hint3 and moves laundry3_4 to 2. Reopening keeps the
        // after sprite and shows no scroll.
        Assert.Contains("[se] item_get", session.Do("tap PropScroll"));
        Assert.NotNull(Session.Find("ScrollImage"));
        Assert.Equal(("2,6", 2), (PlayerPrefs.GetString("hint3"), PlayerPrefs.GetInt("laundry3_4")));
        session.Do("tap BackButton", "tap laundry");
        Assert.Equal("Texture/expand/laundry_after", Session.Find("Prop").GetComponent<Image>().overrideSprite.name);
        Assert.Null(Session.Find("PropScroll"));
    }

    [Fact]
    public void PictureQuizTurnsWrapsSolvesAndReopensSolved()
    {
        using var session = Session.InChapter(3);
        session.Do("tap frame", "tap MessageWindow");
        // Eight taps bring Pic1 back to 0, and the angles checked below show that each tap turns
        // by −45 degrees. So Pic2's 4 taps give −180, Pic3's 6 taps give −270, read as 90, Pic4's
        // 5 taps give −225, read as 135, and Pic1's ninth tap gives −45.
        session.Do(Session.Taps("Pic1", 8));
        Assert.Equal(0, angle("Pic1"));
        var output = session.Do(Session.Taps("Pic1", 1).Concat(Session.Taps("Pic2", 4)).Concat(Session.Taps("Pic3", 6)).Concat(Session.Taps("Pic4", 5)).ToArray());
        Assert.Contains("[se] correct_answer", output);
        Assert.True(Session.Find("PicCorrect").GetComponent<TMP_Text>().enabled);
        // Solving writes hint3 as 4 and pic_state as 1. Reopened, the quiz shows as solved at the
        // same angles, without replaying its solve line.
        Assert.Equal(("4", 1), (PlayerPrefs.GetString("hint3"), PlayerPrefs.GetInt("pic_state")));

        output = session.Do("tap BackButton", "tap frame");
        Assert.DoesNotContain("[text] 写真の向きがそろった！", output);
        Assert.True(Session.Find("PicCorrect").GetComponent<TMP_Text>().enabled);
        Assert.Equal(new[] { -45f, -180f, 90f, 135f }, new[] { angle("Pic1"), angle("Pic2"), angle("Pic3"), angle("Pic4") });
    }

    [Fact]
    public void PictureQuizInQuarterTurnsWrapsAtFour()
    {
        using var session = Session.InChapter(4);
        session.Do("tap mirror", "tap MessageWindow");
        Assert.Equal("Texture/small/mirror_1", Session.Find("Pic1").GetComponent<Image>().overrideSprite.name);
        // The mirror quiz turns in quarter steps: three Pic1 taps come to −270 degrees, which
        // reads as 90.
        session.Do(Session.Taps("Pic1", 3));
        Assert.Equal(90, angle("Pic1"));
        session.Do(Session.Taps("Pic1", 2).Concat(Session.Taps("Pic2", 2)).Concat(Session.Taps("Pic3", 3)).ToArray());
        Assert.True(Session.Find("PicCorrect").GetComponent<TMP_Text>().enabled);
    }

    [Fact]
    public void TimedPictureQuizSwapsSpritesAndFailsAfterThirtySeconds()
    {
        using var session = Session.InLastAccusation("final_code");
        // The timed quiz fails after 30 s with the escape ending, and retry restores the room
        // buttons once.
        Assert.Contains("[text] 足立は逃げてしまった……。", session.Do("tap MessageWindow", "wait 30"));
        Assert.Null(Session.Find("PicTouch"));
        session.Do("tap MessageWindow", "tap RetryButton");
        Session.AssertRoomButtonsOnce();

        session.Do(Session.LastAccusation);
        session.Do("tap MessageWindow");
        // This version swaps sprites instead of rotating: four Pic1 taps wrap back to pic1_0, and
        // two more reach pic1_2.
        session.Do(Session.Taps("Pic1", 4));
        Assert.Equal("Texture/pic1_0", Session.Find("Pic1").GetComponent<Image>().overrideSprite.name);
        session.Do(Session.Taps("Pic1", 2).Concat(Session.Taps("Pic2", 1)).ToArray());
        Assert.Equal("Texture/pic1_2", Session.Find("Pic1").GetComponent<Image>().overrideSprite.name);
        // One Pic2 tap and three Pic3 taps then complete it and play the solve line.
        Assert.Contains("[text] 写真の向きがそろった！", session.Do(Session.Taps("Pic3", 3)));
    }

    [Fact]
    public void SelectionSlidesInAndPlaysTheChosenAnswer()
    {
        using var session = Session.InChapter(1);
        session.Do("tap small_door", "tap MessageWindow", "tap butler", "tap MessageWindow");
        // The four choices slide in to x 0. Picking one plays its answer, removes Selection,
        // leaves Choice1 at x 700 and deactivates Choice2.
        Assert.Equal(new[] { "魚", "肉", "野菜", "果物" }, Session.Find("Selection").GetComponentsInChildren<TMP_Text>().Select(t => t.text));
        Assert.Equal(0f, Session.Find("Selection").transform.localPosition.x);

        var output = session.Do("tap Choice1");
        Assert.Contains("[text] 執事「その通りです。」", output);
        Assert.Null(Session.Find("Selection"));
        Assert.Equal(700f, any("Choice1").transform.localPosition.x);
        Assert.False(any("Choice2").activeSelf);
    }

    [Fact]
    public void TvScreenShowsTheBannerOrTheChapterFiveAnswers()
    {
        using var session = Session.InChapter(1, "Driver");
        session.Do("tap キッチン", "tap MessageWindow", "tap tv", "tap MessageWindow", "tap TvScreen");
        // The banner is enabled only after Driver is used on the screen, and BackButton hides it
        // again.
        var banner = Session.Find("BigBanner").GetComponent<NendAdBanner>();
        Assert.False(banner.enabled);
        session.Do("tap Driver", "tap TvScreen");
        Assert.True(banner.enabled);
        session.Do("tap BackButton");
        Assert.False(banner.enabled);

        // In chapter five the Remote shows FifthAnswer. Once 5_aisle_5_4 is 2, the screen shows
        // FinalAnswer and writes hint5 as 6,23.
        PlayerPrefs.SetInt("chapter_number", 5);
        PlayerPrefs.SetInt("5_beforeInitialize", 1);
        session.Restart();
        session.Do("tap StartButton", "tap cabinet", "tap MessageWindow", "tap tv", "tap MessageWindow", "tap Remote", "tap TvScreen");
        Assert.NotNull(Session.Find("FifthAnswer"));
        PlayerPrefs.SetInt("5_aisle_5_4", 2);
        session.Do("tap TvScreen");
        Assert.NotNull(Session.Find("FinalAnswer"));
        Assert.Equal("6,23", PlayerPrefs.GetString("hint5"));
        session.Do("tap BackButton");
        Assert.Null(Session.Find("FifthAnswer"));
    }

    [Fact]
    public void DragFollowsLeftwardUpToAHundredAndLocksPastEighty()
    {
        using var session = Session.InChapter(1);
        // Each drag moves the handle by its distance: the +30 drag ends at 40 and the −50 drag at
        // −10. The −150 drag stops at −55 instead of −160, and a further −20 drag leaves it at
        // −55, so the handle no longer moves.
        session.Do("drag small_leverHandle 30");
        Assert.Equal(40f, Session.Find("small_leverHandle").transform.localPosition.x);
        session.Do("drag small_leverHandle -50");
        Assert.Equal(-10f, Session.Find("small_leverHandle").transform.localPosition.x);
        session.Do("drag small_leverHandle -150");
        Assert.Equal(-55f, Session.Find("small_leverHandle").transform.localPosition.x);
        session.Do("drag small_leverHandle -20");
        Assert.Equal(-55f, Session.Find("small_leverHandle").transform.localPosition.x);
    }
}
