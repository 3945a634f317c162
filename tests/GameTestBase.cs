using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from Launch on the engine stand-in, in a fresh data folder per test, and drives it
/// the way the host does: simulated time and button presses.
/// </summary>
public abstract class GameTestBase : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));

    protected GameTestBase()
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        Launch();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    /// <summary>
    /// A new run on the same data folder: the scene is torn down and Launch starts it again.
    /// </summary>
    protected void Launch()
    {
        Application.persistentDataPath = dataPath;
        EngineLoop.Reset();
        // A new process starts with these statics cleared.
        GamePanel.levelID = 0;
        GamePanel.getStarCount = 0;
        UnityEngine.Random.InitState(1);
        new GameObject("Launch").AddComponent<Launch>();
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// Quits (PlayerPrefs saved, as the engine does on quit) and starts again with the same data.
    /// </summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        Launch();
    }

    protected static void Wait(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    protected static T Open<T>() where T : PanelLogic
    {
        T panel = UIManager.GetPanelScript<T>();
        return panel != null && panel.isShowing ? panel : null;
    }

    static IEnumerable<Button> Buttons()
    {
        return UIManager.panels.Where(p => p != null && p.isShowing).Reverse().OrderByDescending(p => p.UIFlag)
            .SelectMany(p => p.GetComponentsInChildren<Button>())
            .Where(b => b.interactable);
    }

    protected static Button FindButton(string name)
    {
        return Buttons().FirstOrDefault(b => b.gameObject.name == name
            || b.GetComponentsInChildren<Text>().Any(t => t.text == name));
    }

    /// <summary>
    /// Presses the first active, interactable button named so or reading so, topmost panel first,
    /// then runs a frame. Fails when there is none.
    /// </summary>
    protected static void Tap(string name, float wait = 0)
    {
        Button button = FindButton(name);
        Xunit.Assert.True(button != null, "no button " + name + " to press");
        button.onClick.Invoke();
        EngineLoop.Step();
        Wait(wait);
    }

    /// <summary>
    /// A press on a script's own button (grid cell, pool letter), as a tap on it.
    /// </summary>
    protected static void Press(Component target)
    {
        target.gameObject.GetComponents<Button>()[0].onClick.Invoke();
        EngineLoop.Step();
    }

    protected static string TextOf(PanelLogic panel, string name)
    {
        return panel.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == name).text;
    }

    protected static bool Active(PanelLogic panel, string name)
    {
        return panel.transform.GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == name).gameObject.activeInHierarchy;
    }

    /// <summary>
    /// What the game logs (to standard error, through Debug) while the action runs.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter old = Console.Error;
        var writer = new StringWriter();
        Console.SetError(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return writer.ToString();
    }

    protected static bool MusicPlaying()
    {
        return SoundControl.Instance.gameObject.GetComponents<AudioSource>().Any(s => s.loop && s.isPlaying);
    }

    protected static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected static object Call(object target, string name, params object[] args)
    {
        return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    /// <summary>
    /// Title, cloud transition, level map; the day's sign-in pop-up is closed by signing.
    /// </summary>
    protected void ToMap(bool sign = true)
    {
        Tap("OKBtn", 1.5f);
        if (sign && Open<SignInPanel>() != null)
        {
            Tap("Open", 0.5f);
            Tap("CancelReSpin", 0.5f);
        }
    }

    /// <summary>
    /// Level map to the game screen of a level, with its crossword built.
    /// </summary>
    protected GamePanel Play(int level)
    {
        Tap("L" + level, 2f);
        GamePanel game = Open<GamePanel>();
        Xunit.Assert.NotNull(game);
        return game;
    }

    /// <summary>
    /// The grid cells of a word on screen, in the word's order.
    /// </summary>
    protected static List<Letter> Cells(GamePanel game, string word)
    {
        return Field<DictionaryEx<string, List<Letter>>>(game, "answers")[word];
    }

    /// <summary>
    /// The words of a level's kept layout, spaces taken out as on the grid.
    /// </summary>
    protected static List<string> SavedWords(int level)
    {
        return PlayerPrefs.GetString("LevelConfig" + level).Split(';').Skip(4).Select(w => w.Split(':')[0].Replace(" ", "")).ToList();
    }

    protected static List<string> MainAnswers(GamePanel game)
    {
        return Field<List<string>>(game, "mainAnswers");
    }

    /// <summary>
    /// The pool letters still to tap, in the pool's order.
    /// </summary>
    protected static List<InputLetter> Pool(GamePanel game)
    {
        return Field<List<InputLetter>>(game, "input").Where(il => il != null && !il.isHasInput()).ToList();
    }

    protected static void TapLetter(GamePanel game, string letter)
    {
        Press(Pool(game).First(l => l.answer == letter && !game.onAnswerLetter.Contains(l)));
    }

    /// <summary>
    /// Fills the selected word's empty cells with the right pool letters.
    /// </summary>
    protected static void SolveSelected(GamePanel game)
    {
        foreach (string letter in Field<List<Letter>>(game, "lastSelected").Where(l => string.IsNullOrEmpty(l.inputAnswer)).Select(l => l.currectletter).ToList())
        {
            TapLetter(game, letter);
        }
        Wait(0.5f);
    }

    protected static void SolveAll(GamePanel game)
    {
        for (int i = 0; i < 20 && MainAnswers(game).Count > 0; i++)
        {
            SolveSelected(game);
        }
        Wait(2f);
    }
}
