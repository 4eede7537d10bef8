// The engine's part of a running game: sets the engine up, reads a command, delivers it as a tap,
// slide, drag or key press, runs the frame loop on a little and prints the screen on `look`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NendUnityPlugin.AD;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
    /// <summary>Game time run after each command.</summary>
    public const float Settle = 1.5f;

    /// <summary>Resets the engine and registers the scenes; prefsFile null keeps PlayerPrefs in memory.</summary>
    public static void Setup(string prefsFile)
    {
        Engine.Reset(Path.Combine(AppContext.BaseDirectory, "Resources"), prefsFile);
        Scenes.Register();
    }

    public static void Start(string firstScene = "Title")
    {
        Engine.Start(firstScene);
        Engine.Run(Settle);
    }

    /// <summary>Runs one command line; false once it is quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Console.WriteLine("> " + string.Join(" ", words));
        switch (words[0])
        {
            case "quit":
                return false;
            case "look":
                look();
                return true;
            case "wait" when words.Length == 2 && number(words[1], out var seconds):
                Engine.Run(seconds);
                return true;
            case "tap" when words.Length >= 2:
                tap(words);
                break;
            case "slide" when words.Length == 3 && number(words[2], out var value):
                var slider = find(words[1])?.GetComponent<Slider>();
                if (slider != null) slider.value = value;
                break;
            case "drag" when words.Length == 3 && number(words[2], out var dx):
                drag(words[1], dx);
                break;
            case "key" when words.Length == 2 && Enum.TryParse<KeyCode>(words[1], out var key):
                Engine.PressKey(key);
                break;
            default:
                Console.WriteLine("commands: tap NAME, slide NAME VALUE, drag NAME DX, key Escape, wait SECONDS, look, quit");
                return true;
        }
        Engine.Run(Settle);
        return true;
    }

    static bool number(string text, out float value) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // Shown: active, and drawn when it has anything to draw.
    static bool shown(GameObject go)
    {
        var graphics = go.components.OfType<Graphic>().ToList();
        return go.activeInHierarchy && (graphics.Count == 0 || graphics.Any(g => g.enabled));
    }

    static IEnumerable<string> texts(GameObject go) =>
        go.components.OfType<Text>().Where(t => t.enabled).Select(t => t.text)
            .Concat(go.components.OfType<TMP_Text>().Where(t => t.enabled).Select(t => t.text));

    // By name, else the button that shows the text; a hidden one is refused.
    static GameObject find(string name)
    {
        var all = Engine.AllObjects().ToList();
        var named = all.Where(o => o.name == name).ToList();
        if (named.Count > 0)
        {
            var target = named.FirstOrDefault(shown);
            if (target == null) Console.WriteLine($"{name} is hidden; refused.");
            return target;
        }
        for (var t = all.FirstOrDefault(o => shown(o) && texts(o).Contains(name))?.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<Selectable>() != null) return t.gameObject;
        }
        Console.WriteLine($"Nothing named {name} is on the screen.");
        return null;
    }

    static void tap(string[] words)
    {
        var target = find(words[1]);
        if (target == null) return;
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = !toggle.isOn;
        else if (target.GetComponent<Button>() is Button button) button.onClick.Invoke();
        else Console.WriteLine($"{words[1]} takes no tap.");
    }

    // Presses at x 0 and moves to dx in ten steps, a frame apart.
    static void drag(string name, float dx)
    {
        var target = find(name);
        if (target == null) return;
        foreach (var h in target.components.OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(new PointerEventData());
        for (int i = 1; i <= 10; i++)
        {
            foreach (var h in target.components.OfType<IDragHandler>().ToList()) h.OnDrag(new PointerEventData { position = new Vector2(dx * i / 10, 0) });
            Engine.Step();
        }
    }

    // Each active object that shows something, under the objects that hold it.
    static void look()
    {
        foreach (var root in Engine.AllObjects().Where(o => o.transform.parent == null)) look(root, 0);
    }

    static bool look(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return false;
        var parts = describe(go).ToList();
        var lines = Console.Out;
        var below = new StringWriter();
        Console.SetOut(below);
        bool any = false;
        try
        {
            foreach (Transform child in go.transform) any |= look(child.gameObject, depth + 1);
        }
        finally
        {
            Console.SetOut(lines);
        }
        if (parts.Count == 0 && !any) return false;
        Console.WriteLine((new string(' ', depth * 2) + go.name + " " + string.Join(" ", parts)).TrimEnd());
        Console.Write(below);
        return true;
    }

    static IEnumerable<string> describe(GameObject go)
    {
        foreach (var text in texts(go).Where(t => t != "")) yield return $"\"{text}\"";
        foreach (var image in go.components.OfType<Image>().Where(i => i.enabled))
        {
            yield return $"[{image.overrideSprite?.name ?? "image"}"
                + (image.color.a == 0 ? " transparent" : image.color.r == 0.5f && image.color.g == 0.5f ? " grey" : "")
                + (image.fillAmount < 1 ? $" {image.fillAmount:0.##}" : "") + "]";
        }
        foreach (var raw in go.components.OfType<RawImage>().Where(r => r.enabled && r.texture != null)) yield return $"[{raw.texture.name}]";
        foreach (var slider in go.components.OfType<Slider>()) yield return $"<slider {slider.value:0.##}/{slider.maxValue:0.##}>";
        foreach (var toggle in go.components.OfType<Toggle>()) yield return toggle.isOn ? "<on>" : "<off>";
        if (go.GetComponent<Button>() != null && shown(go)) yield return "<tap>";
        if (go.components.OfType<NendAdBanner>().Any(b => b.enabled)) yield return "[banner ad]";
        var r = go.transform.localRotation;
        var angle = Math.Round(2 * Math.Atan2(r.z, r.w) * 180 / Math.PI);
        if (angle > 180) angle -= 360;
        if (angle <= -180) angle += 360;
        if (angle != 0) yield return $"rot {angle}";
    }
}
