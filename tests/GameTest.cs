// Test support: the game started through the example's scene builders on a fresh PlayerPrefs file,
// and played through the player's own commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
    protected string Screen;

    /// <summary>A launch: config entries are "key=value" remote-config console values.</summary>
    protected void Start(string scene = "HomeScene", int level = 1, params string[] config)
    {
        var values = new Dictionary<string, string>();
        foreach (string kv in config)
            values[kv.Substring(0, kv.IndexOf('='))] = kv.Substring(kv.IndexOf('=') + 1);
        Game.Start(Prefs, scene, level, values);
        Screen = ScreenText.Render();
    }

    /// <summary>Cold start on HomeScene with the first-time sign-in prompt closed.</summary>
    protected void StartHome()
    {
        Start();
        Do("click LoginCloseButton");
    }

    /// <summary>Closes the open popups with the back key, top first.</summary>
    protected void ClosePopups()
    {
        for (int i = 0; i < 10 && TopPopup() != null; i++)
            Do("key escape");
    }

    protected string Do(params string[] commands)
    {
        foreach (string command in commands)
            Screen = Commands.Execute(command);
        return Screen;
    }

    protected static GameObject Object(string name)
    {
        GameObject found = null;
        foreach (GameObject go in Host.Objects)
        {
            if (go != null && go.name == name && (found == null || go.activeInHierarchy))
                found = go;
        }
        Assert.True(found != null, "no object " + name);
        return found;
    }

    protected static string TextOf(string name)
    {
        return Object(name).GetComponent<Text>().text;
    }

    protected static string TopPopup()
    {
        GameObject top = PopupManager.I.PeekPopup();
        return top == null ? null : top.name;
    }

    protected static GameController Controller()
    {
        return UnityEngine.Object.FindObjectsOfType<GameController>()[0];
    }

    /// <summary>Taps every tile of the level on screen round to the saved solution.</summary>
    protected void Solve()
    {
        Level solution = LevelUtil.I.LoadLevel(LevelUtil.I.CurrentLevel, true);
        Cell[,] cells = Controller().CellMngr.Cells;
        for (int r = 0; r < solution.Row; r++)
        {
            for (int c = 0; c < solution.Col; c++)
            {
                if (!solution.Cells[c, r].IsUseConnect || cells[c, r].Type == 0)
                    continue;
                // Stops once the level is won (OnSuccessGame moves CurrentLevel on).
                while (cells[c, r].Rotate != solution.Cells[c, r].Rotate && LevelUtil.I.CurrentLevel == solution.LevelNo)
                    Do(string.Format("tap {0} {1}", c, r));
            }
        }
    }

    /// <summary>What the game logs (Debug, stand-ins) while the action runs.</summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Saves the player at myLevel, every level below it won with gold.</summary>
    protected static void SetProgress(int myLevel)
    {
        MyDatabase db = LevelUtil.I.MyDatabase;
        db.MyLevel = myLevel;
        db.LevelResults.Clear();
        for (int i = 1; i < myLevel; i++)
            db.LevelResults.Add((byte)Level.MedalType.Gold);
        db.Save();
    }

    /// <summary>Runs frames until the condition holds (at most maxSeconds of game time).</summary>
    protected void WaitUntil(Func<bool> condition, float maxSeconds)
    {
        float end = Time.time + maxSeconds;
        while (!condition() && Time.time < end)
            Host.Step();
        Screen = ScreenText.Render();
        Assert.True(condition(), "still waiting at t=" + Time.time + "\n" + Screen);
    }

    public virtual void Dispose()
    {
        Host.Reset();
        foreach (string file in new[] { Prefs, Prefs + ".firebase.json" })
        {
            if (File.Exists(file))
                File.Delete(file);
        }
    }
}
