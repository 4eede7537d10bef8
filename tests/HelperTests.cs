/*
 * Unit checks on shared helpers: the float parsing and comparison extensions, IsCorrectType on
 * strings and behaviours, the GameSceneManager escape stack, and TextHelper's timed tap gate. Each
 * check runs inside a Session so that Engine can step frames and advance time.
 */
using System.Collections.Generic;
using System.Globalization;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
    [Fact]
    public void FloatExtensionsParseCompareAndFallBack()
    {
        Assert.Equal(1.5f, "1.5".ToFloat(CultureInfo.InvariantCulture));
        Assert.False("x".IsFloat());
        Assert.Equal(7f, "x".ToFloatOrDefault(7f));
        Assert.Equal(2.5f, "2.5".ToFloatOrDefault(NumberStyles.Float, CultureInfo.InvariantCulture, 7f));
        Assert.True(1f.InRange(1f, 2f));
        // InRange with the bounds reversed returns false, so the lower bound must come first.
        Assert.False(1f.InRange(2f, 1f));
        // Equal accepts the rounding error in 0.1f + 0.2f, yet still separates 1000f from
        // 1000.0001f.
        Assert.True(0.3f.Equal(0.1f + 0.2f));
        Assert.False(1000f.Equal(1000.0001f));
    }

    [Fact]
    public void IsCorrectTypeRejectsNullAndDestroyedBehaviours()
    {
        using var session = new Session();
        var helper = new GameObject("Helper").AddComponent<TextHelper>();
        Assert.True(helper.IsCorrectType());
        Assert.True("text".IsCorrectType());
        Assert.False(((string)null).IsCorrectType());
        // Destroy takes effect only on the next step, so the behaviour still counts as valid until
        // Engine.Step runs.
        Object.Destroy(helper);
        Assert.True(helper.IsCorrectType());
        Engine.Step();
        Assert.False(helper.IsCorrectType());
    }

    [Fact]
    public void EscapeRunsTheNewestActiveCallbackOnly()
    {
        using var session = new Session();
        var calls = new List<string>();
        GameObject first = new GameObject("First"), second = new GameObject("Second"), third = new GameObject("Third");
        GameSceneManager.AddEscapeEvent(first, () => calls.Add("first"));
        GameSceneManager.AddEscapeEvent(second, () => calls.Add("second"));
        GameSceneManager.AddEscapeEvent(third, () => calls.Add("third"));
        // The newest callback belongs to an inactive object, so Escape falls back to the second
        // callback and runs only that one.
        third.SetActive(false);
        session.Do("key Escape");
        Assert.Equal(new[] { "second" }, calls);

        GameSceneManager.RemoveEscapeEvent(second);
        // Adding first again replaces its earlier callback. With second removed, each Escape runs
        // "first again" once.
        GameSceneManager.AddEscapeEvent(first, () => calls.Add("first again"));
        session.Do("key Escape", "key Escape");
        Assert.Equal(new[] { "second", "first again", "first again" }, calls);
    }

    [Fact]
    public void ShowTextTakesATapOnlyAfterATenthOfASecondAndOnce()
    {
        using var session = new Session();
        var go = new GameObject("Helper");
        go.AddComponent<Text>();
        var helper = go.AddComponent<TextHelper>();
        int ends = 0;
        // The tap right after the first ShowText is ignored, and so is the tap 0.06 s after the
        // second ShowText, because the gate counts from the latest ShowText. The tap 0.12 s after
        // it fires once, and the tap that follows does nothing. The first callback never runs, and
        // the text ends as "two".
        helper.ShowText("one", () => ends++);
        helper.OnClickButton();
        Engine.Run(0.06f);
        helper.ShowText("two", () => ends++);
        Engine.Run(0.06f);
        helper.OnClickButton();
        Assert.Equal(0, ends);
        Engine.Run(0.06f);
        helper.OnClickButton();
        helper.OnClickButton();
        Assert.Equal(1, ends);
        Assert.Equal("two", go.GetComponent<Text>().text);
    }
}
