/*
 * Runs the game from text commands. Main boots it by calling the game assembly's
 * RuntimeInitializeOnLoadMethod methods, builds the scene through the reload command, then reads
 * lines until end of input or quit. Each line goes to Run, which changes input or settings and
 * then advances one or more frames of Step seconds, and Show prints the resulting state. Any
 * SystemException from a bad line prints the help text instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;

/// <summary>
/// The start: does the engine host's part on the stand-in. It boots the game, loads its scene and
/// plays it from typed commands, a frame of Step seconds after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// 50 frames per simulated second, so wait 1 runs 50 frames.
    /// </summary>
    public const float Step = 0.02f;
    private const string Help = "commands: hold|release W|S|A|D|left|right, move X Y, wait SECONDS, volume|sensitivity 0..1, language en|ru|es, vhs, reload, quit";

    /// <summary>
    /// Maps typed names to the button names passed to Input.SetButton.
    /// </summary>
    private static readonly Dictionary<string, string> Buttons = new Dictionary<string, string> {
        ["W"] = "See up", ["S"] = "See down", ["A"] = "L", ["D"] = "R", ["left"] = "mouse 0", ["right"] = "mouse 1"
    };

    public static void Main()
    {
        Engine.Boot(typeof(Piano).Assembly);
        // reload is the only command that never reads scene, so null is fine here.
        PianoScene scene = Run(null, "reload");
        Console.WriteLine(Show(scene));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            try {
                scene = Run(scene, line);
                Console.WriteLine(Show(scene));
            }
            catch (SystemException) {
                Console.WriteLine(Help);
            }
        }
    }

    public static PianoScene Run(PianoScene scene, string line)
    {
        // Empty words are dropped, so extra spaces are harmless; a blank line has no words[0] and
        // ends in the help text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        int frames = 1;
        switch (words[0]) {
            case "hold": Input.SetButton(Buttons[words[1]], true); break;
            case "release": Input.SetButton(Buttons[words[1]], false); break;
            case "move":
                Input.SetAxis("Mouse X", Number(1));
                Input.SetAxis("Mouse Y", Number(2));
                break;
            // wait 0.5 gives 0.5 / 0.02 = 25 frames; wait 0 or a negative time runs none.
            case "wait": frames = (int)MathF.Round(Number(1) / Step); break;
            case "volume": scene.volume.value = Number(1); break;
            case "sensitivity": scene.sensitivity.value = Number(1); break;
            case "language": scene.language.value = Array.IndexOf(new[] { "en", "ru", "es" }, words[1]); break;
            case "vhs": scene.vhs.Toggle(); break;
            case "reload":
                // The old scene is unloaded first, so its behaviours get OnDisable and OnDestroy
                // and leave the frame loop before the new scene wakes.
                Engine.UnloadAll();
                scene = new PianoScene();
                break;
            default: throw new FormatException();
        }
        // Every command except a zero wait advances at least one frame, so its effect shows in the
        // report.
        for (int i = 0; i < frames; i++)
            Engine.Frame(Step);
        return scene;
    }

    /// <summary>
    /// What a player sees and hears now, in a few lines.
    /// </summary>
    public static string Show(PianoScene scene)
    {
        List<string> lines = new List<string>();
        if (scene.guide.guideText.gameObject.activeInHierarchy)
            lines.Add("tutorial: " + scene.guide.guideText.text.Replace("\n", ""));
        string prompts = string.Join(", ", scene.prompts.Concat(new[] { scene.guide.leftArrow, scene.guide.rightArrow, scene.guide.topArrow, scene.guide.bottomArrow })
            .Where(prompt => prompt.activeInHierarchy).Select(prompt => prompt.name));
        if (prompts != "")
            lines.Add("prompts: " + prompts);
        lines.Add($"cheat sheet {(scene.clue.isShowing ? "out" : "hidden")}: {scene.clueText.text}");
        lines.Add($"camera: looks at the {(scene.cameraController.IsLookAtPiano() ? "piano" : "teacher")}");
        Vector3 place = scene.hand.transform.position;
        // The ray goes straight down, up to 10 units from the raycast point, and names the object
        // it hits.
        string key = Physics.Raycast(scene.rayecastPos.position, new Vector3(0, -1, 0), out RaycastHit hit, 10) ? hit.transform.gameObject.name : "no key";
        lines.Add($"hand: x {place.x:0.00} z {place.z:0.00} over {key}, fingers left {scene.hand.lifeCount}");
        lines.Add($"teacher: {scene.teacherSprite.sprite.name}{(scene.granny.unsave ? ", watching you" : "")}" +
            (scene.timer.gameObject.activeInHierarchy ? $", key timer {scene.timer.fillAmount:0.00}" : ""));
        // The first active canvas names the screen.
        string screen = scene.canvases.First(canvas => canvas.activeSelf).name;
        lines.Add("screen: " + screen + (screen == "Lose" ? ": " + scene.loseReason.text.Replace("\n", "") : ""));
        lines.Add("labels: " + string.Join(" | ", scene.labels.Where(label => label.gameObject.activeInHierarchy).Select(label => label.text)));
        // If the mixer has no Volume value yet, GetFloat fails and decibels stays 0.
        scene.mixer.GetFloat("Volume", out float decibels);
        lines.Add($"settings: volume {scene.volume.value:0.00} ({decibels:0.#} dB), sensitivity {scene.sensitivity.value:0.00}, {scene.vhsLabel.text}, language {LocalizationSettings.SelectedLocale}");
        if (AudioSource.started.Count > 0)
            lines.Add("sounds: " + string.Join(", ", AudioSource.started.Select(clip => clip.name)));
        // Cleared after every report, so each report lists only the clips started since the
        // previous one.
        AudioSource.started.Clear();
        return string.Join(Environment.NewLine, lines);
    }
}
