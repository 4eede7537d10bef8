using System;
using System.IO;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started as the start program starts it, with PlayerPrefs in memory; Do types commands.</summary>
sealed class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Session(string firstScene = "Title", Action saved = null)
    {
        Console.SetOut(output);
        Game.Setup(null);
        saved?.Invoke();
        Game.Start(firstScene);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var command in commands) Game.Execute(command);
        return output.ToString().Substring(start);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }
}
