/*
 * Loads the game scene through EngineTest.Load and drives it with the text commands a player would
 * give: holding and releasing buttons, moving the mouse axis, waiting, reloading and setting
 * options. It then reads the outcome from PianoScene's fields, PlayerPrefs and the clip names
 * recorded in AudioSource.started. Load saves the Guide flag unless tutorialDone is false, so only
 * those calls see the tutorial. "reload" rebuilds the scene from the saved prefs, which is how
 * these tests check that a setting survives. Timings are checked by waiting just short of a moment
 * and then just past it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;
using Xunit;

/// <summary>
/// The game's jobs on the scene that the start builds, driven by its typed commands.
/// </summary>
public class GameTests : EngineTest
{
    [Fact]
    public void FirstStartRunsTheTutorialThroughToTheGame()
    {
        // With the prefs cleared and Guide unsaved, the tutorial runs with the piano keys blocked
        // and combination 1 set, the one the training sheet is played on below.
        Load(tutorialDone: false);
        Assert.True(PianoButton.block);
        Assert.Equal(1, scene.piano.currentCombination);
        string greeting = scene.guide.guideText.text;
        Run("hold left", "release left");
        Assert.NotEqual(greeting, scene.guide.guideText.text);
        // The remaining clicks, the mouse moves with half-second waits, both pedals and holding
        // the right button walk the tutorial to where keys unblock, as the next assertion checks.
        Run("hold left", "release left", "hold left", "release left", "hold left", "release left",
            "move -5 0", "wait 0.5", "move 10 0", "wait 0.5", "move -5 5", "wait 0.5", "move 0 -10", "wait 0.5",
            "hold A", "release A", "hold D", "release D", "hold right");
        Assert.False(PianoButton.block);
        foreach (string note in PianoScene.TrainingSheet.Split(' '))
            Note(note);
        // Turning to the teacher with W and back with S, each held past the half-second turn, and
        // a last click end the tutorial: it switches to combination 0, puts the melody on the clue
        // text and saves Guide as 1.
        Run("release right", "wait 0.1", "hold W", "wait 0.6", "release W", "hold S", "wait 0.6", "release S", "hold left", "release left");
        Assert.Equal(0, scene.piano.currentCombination);
        Assert.Equal(PianoScene.MelodySheet, scene.clueText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Guide"));
    }

    [Fact]
    public void SavedTutorialIsSkippedAndTheControlsAreFree()
    {
        Load();
        Assert.False(PianoButton.block);
        Assert.False(scene.cameraController.block);
        Assert.False(scene.clue.block);
        Assert.True(scene.granny.waitForGuide);
        Assert.Equal(0, scene.piano.currentCombination);
        Assert.False(scene.guide.guideTextParent.activeInHierarchy);
    }

    [Fact]
    public void RightKeysWithTheirPedalsAdvanceAndWrongOnesBreakFingersOnTheMainRouteOnly()
    {
        Load();
        foreach (string note in PianoScene.MelodySheet.Split(' ').Take(16))
            Note(note);
        Assert.Equal(16, scene.piano.combinationElement);
        // Key 4 with both pedals is not the 17th note, so progress holds at 16 and one finger
        // breaks, taking lifeCount from its starting 6 to 5.
        Note("*4*");
        Assert.Equal(16, scene.piano.combinationElement);
        Assert.Equal(5, scene.hand.lifeCount);
        // On combination 1 the wrong note "*1" plays the wrong-note clip again but leaves
        // lifeCount at 5, so Played counts two such clips.
        scene.piano.SetCombination(1);
        Note("*1");
        Assert.Equal(0, scene.piano.combinationElement);
        Assert.Equal(5, scene.hand.lifeCount);
        Assert.Equal(2, Played("wrong note"));
    }

    [Fact]
    public void LastNoteOfTheMelodyTurnsToTheTeacherAndShowsWin()
    {
        Load();
        foreach (string note in PianoScene.MelodySheet.Split(' '))
            Note(note);
        Run("wait 3.8");
        Assert.True(scene.canvases[0].activeSelf);
        // By 4 s the camera has turned from the piano and only the second canvas, the win screen,
        // is on; the screens test shows that index 2 is Lose.
        Run("wait 0.2");
        Assert.False(scene.cameraController.IsLookAtPiano());
        Assert.Equal(new[] { false, true, false }, scene.canvases.Select(canvas => canvas.activeSelf));
    }

    [Fact]
    public void HandFollowsTheMouseInsideItsBoxAndPressesEachKeyOncePerClickUnlessBlocked()
    {
        Load(tutorialDone: false);
        // During the tutorial a 10-unit mouse move leaves the hand at x 0.
        Run("move 10 0", "wait 1");
        Assert.Equal(0, scene.hand.transform.position.x);
        Load();
        Run("move 10 0", "wait 1");
        // The expected x fits ln(1 + sensitivity) × 0.25 × move, which the sensitivity test checks
        // again: here ln 1.5 × 0.25 × 10 ≈ 1.014.
        Assert.Equal(Mathf.Log(1.5f) * 0.25f * 10, scene.hand.transform.position.x, 3);
        // A large move stops at the edge of the hand's box, at x 2.2 and z 0.5.
        Run("move 100 100", "wait 1");
        Assert.Equal(2.2f, scene.hand.transform.position.x, 3);
        Assert.Equal(0.5f, scene.hand.transform.position.z, 3);
        // While timeScale is 0 the move and the click do nothing: the hand stays at 2.2 after time
        // resumes, and no clip is recorded ahead of the two checked below.
        Time.timeScale = 0;
        Run("move -100 0", "hold left", "release left");
        Time.timeScale = 1;
        Run("wait 1");
        Assert.Equal(2.2f, scene.hand.transform.position.x, 3);
        // Holding the button for 0.2 s still plays the key under the hand only once, as "note 8";
        // a second click on that key counts as a wrong note.
        Run("hold left", "wait 0.2", "release left", "hold left", "release left");
        Assert.Equal(new[] { "note 8", "wrong note" }, AudioSource.started.Select(clip => clip.name));
        // With no lives left a click plays nothing, so the count stays at 2.
        scene.hand.lifeCount = 0;
        Run("hold left", "release left");
        Assert.Equal(2, AudioSource.started.Count);
    }

    [Fact]
    public void WAndSTurnTheCameraToTheTeacherAndBackInHalfASecond()
    {
        Load();
        Assert.True(scene.cameraController.IsLookAtPiano());
        // The turn is still running at 0.4 s and done by 0.5 s, facing the teacher at yaw 90; S
        // brings the camera back to pitch 45.
        Run("hold W", "wait 0.4");
        Assert.True(scene.cameraController.lookCoroutine);
        Run("wait 0.1");
        Assert.False(scene.cameraController.IsLookAtPiano());
        Assert.Equal(90, scene.cameraController.transform.eulerAngles.y, 3);
        Run("release W", "hold S", "wait 0.6");
        Assert.True(scene.cameraController.IsLookAtPiano());
        Assert.Equal(45, scene.cameraController.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void CheatSheetIsOutOnlyWhileTheRightButtonIsHeldOverThePiano()
    {
        Load();
        Run("hold right", "wait 1");
        Assert.True(scene.clue.isShowing);
        // Positions are compared as strings rounded to two decimals, so tiny float differences
        // left by the movement can't fail the check.
        Assert.Equal(scene.clue.showPos.position.ToString(), scene.clue.clueObject.position.ToString());
        // Turning to the teacher puts the sheet away even while right is held, and turning back
        // brings it out again within 1.1 s.
        Run("hold W", "wait 0.6");
        Assert.False(scene.clue.isShowing);
        Run("release W", "hold S", "wait 1.1");
        Assert.True(scene.clue.isShowing);
        Run("release right", "wait 1");
        Assert.False(scene.clue.isShowing);
        Assert.Equal(scene.clue.hidePos.position.ToString(), scene.clue.clueObject.position.ToString());
    }

    [Fact]
    public void CaughtWithTheCheatSheetLosesAndASecondLossGivesTheOtherHint()
    {
        Load();
        Run("hold right", "wait 13");
        Assert.True(scene.canvases[2].activeSelf);
        Assert.Equal("angry", scene.teacherSprite.sprite.name);
        string first = scene.loseReason.text;
        // The reload keeps Granny's static loss counters, which EngineTest zeroes only when a test
        // starts, so the second loss shows a different reason that contains the same word.
        Run("release right", "reload", "hold right", "wait 13");
        Assert.Contains("шпору", first);
        Assert.Contains("шпору", scene.loseReason.text);
        Assert.NotEqual(first, scene.loseReason.text);
    }

    [Fact]
    public void KeyTimerRunningOutBreaksAFingerAndARightKeyResetsIt()
    {
        Load();
        // A right note at 9.9 s restarts the key timer. 9.9 s later all six fingers remain, and
        // 0.2 s after that one breaks, so the limit lies between 9.9 and 10.1 s.
        Run("wait 9.9");
        Note("8");
        Run("wait 9.9");
        Assert.Equal(6, scene.hand.lifeCount);
        Run("wait 0.2");
        Assert.Equal(5, scene.hand.lifeCount);
    }

    [Fact]
    public void BrokenFingersChangeTheHandAndTheLastOneLoses()
    {
        Load();
        // One break from 6 lives shows "hand 1" and the break overlay at alpha 0.25; four more
        // leave one life with the pad sprite on "hand 5".
        scene.hand.BreakFinger();
        Assert.Equal(5, scene.hand.lifeCount);
        Assert.Equal("hand 1", scene.hand.spriteRenderer.sprite.name);
        Assert.Equal(0.25f, scene.hand.fingerBreakGroup.alpha);
        for (int i = 0; i < 4; i++)
            scene.hand.BreakFinger();
        Assert.Equal("hand 5", scene.hand.spriteRendererPad.sprite.name);
        // The sixth break leaves no fingers, and the Lose canvas with a finger reason appears
        // within 3.1 s.
        scene.hand.BreakFinger();
        Run("wait 3.1");
        Assert.True(scene.canvases[2].activeSelf);
        Assert.Contains("пальцы", scene.loseReason.text);
    }

    [Fact]
    public void ScreensShowOnlyTheNamedCanvasAndPedalsPlayTheirClip()
    {
        Load();
        scene.screens.SetActiveCanvas_IgnoreBlock("Lose");
        Assert.Equal(new[] { false, false, true }, scene.canvases.Select(canvas => canvas.activeSelf));
        // Holding the left pedal plays "pedal" once and sets the animator's Use flag, which the
        // release clears.
        Run("hold A", "wait 0.1");
        Assert.Equal(1, Played("pedal"));
        Assert.True(scene.piano.leftPedalAnimator.GetBool("Use"));
        Run("release A");
        Assert.False(scene.piano.leftPedalAnimator.GetBool("Use"));
    }

    [Fact]
    public void VolumeStartsAt08AndASavedLevelComesBackInDecibels()
    {
        Load();
        Assert.Equal(0.8f, scene.volume.value);
        // The mixer gets 20 × log10 of the slider value: 0.1 gives −20 dB.
        Run("volume 0.1");
        Assert.True(scene.mixer.GetFloat("Volume", out float decibels));
        Assert.Equal(-20, decibels, 3);
        // For 0 the mixer holds −80 dB rather than the logarithm's minus infinity, and the reload
        // brings the saved 0 back to the slider.
        Run("volume 0", "reload");
        Assert.Equal(0, scene.volume.value);
        scene.mixer.GetFloat("Volume", out decibels);
        Assert.Equal(-80, decibels, 3);
    }

    [Fact]
    public void SensitivityIsSavedAndFollowsItsCurve()
    {
        Load();
        Assert.Equal(0.5f, scene.sensitivity.value);
        // Sensitivity 1 survives the reload, and the same 10-unit move gives ln 2 × 0.25 × 10 ≈
        // 1.733.
        Run("sensitivity 1", "reload", "move 10 0", "wait 1");
        Assert.Equal(1, scene.sensitivity.value);
        Assert.Equal(1.733f, scene.hand.transform.position.x, 3);
    }

    [Fact]
    public void VhsEffectIsOnByDefaultAndTheToggleSavesIt()
    {
        Assert.Equal(0, Shader.GetGlobalFloat("_VhsOff"));
        Load();
        Assert.Equal("VHS эффект: вкл", scene.vhsLabel.text);
        // The toggle turns the effect off by setting the shader global _VhsOff to 1 and saving
        // "VHS effect" as 0.
        Run("vhs");
        Assert.Equal("VHS эффект: выкл", scene.vhsLabel.text);
        Assert.Equal(1, Shader.GetGlobalFloat("_VhsOff"));
        Assert.Equal(0, PlayerPrefs.GetInt("VHS effect"));
    }

    [Fact]
    public void LanguageChangeRelocalizesTheLabelsAndIsSaved()
    {
        Load();
        Assert.Equal("Volume", scene.labels[0].text);
        // The Russian locale is saved as index 1.
        Run("language ru", "reload");
        Assert.Equal(1, PlayerPrefs.GetInt("language"));
        Assert.Equal("Russian (ru)", LocalizationSettings.SelectedLocale.ToString());
        Assert.Equal("Громкость", scene.labels[0].text);
        // An unknown code falls back to English and saves −1.
        Run("language xx");
        Assert.Equal("Volume", scene.labels[0].text);
        Assert.Equal(-1, PlayerPrefs.GetInt("language"));
        // A key missing from its table comes back as the table name and the key joined.
        Assert.Equal("defaultTablemissing", LocalizationController.GetTranslate("defaultTable", "missing"));
        TextLocalizator localizator = scene.labels[0].GetComponent<TextLocalizator>();
        // With its key emptied, the first label keeps its English text when Spanish is chosen,
        // while the second label is translated.
        localizator.key = "";
        Run("language es");
        Assert.Equal("Volume", scene.labels[0].text);
        Assert.Equal("Sensibilidad de la mano", scene.labels[1].text);
    }
}
