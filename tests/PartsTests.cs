/*
 * Builds bare GameObjects, attaches by hand the component under test and the parts it needs, and
 * checks what it does. No scene is loaded; Run with "wait" only lets time pass so that frame
 * updates and coroutines go on. Private serialized fields are filled through Engine.Set on an
 * object kept inactive until then, so each component already has its container and events when it
 * first enables.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static ConditionContainer;

/// <summary>
/// The components that the scene doesn't hold, on a few objects as a scene would hold them.
/// </summary>
public class PartsTests : EngineTest
{
    [Fact]
    public void MusicFadesOutSwapsTheClipAndFadesBackIn()
    {
        GameObject gameObject = new GameObject("Music");
        MusicController music = gameObject.AddComponent<MusicController>();
        music.audioSource = gameObject.AddComponent<AudioSource>();
        AudioClip next = new AudioClip { name = "next" };
        music.SetMusic(next);
        // At 0.5 s the fade-out has the volume near half, with the old, empty clip still set; by
        // 1.1 s the new clip plays, and the fade-in reaches full volume by 2.1 s.
        Run("wait 0.5");
        Assert.InRange(music.audioSource.volume, 0.4f, 0.6f);
        Assert.Null(music.audioSource.clip);
        Run("wait 0.6");
        Assert.Same(next, music.audioSource.clip);
        Assert.True(music.audioSource.isPlaying);
        Run("wait 1");
        Assert.Equal(1, music.audioSource.volume);
    }

    [Fact]
    public void PauserPausesItsSourceWhileTimeStands()
    {
        GameObject gameObject = new GameObject("Radio");
        AudioSource source = gameObject.AddComponent<AudioSource>();
        gameObject.AddComponent<Pauser>();
        source.Play();
        Time.timeScale = 0;
        // Stopping time pauses the source within a short wait, and restoring the time scale
        // resumes it.
        Run("wait 0.02");
        Assert.False(source.isPlaying);
        Time.timeScale = 1;
        Run("wait 0.02");
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void ConditionsActAsASetAndBranchesCountTheirTrueChildren()
    {
        ConditionHUB hub = new GameObject("Conditions").AddComponent<ConditionHUB>();
        int changes = 0;
        hub.onChange += () => changes++;
        hub.Add(1);
        hub.Add(1);
        hub.Remove(2);
        // Adding 1 twice and removing the absent 2 change the set once, so onChange fires only
        // once.
        Assert.Equal(1, changes);

        ConditionContainer container = ScriptableObject.CreateInstance<ConditionContainer>();
        container.branches.branchType = BranchType.conditions;
        container.branches.conditions = new List<int> { 1, 2 };
        // Only condition 1 of {1, 2} is true, and count is 1: all fails, any holds, count holds
        // for exactly one, and one is neither less nor greater than 1.
        container.branches.count = 1;
        Dictionary<ConditionCheckType, bool> expected = new Dictionary<ConditionCheckType, bool> {
            [ConditionCheckType.all] = false, [ConditionCheckType.any] = true, [ConditionCheckType.count] = true,
            [ConditionCheckType.lessCount] = false, [ConditionCheckType.greaterCount] = false
        };
        foreach (KeyValuePair<ConditionCheckType, bool> check in expected) {
            container.branches.checkType = check.Key;
            Assert.Equal(check.Value, container.GetState());
        }

        ConditionContainer nested = ScriptableObject.CreateInstance<ConditionContainer>();
        nested.branches.branchType = BranchType.branches;
        nested.branches.checkType = ConditionCheckType.any;
        nested.branches.conditionBranches.Add(container.branches);
        nested.branches.conditionBranches.Add(new ConditionBranch { branchType = BranchType.conditions, conditions = { 3 } });
        // The first child is the same branch object, still on whatever check type the loop left;
        // condition 3 is false, so the any-branch is false.
        Assert.False(nested.GetState());

        GameObject gameObject = new GameObject("Blocker");
        gameObject.SetActive(false);
        ConditionBlocker blocker = gameObject.AddComponent<ConditionBlocker>();
        UnityEvent verified = new UnityEvent();
        int fired = 0;
        verified.AddListener(() => fired++);
        Engine.Set(blocker, "conditionContainer", nested);
        Engine.Set(blocker, "onConditionVerifed", verified);
        gameObject.SetActive(true);
        // Enabling while the conditions are false fires nothing. Adding 3 makes the nested branch
        // true and fires once, and adding 4 while it stays true does not fire again.
        Assert.Equal(0, fired);
        hub.Add(3);
        hub.Add(4);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void ConditionListNamesTheShippedConditions()
    {
        Assert.Equal(new[] { "Guide passed", "Melody won", "Lesson lost" }, ConditionsListContainer.GetList());
    }

    [Fact]
    public void ButtonFadesReachTheirEndsAndReportTheFadeOut()
    {
        GameObject gameObject = new GameObject("Button");
        ButtonColorController button = gameObject.AddComponent<ButtonColorController>();
        button.buttonText = gameObject.AddComponent<TMP_Text>();
        button.buttonImage = gameObject.AddComponent<Image>();
        int ended = 0;
        button.onFadeOutEnd.AddListener(() => ended++);
        button.SetAlpha(0);
        button.FadeIn();
        Run("wait 0.3");
        // From alpha 0 the fade-in brings text and image to full within 0.3 s.
        Assert.Equal((1f, 1f), (button.buttonText.color.a, button.buttonImage.color.a));
        button.FadeOut(0.5f);
        Run("wait 1.3");
        Assert.Equal(0, ended);
        Run("wait 0.3");
        // The fade-out started with 0.5 has not ended 1.3 s later, but by 1.6 s both alphas are 0
        // and onFadeOutEnd has fired once.
        Assert.Equal((0f, 0f, 1), (button.buttonText.color.a, button.buttonImage.color.a, ended));
    }

    [Fact]
    public void FitterFillsThePaddedParentAndClampKeepsARectInItsCanvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        RectTransform canvasRect = (RectTransform)canvas.transform;
        canvasRect.sizeDelta = new Vector2(800, 200);
        canvasRect.position = new Vector3(400, 100, 0);
        GameObject picture = new GameObject("Picture", typeof(RectTransform));
        picture.transform.SetParent(canvas.transform);
        picture.AddComponent<Image>().sprite = new Sprite { rect = new Rect(new Vector2(0, 0), new Vector2(200, 100)) };
        CanvasFitter fitter = picture.AddComponent<CanvasFitter>();
        fitter.paddingPercent = 0.1f;
        Run("wait 0.02");
        RectTransform pictureRect = (RectTransform)picture.transform;
        // With 10% padding, the room inside the 800 by 200 canvas is 640 by 160. The 200 by 100
        // sprite, twice as wide as high, fills the width at 640 by 320 by default, and FitHeight
        // gives 160 high by 320 wide.
        Assert.Equal("(640, 320) (80, 20)", $"{pictureRect.sizeDelta} {pictureRect.anchoredPosition}");
        fitter.fitMode = CanvasFitter.FitMode.FitHeight;
        Run("wait 0.02");
        Assert.Equal("(320, 160)", pictureRect.sizeDelta.ToString());

        GameObject note = new GameObject("Note", typeof(RectTransform));
        note.transform.SetParent(canvas.transform);
        RectTransform noteRect = (RectTransform)note.transform;
        noteRect.sizeDelta = new Vector2(200, 100);
        noteRect.anchoredPosition = new Vector2(450, -20);
        note.AddComponent<ClampInCanvas>().canvasRect = canvasRect;
        Run("wait 0.02");
        // The canvas spans ±400 by ±100 around its centre and the note is 200 by 100, so its
        // centre may go no further than x 300; y −20 already keeps it inside.
        Assert.Equal("(300, -20)", noteRect.anchoredPosition.ToString());
    }

    [Fact]
    public void TriggersFireAtTheirMomentsAndInvokeOnAwakeOnlyOnce()
    {
        GameObject gameObject = new GameObject("Triggers");
        gameObject.SetActive(false);
        List<string> fired = new List<string>();
        foreach ((string name, MonoBehaviour trigger) in new (string, MonoBehaviour)[] {
            ("onStart", gameObject.AddComponent<StartTrigger>()), ("onEnable", gameObject.AddComponent<EnableTrigger>()),
            ("onDisable", gameObject.AddComponent<DisableTrigger>()) }) {
            UnityEvent unityEvent = new UnityEvent();
            unityEvent.AddListener(() => fired.Add(name));
            Engine.Set(trigger, name, unityEvent);
        }
        gameObject.SetActive(true);
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        // The expected order has StartTrigger firing on both activations and ahead of
        // EnableTrigger each time.
        Assert.Equal(new[] { "onStart", "onEnable", "onDisable", "onStart", "onEnable" }, fired);

        InvokeOnAwake invoke = new GameObject("Once").AddComponent<InvokeOnAwake>();
        int invoked = 0;
        invoke.@event.AddListener(() => invoked++);
        Run("wait 0.02");
        Assert.False(invoke.gameObject.activeSelf);
        invoke.gameObject.SetActive(true);
        Run("wait 0.02");
        // The object switches itself off within the first frame, and the second activation adds no
        // call.
        Assert.Equal(1, invoked);
    }
}
