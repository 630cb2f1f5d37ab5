// The host's stand-in for the Unity player: it plays the player's actions, one a line (a button's,
// slider's or toggle's handler, a key, a touch, the tilt, or a number of frames), and tells what
// the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Frames that run after each action, so that its effect (and a scene it loads) shows.</summary>
    public const int FramesPerAction = 5;

    public static void Start(string saveFolder)
    {
        Engine.Reset();
        Scenes.Register(saveFolder);
        Engine.LoadScene(Scenes.Boot);
        Engine.Frames(FramesPerAction);
    }

    /// <summary>
    /// Plays one line:
    ///   Component.Method [arg]   a handler, as a button calls it (the argument is a number, a word, or the name of an object)
    ///   set ObjectName value     a slider's value, before its handler is called
    ///   key Escape down|up       a key
    ///   touch ObjectName|none    a finger held on a touch pedal, or lifted
    ///   tilt x                   the device's sideways tilt
    ///   N                        run N frames
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        int frames;
        if (int.TryParse(words[0], out frames))
        {
            Engine.Frames(frames);
            return;
        }
        switch (words[0])
        {
            case "set":
                Find(words[1]).GetComponent<Slider>().value = Number(words[2]);
                break;
            case "key":
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words[2] == "down");
                break;
            case "touch":
                Input.touches = words[1] == "none" ? new Touch[0] : new[] { TouchOn(words[1]) };
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(words[1]), 0, 0);
                break;
            default:
                Call(words[0], words.Length > 1 ? words[1] : null);
                break;
        }
        Engine.Frames(FramesPerAction);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Touch TouchOn(string name)
    {
        Rect r = Find(name).GetComponent<GUITexture>().pixelInset;
        return new Touch { position = new Vector2(r.x + r.width / 2, r.y + r.height / 2), phase = TouchPhase.Stationary };
    }

    /// <summary>An active object of the loaded scene by name.</summary>
    public static GameObject Find(string name)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.name == name)
                return go;
        throw new ArgumentException("No active object named " + name);
    }

    /// <summary>The first active component of a type, by the type's name.</summary>
    public static MonoBehaviour Component(string typeName)
    {
        foreach (MonoBehaviour c in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (c.GetType().Name == typeName)
                return c;
        throw new ArgumentException("No active " + typeName + " in " + Application.loadedLevelName);
    }

    static void Call(string handler, string argument)
    {
        string[] parts = handler.Split('.');
        MonoBehaviour target = Component(parts[0]);
        foreach (MethodInfo m in target.GetType().GetMethods())
        {
            ParameterInfo[] parameters = m.GetParameters();
            if (m.Name != parts[1] || parameters.Length != (argument == null ? 0 : 1))
                continue;
            object[] args = null;
            if (argument != null)
            {
                Type type = parameters[0].ParameterType;
                args = new[] { typeof(Component).IsAssignableFrom(type)
                    ? Find(argument).GetComponent(type)
                    : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) };
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a handler's exception is logged and the game goes on.
                Engine.Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException);
            }
            return;
        }
        throw new ArgumentException("No handler " + handler + (argument == null ? "()" : "(" + argument + ")"));
    }

    /// <summary>On screen: active, and in no menu that is closed.</summary>
    static bool Shown(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Menu menu = t.GetComponent<Menu>();
            if (menu != null && !menu.IsOpen)
                return false;
        }
        return true;
    }

    /// <summary>What the screen shows: the scene, the open panels and the texts shown.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        List<string> panels = new List<string>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if ((go.name.EndsWith("Panel") || go.name.EndsWith("Menu")) && Shown(go))
                panels.Add(go.name);
        screen.Append("[" + Application.loadedLevelName + "]" + (Time.timeScale == 0 ? " (paused)" : "") + " panels: " + string.Join(", ", panels));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled && text.text.Length > 0 && Shown(text.gameObject))
                screen.Append("\n  " + text.name + ": " + text.text);
        return screen.ToString();
    }
}
