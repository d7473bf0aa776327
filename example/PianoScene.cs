/*
 * Builds the whole game scene in code under one inactive root. Each object is made with Make or
 * Add, private serialized fields are filled by name through Engine.Set, and events are joined, all
 * before the root is switched on. Because the root stays inactive until the last line of the
 * constructor, no Awake or OnEnable runs while fields are still unset; they all run at activation,
 * and Start waits for the first Engine.Frame. Sheet turns a cheat-sheet string into key and pedal
 * steps, Key builds one piano key, and Label makes a localized text. Program.Show reads all of
 * this back through the public fields.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that the game's scene holds, sets their fields and wires their events as the
/// scene does, then activates it. Art and clips are blank placeholders with names.
/// </summary>
public class PianoScene
{
    /// <summary>
    /// Notes are separated by single spaces, because a double space would give an empty note, which
    /// int.Parse rejects.
    /// </summary>
    public const string TrainingSheet = "1 *6 4* *8*";
    public const string MelodySheet = "8 7 8 8 4 3 8 8* 7 6 6 8 *6 *6 *5 *4* 4 6 4 6 4 6 3 8* 8 7 8 8 4 3 8 8* 7 6 6 8 *6 *6 *5 *4* 4 6 *1 3* *2*";

    /// <summary>
    /// Every object below hangs under this root, so activating or unloading the root reaches the
    /// whole scene; UnloadAll kills only objects with no parent.
    /// </summary>
    public readonly GameObject root = new GameObject("Scene");
    public CameraController cameraController;
    public Piano piano;
    public Hand hand;
    public Transform rayecastPos, clampBox;
    public Clue clue;
    public Granny granny;
    public Guide guide;
    public UICanvasController screens;
    public GameObject[] canvases, prompts;
    public TMP_Text clueText, loseReason, vhsLabel;
    public readonly List<TMP_Text> labels = new List<TMP_Text>();
    public Image timer;
    public SpriteRenderer teacherSprite;
    public Scrollbar volume, sensitivity;
    public TMP_Dropdown language;
    public VhsToggleButton vhs;
    public readonly AudioMixer mixer = new AudioMixer();

    public PianoScene()
    {
        // The root is inactive first so that AddComponent only fills serialized defaults and does
        // not wake components; Awake and OnEnable must wait until every field below is set.
        root.SetActive(false);

        cameraController = Add<CameraController>("Camera", root.transform);
        cameraController.transform.rotation = Quaternion.Euler(cameraController.downAngle.x, cameraController.downAngle.y, 0);

        // The order is relied on: index 0 is Game, 1 is Win and 2 is Lose. Show matches the name
        // Lose, so the names matter too. Only Game starts visible.
        canvases = new[] { "Game", "Win", "Lose" }.Select(name => Make(name, root.transform)).ToArray();
        canvases[1].SetActive(false);
        canvases[2].SetActive(false);
        Transform gameCanvas = canvases[0].transform;
        screens = Add<UICanvasController>("Screens", root.transform);
        // Engine.Set writes a field by name, public or private; a name that doesn't exist makes
        // GetField give null, and the call then throws.
        Engine.Set(screens, "canvases", canvases);
        Engine.Set(screens, "audioSource", screens.gameObject.AddComponent<AudioSource>());
        // PlayButtonSound picks clips by name, so pedal is the only name it can play.
        Engine.Set(screens, "buttonSounds", new[] { new AudioClip { name = "pedal" } });

        piano = Add<Piano>("Piano", root.transform);
        // Eight keys with indexes 0 to 7, named key 1 to key 8; Sheet maps note 1 to index 0.
        piano.buttons = Enumerable.Range(0, 8).Select(i => Key(i, piano.transform)).ToArray();
        piano.leftPedalAnimator = Add<Animator>("Left pedal", piano.transform);
        piano.rightPedalAnimator = Add<Animator>("Right pedal", piano.transform);
        // Index 0 is the melody, marked as the main route, and index 1 is the training sheet; the
        // onWin listener near the end is added to index 1.
        piano.combinations = new List<Combinations> { Sheet(MelodySheet, true), Sheet(TrainingSheet, false) };

        clue = Add<Clue>("Clue", root.transform);
        clue.hidePos = Make("Clue hidden", root.transform, new Vector3(-2.5f, 0.5f, -1)).transform;
        clue.showPos = Make("Clue shown", root.transform, new Vector3(-1.5f, 1, -0.5f)).transform;
        // The sheet starts at the hidden spot.
        clue.clueObject = Make("Cheat sheet", root.transform, clue.hidePos.position).transform;
        clue.speed = 5;
        clueText = Add<TMP_Text>("Cheat sheet text", clue.clueObject);
        clueText.text = MelodySheet;

        // Made before the hand because the hand takes it in its sensativeScroll field.
        sensitivity = Add<Scrollbar>("Sensitivity", gameCanvas);
        hand = Add<Hand>("Hand", root.transform, new Vector3(0, 1, 0));
        // A child of the hand, so it moves with it; Show casts a ray straight down from here to
        // name the key under the hand.
        rayecastPos = Make("Raycast point", hand.transform, hand.transform.position).transform;
        // Centred on the keys. Their centres run from -1.5 to 2.0 and, at 0.5 wide each, their
        // edges run from -1.75 to 2.25, so the midpoint is 0.25 and the span is 4.0, a little
        // wider than the box's x scale of 3.9.
        clampBox = Make("Hand box", root.transform, new Vector3(0.25f, 1, 0)).transform;
        clampBox.localScale = new Vector3(3.9f, 1, 1);
        Engine.Set(hand, "rayecastPos", rayecastPos);
        Engine.Set(hand, "clampBox", clampBox);
        Engine.Set(hand, "sensativeScroll", sensitivity);
        hand.handSprites = Enumerable.Range(0, 6).Select(i => new Sprite { name = "hand " + i }).ToArray();
        hand.spriteRenderer = Add<SpriteRenderer>("Hand sprite", hand.transform);
        hand.spriteRendererPad = Add<SpriteRenderer>("Hand pad", hand.transform);
        hand.fingerBreakGroup = Add<CanvasGroup>("Finger break", gameCanvas);
        // Starts fully transparent.
        hand.fingerBreakGroup.alpha = 0;

        granny = Add<Granny>("Teacher", root.transform);
        // Each name must be a field of Granny, and these sprite names are what Show prints as the
        // teacher's face.
        foreach (string face in new[] { "save1", "save2", "unsave1", "angry" })
            Engine.Set(granny, face, new Sprite { name = face });
        teacherSprite = Add<SpriteRenderer>("Teacher sprite", granny.transform);
        Engine.Set(granny, "spriteRenderer", teacherSprite);
        Engine.Set(granny, "spriteRendererPad", Add<SpriteRenderer>("Teacher pad", granny.transform));
        timer = Add<Image>("Key timer", gameCanvas);
        // The same image is handed to the guide below as a GameObject.
        Engine.Set(granny, "timerImage", timer);
        loseReason = Add<TMP_Text>("Lose reason", canvases[2].transform);
        Engine.Set(granny, "loseReason", loseReason);
        granny.phoneCall = granny.gameObject.AddComponent<AudioSource>();
        granny.phoneCall.clip = new AudioClip { name = "phone call" };

        guide = Add<Guide>("Guide", root.transform);
        guide.guideTextParent = Make("Guide text", gameCanvas);
        // The text sits on the parent object itself, so hiding the parent hides the text that Show
        // checks.
        guide.guideText = guide.guideTextParent.AddComponent<TMP_Text>();
        guide.clueText = clueText;
        guide.guideTarget = hand.gameObject;
        guide.arrowsParent = Make("Arrows", gameCanvas);
        guide.leftArrow = Make("arrow left", guide.arrowsParent.transform);
        guide.rightArrow = Make("arrow right", guide.arrowsParent.transform);
        guide.topArrow = Make("arrow up", guide.arrowsParent.transform);
        guide.bottomArrow = Make("arrow down", guide.arrowsParent.transform);
        // Arrows and prompts start hidden; Show lists the active ones by object name, such as
        // press W.
        guide.arrowsParent.SetActive(false);
        prompts = new[] { "W", "S", "A", "D", "right mouse button" }.Select(name => Make("press " + name, gameCanvas)).ToArray();
        foreach (GameObject prompt in prompts)
            prompt.SetActive(false);
        (guide.pressW, guide.pressS, guide.pressA, guide.pressD, guide.pressClue) = (prompts[0], prompts[1], prompts[2], prompts[3], prompts[4]);
        guide.timerImage = timer.gameObject;

        volume = Add<Scrollbar>("Volume", gameCanvas);
        AudioController audioController = volume.gameObject.AddComponent<AudioController>();
        audioController.soundGroupName = "Volume";
        audioController.scrollbar = volume;
        // This is the mixer from which Show reads the Volume float.
        audioController.audioMixer = mixer;
        language = Add<TMP_Dropdown>("Language", gameCanvas);
        language.gameObject.AddComponent<LocalizationController>().dropdown = language;
        vhsLabel = Add<TMP_Text>("VHS effect", gameCanvas);
        vhs = vhsLabel.gameObject.AddComponent<VhsToggleButton>();
        Engine.Set(vhs, "label", vhsLabel);
        // Each label is localized by key and recorded in labels, which Show prints while it is
        // active; win and lose sit on their canvases, so they show only with them.
        Label("volume", gameCanvas);
        Label("sensitivity", gameCanvas);
        Label("language", gameCanvas);
        Label("win", canvases[1].transform);
        Label("lose", canvases[2].transform);

        piano.onRight.AddListener(granny.UpdateTimer);
        piano.onWrong.AddListener(hand.BreakFinger);
        // Losing all fingers reaches Granny with the reason fingers; the other events pass their
        // own argument, or none, straight to the handler.
        hand.onLose.AddListener(() => granny.Lose("fingers"));
        piano.combinations[1].onWin.AddListener(guide.CompleteMelody);
        // The scrollbar's new value is dropped, and SetSoundLevel is called with no argument.
        volume.onValueChanged.AddListener(_ => audioController.SetSoundLevel());
        sensitivity.onValueChanged.AddListener(hand.SetSensative);
        // The dropdown index goes straight to ChangeLanguage; Program sets 0, 1 or 2 for en, ru or
        // es, and -1 for any other code.
        language.onValueChanged.AddListener(LocalizationController.ChangeLanguage);

        // Switching the root on walks the hierarchy and runs Awake, then OnEnable, on each
        // behaviour, now that every field is set.
        root.SetActive(true);
    }

    /// <summary>
    /// A cheat-sheet note is a key number, 1 for the leftmost; a star on its left is the left
    /// pedal, on its right the right pedal.
    /// </summary>
    private static Combinations Sheet(string sheet, bool mainRoute)
    {
        // Engine.New builds the object and fills its null serialized fields with empty values.
        Combinations combinations = Engine.New<Combinations>();
        combinations.mainRoute = mainRoute;
        // For example, *6 trims to 6 and gives buttonID 5 with pedal L, 4* gives 3 with R, *8*
        // gives 7 with LR, and 1 gives 0 with no pedal. A star in the middle is not trimmed, so
        // int.Parse throws.
        Engine.Set(combinations, "combination", sheet.Split(' ').Select(note => new ButtonCombination {
            buttonID = int.Parse(note.Trim('*')) - 1,
            pedalName = (note.StartsWith('*') ? "L" : "") + (note.EndsWith('*') ? "R" : "")
        }).ToArray());
        return combinations;
    }

    private static PianoButton Key(int index, Transform parent)
    {
        // Keys sit 0.5 apart along x, from -1.5 for key 1 to 2.0 for key 8, and each is scaled 0.5
        // wide so they touch.
        GameObject key = Make("key " + (index + 1), parent, new Vector3((index - 3) * 0.5f, 0, 0));
        key.transform.localScale = new Vector3(0.5f, 0.2f, 1);
        // The collider is what Show's downward ray hits.
        key.AddComponent<BoxCollider>();
        PianoButton button = key.AddComponent<PianoButton>();
        Engine.Set(button, "animator", key.AddComponent<Animator>());
        Engine.Set(button, "audioSource", key.AddComponent<AudioSource>());
        // Each key gets its own note clip, named by its number; the wrong-note clips share one
        // name but are separate objects.
        Engine.Set(button, "rightSound", new AudioClip { name = "note " + (index + 1) });
        Engine.Set(button, "wrongSound", new AudioClip { name = "wrong note" });
        return button;
    }

    private void Label(string key, Transform parent)
    {
        // Called while the root is still inactive, so the target text and key are both in place
        // before the localizator wakes.
        TMP_Text text = Add<TMP_Text>(key + " label", parent);
        TextLocalizator localizator = text.gameObject.AddComponent<TextLocalizator>();
        Engine.Set(localizator, "_targetText", text);
        localizator.key = key;
        labels.Add(text);
    }

    private static GameObject Make(string name, Transform parent, Vector3 position = default)
    {
        GameObject gameObject = new GameObject(name);
        // The position is set after parenting and is a world position; when none is given, the
        // object sits at the origin.
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = position;
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent, Vector3 position = default) where T : Component =>
        Make(name, parent, position).AddComponent<T>();
}
