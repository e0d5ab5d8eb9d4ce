/*
 * Runs the game in place of Unity's player loop: Load builds one of the two scenes through Scenes,
 * and Run turns each text command into engine frames, touch state, an edited InputField, a
 * tracking callback or a printout. Time moves only in whole frames of 1/30 s, through
 * Engine.Frame. Each touch change advances one frame, so the event system sees a press and its
 * release in separate frames. The tracking commands hand DrariZoApp the experience and objects
 * that Scenes kept from its last wheelchair build.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Unity's part: the scene's load and quit, frames at 30 a second, touches and the AR tracker.</summary>
public static class Host
{
    const float Frame = 1f / 30;

    public static void Load(string scene)
    {
        // Any name other than tennis, a misspelling included, loads the wheelchair scene.
        if (scene == "tennis") Scenes.Tennis();
        else Scenes.Wheelchair();
    }

    public static void Quit() => Engine.Quit();

    /// <summary>The active object of that name; NAME#N is the Nth of them.</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('#');
        // Only active objects count, in Engine.Objects order; NAME#2 takes the second, and a
        // missing name or a too-high N throws.
        return Engine.Objects.Where(o => o.activeInHierarchy && o.name == parts[0]).ElementAt(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0);
    }

    public static void Run(string command)
    {
        Console.WriteLine("> " + command);
        // At most three parts, so the text of a type command keeps its spaces.
        var words = command.Split(' ', 3);
        switch (words[0])
        {
            case "wait":
                // Seconds are rounded to whole frames: wait 1 runs 30 frames, and wait 0.5 runs
                // 15.
                for (int i = 0; i < MathF.Round(float.Parse(words[1]) / Frame); i++) Engine.Frame(Frame);
                break;
            case "down":
            case "move":
                Touch(true, new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "up":
                // Releases at the last touch position, not at a given one.
                Touch(false, Input.mousePosition);
                break;
            case "tap":
                // The object's transform position is used as the touch point, pressed and released
                // over two frames.
                var at = Find(words[1]).transform.position;
                Touch(true, at);
                Touch(false, at);
                break;
            case "type":
                var field = Find(words[1]).GetComponent<InputField>();
                field.text = words.Length > 2 ? words[2] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            case "found":
                DrariZoApp.Instance.OnTrackingFound(Scenes.Experience, Scenes.UIPanel, Scenes.TrackedRoot);
                break;
            case "lost":
                DrariZoApp.Instance.OnTrackingLost(Scenes.Experience);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: wait S, down X Y, move X Y, up, tap NAME, type NAME TEXT, found, lost, show");
                break;
        }
    }

    static void Touch(bool held, Vector2 position)
    {
        Engine.Touch(held, position);
        Engine.Frame(Frame);
    }

    /// <summary>A line per active object: name, world position, screen point of its collider, UI parts.</summary>
    static void Show()
    {
        var camera = DrariZoApp.Instance.ARCamera.GetComponent<Camera>();
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var line = $"{o.name} {o.transform.position}";
            if (o.GetComponent<Collider>() is Collider c && camera.WorldToScreenPoint(c.bounds.center) is var s) line += $" screen {s.x:0} {s.y:0}";
            if (o.GetComponent<Text>() is Text t) line += $" text \"{t.text}\"";
            if (o.GetComponent<Image>() is Image i && i.sprite != null) line += $" sprite {i.sprite.name}";
            if (o.GetComponent<Button>() is Button b) line += $" interactable {b.interactable}";
            Console.WriteLine(line);
        }
    }
}
