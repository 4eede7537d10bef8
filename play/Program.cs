// The start: `dotnet run --project play [SCENE]` loads SCENE (Title by default) and reads one command
// a line from standard input. PlayerPrefs are kept in playerprefs.txt beside the program.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        Game.Setup(Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"));
        Game.Start(args.Length > 0 ? args[0] : "Title");
        string line;
        while ((line = Console.ReadLine()) != null && Game.Execute(line)) { }
    }
}
