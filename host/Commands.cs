// The start's typed commands: the player's taps and keys, fed to the engine stand-in one line at a time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Commands
{
    /// <summary>Registers the scenes and loads the entry scene, then lets it boot.</summary>
    public static void Start()
    {
        Servers.StandInServers.Start();
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Entry);
        Engine.Step(5);
    }

    /// <summary>Runs one command; returns what it prints, or null for "quit".</summary>
    public static List<string> Run(string line)
    {
        var output = new List<string>();
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "":
                return output;
            case "tick":
                Engine.Step(arg == "" ? 1 : int.Parse(arg));
                return output;
            case "click":
                var target = Find(arg);
                if (target == null)
                {
                    output.Add("no active object " + arg);
                    return output;
                }
                if (target.GetComponents<Collider>().Any(c => !c.enabled))
                {
                    // A button whose collider is off (a locked level) gets no touch.
                    output.Add("not clickable " + arg);
                    return output;
                }
                try
                {
                    UIEventListener.Get(target).onClick?.Invoke(target);
                }
                catch (System.Exception e)
                {
                    // As Unity does for an event handler: logged, and the player loop goes on.
                    Engine.Exceptions.Add(e);
                    output.Add("Exception: " + e);
                }
                break;
            case "show":
                foreach (var label in Object.FindObjectsOfType<UILabel>())
                {
                    output.Add(PathOf(label.transform) + ": " + label.text);
                }
                foreach (var listener in Object.FindObjectsOfType<UIEventListener>().Where(l => l.onClick != null))
                {
                    output.Add("button " + PathOf(listener.transform));
                }
                return output;
            case "type":
                // "type NAME TEXT": the text typed into the input field NAME.
                var field = Find(arg.Split(' ')[0]);
                if (field == null)
                {
                    output.Add("no active object " + arg);
                    return output;
                }
                field.GetComponent<UIInput>().value = arg.Contains(" ") ? arg.Substring(arg.IndexOf(' ') + 1) : "";
                break;
            case "key":
                if (arg == "escape")
                {
                    Input.PressKey(KeyCode.Escape);
                }
                break;
            case "pause":
                Engine.SendApplicationPause(true);
                break;
            case "resume":
                Engine.SendApplicationPause(false);
                break;
            case "quit":
                return null;
            default:
                output.Add("commands: tick N, click NAME, type NAME TEXT, show, key escape, pause, resume, quit");
                return output;
        }
        Engine.Step();
        return output;
    }

    /// <summary>The active object at this path, or named so; one with a click handler first.</summary>
    public static GameObject Find(string name)
    {
        var found = Object.FindObjectsOfType<Transform>()
            .Where(t => t.name == name || PathOf(t) == name || PathOf(t).EndsWith("/" + name))
            .Select(t => t.gameObject).ToList();
        return found.FirstOrDefault(go => go.GetComponent<UIEventListener>() != null) ?? found.FirstOrDefault();
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
