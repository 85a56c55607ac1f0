/*
 * Drives a game session from text commands. Launch resets the Engine, points WebURL.BaseURL at
 * GAME_SERVER when that variable is set, installs Scenes.Build as the scene builder, loads the
 * login scene and steps one frame. Execute splits each line into a verb, a target path and a rest,
 * then hands it to helpers that resolve the path through Find and act on UI components or call
 * methods by reflection. Most verbs then advance one frame; wait, show, quit and unknown verbs
 * return before that step. Failures are reported through Say instead of thrown, except bad numbers
 * or conversions, which throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: registers the scene builder, loads LoginScene and runs typed commands
/// (click, type, toggle, call, add, wait, tap, pause, resume, show, quit), each followed by one
/// frame of 1/50 s.
/// </summary>
public class Player
{
    /// <summary>
    /// With 1/50 s per frame, "wait 1" runs 50 frames.
    /// </summary>
    public const float FrameTime = 1 / 50f;

    public bool Ended
    {
        // Holds no state of its own and only reflects Engine.QuitRequested.
        get { return Engine.QuitRequested; }
    }

    /// <summary>
    /// Starts the game afresh, as a launch does.
    /// </summary>
    public void Launch()
    {
        // Reset runs first, so the base URL, builder and scene load below land on a fresh engine.
        Engine.Reset();
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (!string.IsNullOrEmpty(server))
        {
            // Trailing slashes are trimmed and exactly one is put back, so "x//" and "x" both
            // become "x/".
            WebURL.BaseURL = server.TrimEnd('/') + "/";
        }
        Engine.SceneBuilder = Scenes.Build;
        // A GameType value's name is its scene's name, so the enum's string is passed.
        Engine.Load(GameType.LoginScene.ToString());
        // This frame lets the login scene's scripts start before the first command runs.
        Engine.Step(FrameTime);
    }

    public void Execute(string line)
    {
        // The limit of 3 keeps the rest of the line whole, so "type A/B hello world" gives "type",
        // "A/B" and "hello world".
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without a frame.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string arg1 = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "click":
                Click(arg1);
                break;
            case "type":
                // With no text after the path, the field is cleared to an empty string.
                With<InputField>(arg1, input => input.text = rest ?? "");
                break;
            case "toggle":
                // Only the exact word "on" checks the toggle; any other word, or none, unchecks
                // it.
                With<Toggle>(arg1, toggle => toggle.isOn = rest == "on");
                break;
            case "call":
                Call(arg1, rest);
                break;
            case "add":
                Add(arg1, rest);
                break;
            case "wait":
                // Seconds become frames under invariant culture, so "." is the decimal point:
                // "0.5" gives 25 frames, and "0.01" gives 0.5, which Math.Round takes to 0. A
                // missing or non-numeric argument throws.
                int frames = (int)Math.Round(double.Parse(arg1, CultureInfo.InvariantCulture) / FrameTime);
                // The loop stops early once a quit is requested.
                for (int i = 0; i < frames && !Ended; i++)
                {
                    Engine.Step(FrameTime);
                }
                // Returns so the waited frames are not followed by one more.
                return;
            case "tap":
                Engine.Tap();
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "show":
                // With no path, every root is printed from a copy of Roots; with a path, only that
                // object, and Find's null for a missing one is skipped below.
                foreach (GameObject go in arg1 == null ? Engine.Roots.ToList() : new List<GameObject> { Find(arg1) })
                {
                    if (go != null)
                    {
                        Show(go, 0);
                    }
                }
                return;
            case "quit":
                Application.Quit();
                return;
            default:
                // Unknown verbs are reported and advance no frame.
                Say("unknown command: " + words[0]);
                return;
        }
        // Every verb that breaks out of the switch advances exactly one frame, so the effects of a
        // click or call are processed before the next line.
        Engine.Step(FrameTime);
    }

    static void Say(string text)
    {
        Debug.Log("[player] " + text);
    }

    static string PathOf(Transform t)
    {
        // Builds the full path by recursing to the root, such as
        // "LoginCanvas/MainPanel/Btn_Account".
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    static IEnumerable<Transform> Tree(Transform t)
    {
        // Walks depth-first, each node before its children, and includes inactive objects.
        yield return t;
        for (int i = 0; i < t.childCount; i++)
        {
            foreach (Transform d in Tree(t.GetChild(i)))
            {
                yield return d;
            }
        }
    }

    /// <summary>
    /// The object at a full path from a root, else the first whose path ends with it, an active
    /// one first.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Flattens every root's tree into one list so both searches below use the same walk.
        List<Transform> all = Engine.Roots.SelectMany(r => Tree(r.transform)).ToList();
        // An exact full path wins. Otherwise the suffix must follow a "/", so "Btn_Close" matches
        // ".../User/Btn_Close" but not "XBtn_Close". OrderBy is stable, so active matches come
        // first and ties keep tree order.
        Transform found = all.FirstOrDefault(t => PathOf(t) == path)
            ?? all.Where(t => PathOf(t).EndsWith("/" + path)).OrderBy(t => t.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (found == null)
        {
            Say("no object " + path);
        }
        return found?.gameObject;
    }

    void With<T>(string path, Action<T> action) where T : Component
    {
        // A null path, meaning the argument was missing, returns silently; Find itself reports
        // paths that match nothing.
        GameObject go = path == null ? null : Find(path);
        if (go == null)
        {
            return;
        }
        // Hidden objects are refused, so commands only reach what is on screen.
        if (!go.activeInHierarchy)
        {
            Say(path + " is not shown");
        }
        else if (!go.TryGetComponent(out T component))
        {
            Say(path + " has no " + typeof(T).Name);
        }
        else
        {
            action(component);
        }
    }

    void Click(string path)
    {
        With<Button>(path, button =>
        {
            // Checks the component's enabled flag, not interactable, before invoking the click
            // listeners.
            if (button.enabled)
            {
                button.onClick.Invoke();
            }
            else
            {
                Say(path + " can't be clicked");
            }
        });
    }

    /// <summary>
    /// Calls a public method of a component on the object, as a button's inspector event or the
    /// Android side's UnitySendMessage would, the argument converted to the parameter's type.
    /// </summary>
    void Call(string path, string arg)
    {
        // Splits the argument at the first space into a method name and one argument string, so
        // "SetValue 3" gives "SetValue" and "3". With no argument, the name is empty and matches
        // nothing.
        string[] parts = (arg ?? "").Split(new[] { ' ' }, 2);
        GameObject go = path == null ? null : Find(path);
        if (go == null)
        {
            return;
        }
        // Components are tried in order, and the first one with a matching method is used.
        foreach (Component c in go.GetComponents<Component>())
        {
            // Takes public instance methods with zero or one parameter, preferring the one whose
            // parameter count matches whether an argument was given: "Foo" prefers Foo(), and "Foo
            // 3" prefers Foo(x).
            MethodInfo method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == parts[0] && m.GetParameters().Length <= 1)
                .OrderBy(m => m.GetParameters().Length == (parts.Length > 1 ? 1 : 0) ? 0 : 1).FirstOrDefault();
            if (method != null)
            {
                // The argument string is converted with Convert.ChangeType. If no argument was
                // given but the method needs one, "" is converted, which works for string but
                // throws for a number type.
                object[] args = method.GetParameters().Select(p => Convert.ChangeType(parts.Length > 1 ? parts[1] : "", p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Run(() => method.Invoke(c, args));
                return;
            }
        }
        // Reached only when no component had a method of that name.
        Say(path + " has no method " + parts[0]);
    }

    /// <summary>
    /// Adds one of the game's components to the object, as a developer drops a script on it.
    /// </summary>
    void Add(string path, string typeName)
    {
        GameObject go = path == null ? null : Find(path);
        // Looks up the type by simple name in the assembly containing PointCreator; it must derive
        // from Component, and the first match wins.
        Type type = typeof(PointCreator).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        // When the object is missing, Find has already reported it and nothing is added.
        if (go != null && type == null)
        {
            Say("no component " + typeName);
        }
        else if (go != null)
        {
            go.AddComponent(type);
        }
    }

    /// <summary>
    /// Prints the active objects under go with their texts, inputs, toggles, fills, sprites and
    /// textures.
    /// </summary>
    static void Show(GameObject go, int depth)
    {
        // A hidden object's whole subtree is skipped.
        if (!go.activeInHierarchy)
        {
            return;
        }
        // Each depth level indents by two spaces.
        string line = new string(' ', depth * 2) + go.name;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Empty texts add nothing, and newlines are escaped so each object stays on one line.
            if (c is Text text && text.text != "")
            {
                line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            }
            else if (c is InputField input)
            {
                line += " [input \"" + input.text + "\"]";
            }
            else if (c is Toggle toggle)
            {
                line += toggle.isOn ? " [on]" : " [off]";
            }
            else if (c is Button button && !button.enabled)
            {
                line += " (disabled)";
            }
            // Image is checked apart from the chain above, so it adds to whatever that matched.
            // Fill shows only below 1, with up to two decimals: 0.333 prints as "fill=0.33".
            if (c is Image image)
            {
                line += (image.fillAmount < 1 ? " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "")
                    + (image.sprite != null ? " sprite=" + image.sprite.name : "");
            }
            if (c is RawImage raw && raw.texture != null)
            {
                // Keeps only the part after the last "/"; a name with no "/" gives LastIndexOf -1
                // and stays whole.
                line += " texture=" + raw.texture.name.Substring(raw.texture.name.LastIndexOf('/') + 1);
            }
            // Any Graphic whose RGB is not pure white and whose alpha is above 0 is marked, such
            // as color (1, 0.8, 0.8, 1).
            if (c is Graphic g && (g.color.r < 1 || g.color.g < 1 || g.color.b < 1) && g.color.a > 0)
            {
                line += " (selected)";
            }
        }
        // Printed to standard output, not through Say, so the tree has no prefix.
        Console.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }
}
