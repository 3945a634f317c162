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

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.WindowsPlayer;
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    /// <summary>
    /// A new run on the same data folder: the scene is torn down and Launch starts it again.
    /// </summary>
    protected void Launch(int seed = 1)
    {
        Application.persistentDataPath = dataPath;
        EngineLoop.Reset();
        UnityEngine.Random.InitState(seed);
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

    protected static string TextOf(PanelLogic panel, string name)
    {
        return panel.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == name).text;
    }

    protected static bool Active(PanelLogic panel, string name)
    {
        return panel.transform.GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == name).gameObject.activeInHierarchy;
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
        InputLetter il = Pool(game).First(l => l.answer == letter && !game.onAnswerLetter.Contains(l));
        il.gameObject.GetComponents<Button>()[0].onClick.Invoke();
        EngineLoop.Step();
    }

    /// <summary>
    /// Fills the selected word's empty cells with the right pool letters.
    /// </summary>
    protected static void SolveSelected(GamePanel game)
    {
        var cells = Field<List<Letter>>(game, "lastSelected");
        foreach (string letter in cells.Where(l => string.IsNullOrEmpty(l.inputAnswer)).Select(l => l.currectletter).ToList())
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
