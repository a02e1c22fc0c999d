// The host program: builds the scenes, starts the game and plays it from commands on standard input.
//   dotnet run --project example -- [--scene HomeScene|LevelScene|GameScene] [--level N] [--prefs FILE] [--config key=value]...
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Exits with 2 after printing usage on a bad argument, and with 0 when input ends or the
    /// player quits.
    /// </summary>
    public static int Main(string[] args)
    {
        string scene = "HomeScene", prefs = "player.prefs";
        int level = 1;
        var config = new Dictionary<string, string>();
        // Every option takes a value, so i moves past the option and its value. An option at the
        // very end has no value and fails.
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            int eq = value == null ? -1 : value.IndexOf('=');
            bool ok = value != null;
            switch (args[i])
            {
                // The scene must be one of Game.SceneNames, and the level must parse to 1 through
                // 400.
                case "--scene": ok = ok && Array.IndexOf(Game.SceneNames, value) >= 0; scene = value; break;
                case "--level": ok = ok && int.TryParse(value, out level) && level >= 1 && level <= 400; break;
                case "--prefs": prefs = value; break;
                // The value is split at the first '=', so "--config a=b=c" sets key "a" to "b=c".
                // A value with no '=' or a leading '=' is rejected, and a repeated key keeps its
                // last value.
                case "--config": ok = eq > 0; if (ok) config[value.Substring(0, eq)] = value.Substring(eq + 1); break;
                default: ok = false; break;
            }
            if (!ok)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- [--scene HomeScene|LevelScene|GameScene] [--level 1-400] [--prefs FILE] [--config key=value]...");
                return 2;
            }
            i++;
        }

        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Game.Start(prefs, scene, level, config);
        Console.WriteLine(ScreenText.Render());
        string line;
        // The loop ends on a quit request from the host, at end of input, or on a "quit" line.
        // Blank lines are skipped without output.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            // When input comes from a file or pipe, each command is echoed before its output, so
            // the output reads as a transcript.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            Console.WriteLine(Commands.Execute(line));
        }
        // On every return after Game.Start, the game server that Game.Start started is stopped.
        StandIns.GameServer.Stop();
        return 0;
    }
}
