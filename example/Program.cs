/*
 * Runs the game as a text loop. Main builds the scene, then Run takes each input line. Act applies
 * the command to the engine's input state or the scene and says how many frames to run. The frames
 * are stepped at 1/60 s, and show prints the active object tree after them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEditor;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;

/// <summary>
/// The start: builds the scene, then runs frames at a fixed step and reads one command a line from
/// standard input until it ends. Each command runs at least one frame.
/// </summary>
public static class Program
{
    public const float FrameStep = 1 / 60f;

    private const string Usage = "commands: move X Y | down | up | scroll D | wait SECONDS | send OBJECT MESSAGE | inspect OBJECT LABEL | menu PATH | show [NAME]";

    public static void Main()
    {
        DemoScene.Build();
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line, Console.Out);
        }
    }

    public static void Run(string line, TextWriter output)
    {
        // The split gives at most three parts, so the third keeps its spaces: "send Card Do Thing"
        // gives Card and "Do Thing".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string argument = words.Length > 1 ? words[1] : null;
        string rest = words.Length > 2 ? words[2] : null;
        int frames = 1;
        try
        {
            // If Act throws, frames keeps its 1, so a failed command still steps one frame.
            frames = Act(words[0], argument, rest, line, output);
        }
        catch (Exception exception)
        {
            // As in the editor's console: the error is shown and the game goes on.
            output.WriteLine("Error: " + exception.Message);
        }
        // Act returns 0 for an unknown command or one missing its arguments; usage is printed and
        // no frame runs.
        if (frames == 0)
        {
            output.WriteLine(Usage);
            return;
        }
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame(FrameStep);
        }
        // This is printed after the frames, so the output shows the scene as the last frame left
        // it.
        if (words[0] == "show")
        {
            Show(argument, output);
        }
    }

    /// <summary>
    /// Does what the command sets up and returns how many frames it runs, 0 for an unknown command.
    /// </summary>
    private static int Act(string command, string argument, string rest, string line, TextWriter output)
    {
        int frames = 1;
        switch (command)
        {
            // A case whose when guard fails falls to default, so a command without its arguments
            // counts as unknown.
            case "move" when rest != null:
                EngineHost.mousePosition = new Vector3(Number(argument), Number(rest), 0);
                break;
            case "down":
            case "up":
                // The button stays down across frames until an up command.
                EngineHost.mouseButton = command == "down";
                break;
            case "scroll" when argument != null:
                EngineHost.mouseScrollDelta = new Vector2(0, Number(argument));
                break;
            case "wait" when argument != null:
                // Seconds become frames at 60 a second: wait 0.5 runs 30 frames, and 0 or a
                // negative time still runs 1.
                frames = Math.Max(1, (int)Math.Round(Number(argument) / FrameStep));
                break;
            case "send" when rest != null:
                Find(argument, output)?.SendMessage(rest);
                break;
            case "inspect" when rest != null:
                GameObject inspected = Find(argument, output);
                if (inspected != null && !EditorHost.PressInspectorButton(inspected, rest))
                {
                    output.WriteLine($"no inspector button '{rest}' on {argument}");
                }
                break;
            case "menu" when argument != null:
                // Removing "menu" and the space after it keeps the whole path, spaces included,
                // which argument alone would cut at the first space.
                string path = line.Trim().Substring(5).Trim();
                if (!EditorHost.RunMenuItem(path))
                {
                    output.WriteLine($"no menu item '{path}'");
                }
                break;
            case "show":
                break;
            default:
                return 0;
        }
        return frames;
    }

    /// <summary>
    /// Invariant culture makes a dot the decimal point in any locale; text that is not a number
    /// throws, which Run reports.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static GameObject Find(string name, TextWriter output)
    {
        GameObject found = GameObject.Find(name);
        if (found == null)
        {
            output.WriteLine($"no object {name}");
        }
        return found;
    }

    /// <summary>
    /// The renderer's stand-in: each active object (or those with that name, with their children),
    /// with what shows of it.
    /// </summary>
    private static void Show(string name, TextWriter output)
    {
        foreach (GameObject gameObject in EngineHost.SceneObjects.ToArray())
        {
            // Without a name, only root objects are started from, since each prints its children;
            // with a name, every active object so named is printed, nested or not.
            if (gameObject.activeInHierarchy && (name == null ? gameObject.transform.parent == null : gameObject.name == name))
            {
                Show(gameObject.transform, 0, output);
            }
        }
    }

    private static void Show(Transform transform, int depth, TextWriter output)
    {
        // An inactive object is left out with its whole subtree, such as the card icons that Icon
        // turns off.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        // Screen coordinates come from the main camera, so they follow its zoom and position.
        Vector3 screen = Camera.main.WorldToScreenPoint(transform.position);
        string line = $"{new string(' ', depth * 2)}{transform.name} at {transform.position} screen ({screen.x:0}, {screen.y:0}) scale {transform.localScale}";
        if (transform is RectTransform rectTransform)
        {
            line += $" anchored {rectTransform.anchoredPosition}";
        }
        if (transform.GetComponent<Camera>() is Camera camera)
        {
            line += $" size {camera.orthographicSize:0.00}";
        }
        if (transform.GetComponent<TextMeshPro>() is TextMeshPro text)
        {
            line += $" text \"{text.text}\" {text.color}";
        }
        if (transform.GetComponent<Light2D>() is Light2D light)
        {
            line += $" light {light.intensity:0.00} {light.color}";
        }
        if (transform.GetComponent<Animator>() is Animator animator)
        {
            line += " animator [" + string.Join(", ", animator.boolParameters.Select(p => $"{p.Key}={p.Value}").Concat(animator.triggersSet)) + "]";
        }
        if (transform.GetComponent<BoxCollider2D>() is BoxCollider2D collider)
        {
            line += collider.enabled ? " collider on" : " collider off";
        }
        if (transform.GetComponent<SortingGroup>() is SortingGroup sortingGroup)
        {
            line += $" layer {sortingGroup.sortingLayerName}";
        }
        if (transform.GetComponent<SpriteRenderer>() != null)
        {
            line += " sprite";
        }
        if (Undo.createdObjects.TryGetValue(transform.gameObject, out string undoName))
        {
            line += $" undo \"{undoName}\"";
        }
        if (Selection.activeObject == transform.gameObject)
        {
            line += " selected";
        }
        output.WriteLine(line);
        for (int i = 0; i < transform.childCount; i++)
        {
            Show(transform.GetChild(i), depth + 1, output);
        }
    }
}
