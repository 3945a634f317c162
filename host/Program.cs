/*
 * Runs a console session over the game: it reads the option pairs, adds Launch to a new object,
 * steps a few frames, then runs one command per input line until quit or end of input, and saves
 * PlayerPrefs on the way out. Screen gathers what is visible from the showing UIManager panels and
 * from EngineLoop.AllObjects. Show prints that list, while tap and slide search it for a control,
 * act on the first match and step one frame so its effects land. A failing command is logged and
 * the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: starts the scene with Launch and turns standard input into frames, taps and drags.
/// </summary>
public static class Program
{
    const string Usage = "commands: wait S | tap NAME [N] | show | slide NAME V | quit";

    public static int Main(string[] args)
    {
        // Options come in pairs. A trailing option with no value is switched on null, so it falls
        // to the default case just like an unknown option, and the program exits with code 1.
        for (int i = 0; i < args.Length; i += 2)
        {
            switch (i + 1 < args.Length ? args[i] : null)
            {
                case "--data":
                    Application.persistentDataPath = args[i + 1];
                    break;
                case "--seed":
                    UnityEngine.Random.InitState(int.Parse(args[i + 1]));
                    break;
                case "--platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
                    break;
                default:
                    Console.Error.WriteLine("options: --data DIR --seed N --platform NAME");
                    return 1;
            }
        }
        new GameObject("Launch").AddComponent<Launch>();
        // Five steps let Launch's Start, and whatever it leaves for later frames, run before the
        // first command is read.
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Step();
        }
        string line;
        // Both the end of input and a quit command leave this loop and still reach
        // PlayerPrefs.Save.
        while ((line = Console.ReadLine()) != null && Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Returns false only for quit. A blank line does nothing, and a command whose when-guard
    /// fails, such as "wait" with no number, prints the usage line.
    /// </summary>
    static bool Command(string[] words)
    {
        if (words.Length == 0)
        {
            return true;
        }
        float number;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Show();
                    break;
                // For example, "wait 1.5" runs the loop for 1.5, while "wait x" or "wait 1 2"
                // prints the usage line.
                case "wait" when words.Length == 2 && Number(words[1], out number):
                    EngineLoop.Run(number);
                    break;
                case "tap" when words.Length > 1:
                    Tap(words);
                    break;
                // The last word is the value and everything between is the name, so "slide Music
                // Volume 0.5" sets "Music Volume" to 0.5.
                case "slide" when words.Length > 2 && Number(words[^1], out number):
                    Slide(string.Join(" ", words[1..^1]), number);
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e)
        {
            // Any exception from a command is only logged, and the method still returns true, so
            // one bad command does not end the session.
            Debug.LogException(e);
        }
        return true;
    }

    static bool Number(string s, out float value)
    {
        // Invariant culture makes "0.5" parse the same in every locale, and NumberStyles.Float
        // also accepts a sign and an exponent.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// What is on the screen, topmost first: each open panel with its active objects in hierarchy order, then
    /// active objects outside any panel.
    /// </summary>
    static List<KeyValuePair<string, List<GameObject>>> Screen()
    {
        var screen = new List<KeyValuePair<string, List<GameObject>>>();
        // Reverse puts later panels first, and OrderByDescending is stable, so for panels [A flag
        // 0, B flag 0, C flag 1] the order becomes C, B, A.
        var panels = UIManager.panels.Where(p => p != null && p.isShowing).Reverse().OrderByDescending(p => p.UIFlag);
        foreach (var panel in panels)
        {
            var objects = new List<GameObject>();
            Walk(panel.transform, objects);
            screen.Add(new KeyValuePair<string, List<GameObject>>(panel.panelName, objects));
        }
        // This keeps active objects with a Text or Selectable that have no PanelLogic on
        // themselves or any ancestor, in EngineLoop.AllObjects order.
        var other = EngineLoop.AllObjects.Where(go => go.activeInHierarchy && Shown(go) && !InPanel(go.transform)).ToList();
        if (other.Count > 0)
        {
            screen.Add(new KeyValuePair<string, List<GameObject>>("(outside panels)", other));
        }
        return screen;
    }

    /// <summary>
    /// The recursion only reaches a child if its parent is active, so checking activeSelf is
    /// enough, and an inactive object hides its whole subtree. A parent is always added before its
    /// children.
    /// </summary>
    static void Walk(Transform t, List<GameObject> objects)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        if (Shown(t.gameObject))
        {
            objects.Add(t.gameObject);
        }
        foreach (Transform child in t)
        {
            Walk(child, objects);
        }
    }

    // GetComponents, not GetComponent: on placeholder objects GetComponent<T> adds a missing component.
    static T Get<T>(GameObject go) where T : Component
    {
        return go.GetComponents<T>().FirstOrDefault();
    }

    /// <summary>
    /// Only objects carrying a Text or a Selectable count as on screen.
    /// </summary>
    static bool Shown(GameObject go)
    {
        return Get<Text>(go) != null || Get<Selectable>(go) != null;
    }

    /// <summary>
    /// The check starts with t itself and then climbs through every parent.
    /// </summary>
    static bool InPanel(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (Get<PanelLogic>(t.gameObject) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// One line per object: a control's name, the non-empty texts on it (a button's also those of its
    /// children), then its markers.
    /// </summary>
    static void Show()
    {
        // Walk lists a button before its child texts. A text already printed as part of a button's
        // label is added to told, and Where(told.Add) then skips it, since Add returns false for
        // an object already present.
        foreach (var panel in Screen())
        {
            Console.WriteLine("== " + panel.Key);
            var told = new HashSet<GameObject>();
            foreach (var go in panel.Value.Where(told.Add))
            {
                var selectable = Get<Selectable>(go);
                // A button reads the texts on itself and its active children, while any other
                // object reads only its own texts.
                var texts = selectable is Button ? go.GetComponentsInChildren<Text>() : go.GetComponents<Text>();
                told.UnionWith(texts.Select(t => t.gameObject));
                var words = texts.Where(t => !string.IsNullOrEmpty(t.text)).Select(t => "\"" + t.text + "\"").ToList();
                if (selectable != null)
                {
                    words.Insert(0, go.name);
                    // A non-button control shows its lowercased type name and its value, so a
                    // slider named Volume at 0.5 prints "Volume [slider 0.5]".
                    words.Add(selectable is Button ? "[button]" : "[" + selectable.GetType().Name.ToLower() + " " + ((ValueSelectable)selectable).value.ToString(CultureInfo.InvariantCulture) + "]");
                    if (!selectable.interactable)
                    {
                        words.Add("[disabled]");
                    }
                }
                // An object whose texts are all empty and which has no Selectable prints no line.
                if (words.Count > 0)
                {
                    Console.WriteLine("  " + string.Join(" ", words));
                }
            }
        }
    }

    /// <summary>
    /// A trailing integer picks the nth match, counted from 1 in screen order, so "tap OK 2"
    /// presses the second pressable "OK". It is only read when more than two words are given, so
    /// "tap 3" looks for a button called "3".
    /// </summary>
    static void Tap(string[] words)
    {
        int n = 1;
        if (words.Length > 2 && int.TryParse(words[^1], out int last))
        {
            n = last;
            words = words[..^1];
        }
        string name = string.Join(" ", words[1..]);
        // A button matches by its object name or by any text under it. Buttons that are not
        // interactable are left out, so they are not counted when picking the nth match.
        var buttons = Screen().SelectMany(p => p.Value).Select(Get<Button>)
            .Where(b => b != null && b.interactable && (b.gameObject.name == name || Reads(b.gameObject, name)))
            .ToList();
        // An n of 0 or below, or one larger than the number of matches, prints a message and
        // presses nothing.
        if (n < 1 || n > buttons.Count)
        {
            Console.WriteLine("tap: no button " + name + (n != 1 ? " #" + n : "") + " to press");
            return;
        }
        buttons[n - 1].onClick.Invoke();
        EngineLoop.Step();
    }

    /// <summary>
    /// The match is exact and case-sensitive against the Text on go itself and on each active
    /// child.
    /// </summary>
    static bool Reads(GameObject go, string name)
    {
        return go.GetComponentsInChildren<Text>().Any(t => t.text == name);
    }

    static void Slide(string name, float value)
    {
        // Takes the first object in screen order with exactly that name whose first Selectable is
        // a ValueSelectable.
        var target = Screen().SelectMany(p => p.Value).Where(go => go.name == name).Select(Get<Selectable>)
            .OfType<ValueSelectable>().FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("slide: no slider or scrollbar " + name);
            return;
        }
        target.value = value;
        EngineLoop.Step();
    }
}
