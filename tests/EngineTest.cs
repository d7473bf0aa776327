using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from cleared PlayerPrefs, an unloaded scene, no input and fresh loss counters.
/// </summary>
public abstract class EngineTest
{
    protected PianoScene scene;

    protected EngineTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "piano-tests", "prefs.json");
        PlayerPrefs.DeleteAll();
        Engine.UnloadAll();
        Input.Reset();
        Time.timeScale = 1;
        foreach (string counter in new[] { "loseToClueCount", "loseFingers" })
            typeof(Granny).GetField(counter, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Engine.Boot(typeof(Piano).Assembly);
        AudioSource.started.Clear();
    }

    protected PianoScene Load(bool tutorialDone = true)
    {
        if (tutorialDone)
            PlayerPrefs.SetInt("Guide", 1);
        Run("reload");
        AudioSource.started.Clear();
        return scene;
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            scene = Program.Run(scene, command);
    }

    /// <summary>
    /// Plays a cheat-sheet note as the hand would press its key, with its pedals held.
    /// </summary>
    protected void Note(string note)
    {
        string pedals = (note.StartsWith('*') ? "A" : "") + (note.EndsWith('*') ? "D" : "");
        foreach (char pedal in pedals)
            Run("hold " + pedal);
        scene.piano.buttons[int.Parse(note.Trim('*')) - 1].Play();
        foreach (char pedal in pedals)
            Run("release " + pedal);
    }

    protected static int Played(string clip) => AudioSource.started.Count(played => played.name == clip);
}
