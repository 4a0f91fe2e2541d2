// The start's typed commands: the player's taps and keys, fed to the engine stand-in one line at a time.
using System.Collections.Generic;
using System.Globalization;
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
                if (!Fire(arg, output, (listener, go) => listener.onClick?.Invoke(go)))
                {
                    return output;
                }
                break;
            case "press":
            case "release":
                var pressed = parts[0] == "press";
                if (!Fire(arg, output, (listener, go) => listener.onPress?.Invoke(go, pressed)))
                {
                    return output;
                }
                break;
            case "drag":
                // "drag NAME DX DY": one drag step of DX, DY pixels on NAME.
                var dragArgs = arg.Split(' ');
                float dx = 0, dy = 0;
                if (dragArgs.Length != 3 || !float.TryParse(dragArgs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                    || !float.TryParse(dragArgs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                {
                    goto default;
                }
                if (!Fire(dragArgs[0], output, (listener, go) => listener.onDrag?.Invoke(go, new Vector2(dx, dy))))
                {
                    return output;
                }
                break;
            case "show":
                foreach (var label in Object.FindObjectsOfType<UILabel>())
                {
                    output.Add(PathOf(label.transform) + ": " + label.text);
                }
                foreach (var toggle in Object.FindObjectsOfType<UIToggle>())
                {
                    output.Add("toggle " + PathOf(toggle.transform) + ": " + toggle.value);
                }
                foreach (var bar in Object.FindObjectsOfType<UISlider>())
                {
                    output.Add("slider " + PathOf(bar.transform) + ": " + bar.value.ToString(CultureInfo.InvariantCulture));
                }
                // The HUD's running timers (warnings such as the RPG's and the boss's).
                foreach (var timer in Object.FindObjectsOfType<TriggerTimer>().Where(t => PathOf(t.transform).StartsWith("UI Root")))
                {
                    output.Add("timer " + PathOf(timer.transform));
                }
                foreach (var listener in Object.FindObjectsOfType<UIEventListener>().Where(l => l.onClick != null))
                {
                    output.Add("button " + PathOf(listener.transform));
                }
                return output;
            case "type":
                // "type NAME TEXT": the text typed into the input field NAME, or the value a drag on the slider NAME ends at.
                var field = Find(arg.Split(' ')[0]);
                if (field == null)
                {
                    output.Add("no active object " + arg);
                    return output;
                }
                var text = arg.Contains(" ") ? arg.Substring(arg.IndexOf(' ') + 1) : "";
                var slider = field.GetComponents<UISlider>().FirstOrDefault();
                if (slider == null)
                {
                    field.GetComponent<UIInput>().value = text;
                    break;
                }
                if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var sliderValue))
                {
                    goto default;
                }
                slider.value = sliderValue;
                Handle(output, () => UIEventListener.Get(field).onDragEnd?.Invoke(field));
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
                output.Add("commands: tick N, click NAME, press NAME, release NAME, drag NAME DX DY, type NAME TEXT|VALUE, show, key escape, pause, resume, quit");
                return output;
        }
        Engine.Step();
        return output;
    }

    /// <summary>Fires a touch handler of the active object NAME; false (and a line printed) when it has none to touch.</summary>
    static bool Fire(string name, List<string> output, System.Action<UIEventListener, GameObject> handler)
    {
        var target = Find(name);
        if (target == null)
        {
            output.Add("no active object " + name);
            return false;
        }
        if (target.GetComponents<Collider>().Any(c => !c.enabled))
        {
            // A button whose collider is off (a locked level) gets no touch.
            output.Add("not clickable " + name);
            return false;
        }
        Handle(output, () => handler(UIEventListener.Get(target), target));
        return true;
    }

    /// <summary>Runs an event handler as Unity does: an exception is logged, and the player loop goes on.</summary>
    static void Handle(List<string> output, System.Action handler)
    {
        try
        {
            handler();
        }
        catch (System.Exception e)
        {
            Engine.Exceptions.Add(e);
            output.Add("Exception: " + e);
        }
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
