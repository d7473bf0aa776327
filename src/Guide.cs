/*
 * Runs the first-play tutorial, or skips it when the "Guide" PlayerPrefs flag is 1. Skipping
 * destroys the tutorial objects and unblocks the camera, clue, piano keys and teacher with
 * combination 0. Otherwise it blocks them, picks combination 1, registers a Hand blocker listener,
 * and steps through text pages, hand movement, pedal presses and pulling the clue. CompleteMelody
 * continues by teaching the look-up and look-down inputs, swaps in the full clue text, restores
 * combination 0 and sets the flag.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Guide : MonoBehaviour
{
    public GameObject guideTextParent;
    public TMP_Text guideText;
    public TMP_Text clueText;
    public GameObject guideTarget;
    public GameObject arrowsParent;

    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject topArrow;
    public GameObject bottomArrow;

    public GameObject pressW;
    public GameObject pressS;
    public GameObject pressA;
    public GameObject pressD;

    public GameObject pressClue;
    public GameObject timerImage;

    private bool lockHand = true;
    public float minHandDistance = .25f;

    public void Start()
    {
        if (PlayerPrefs.GetInt("Guide", 0) == 1)
        {
            Destroy(gameObject);
            Destroy(arrowsParent);
            Destroy(guideTextParent);
            CameraController.Singleton.block = false;
            Granny.Singleton.waitForGuide = true;
            Clue.Singleton.block = false;
            Piano.Singleton.SetCombination(0);
            timerImage.SetActive(true);
            PianoButton.block = false;
        }
        else
        {
            PianoButton.block = true;
            timerImage.SetActive(false);
            Piano.Singleton.SetCombination(1);
            clueText.text = "1 *6 4* *8*";
            CameraController.Singleton.block = true;
            Granny.Singleton.waitForGuide = false;
            Clue.Singleton.block = true;
            // The lambda reads lockHand each time it is invoked, so changing the field later
            // alters its result without re-registering.
            Hand.Singleton.blocker.AddListener(() => lockHand);
            StartCoroutine(Guide_C());
        }
    }

    public void EndHandGuide()
    {
        CameraController.Singleton.block = false;
        Granny.Singleton.waitForGuide = false;
        Clue.Singleton.block = false;
    }

    /// <summary>
    /// Shows a key hint, waits for the frame that input button is pressed, then destroys the hint
    /// object.
    /// </summary>
    public IEnumerator WaitForDown_C(string buttonName, GameObject @object)
    {
        @object.SetActive(true);
        yield return new WaitUntil(() => Input.GetButtonDown(buttonName));
        Destroy(@object);
    }

    public IEnumerator Guide_C()
    {
        guideText.text = "Привет ученик! \n (нажмите на любую кнопку для продолжния)";
        yield return new WaitUntil(() => Input.anyKeyDown);
        yield return null;
        guideText.text = "Я вижу ты тут в первый раз. Слушай внимательно.";
        yield return new WaitUntil(() => Input.anyKeyDown);
        yield return null;
        guideText.text = "Перед тобой стоит пианино. На нем есть 2 педали и 8 рабочих клавиш. Тебе нужно будет сыграть мелодию для учителя, она стоит у окна.";
        yield return new WaitUntil(() => Input.anyKeyDown);
        yield return null;
        guideText.text = "Мелодия вроде как называется похороны куклы, но это не важно. Если ты сыграешь её не правильно, учитель тебе все пальцы переломает.";
        yield return new WaitUntil(() => Input.anyKeyDown);
        yield return null;
        // Clearing lockHand flips the value the Hand blocker listener returns from here on.
        lockHand = false;
        arrowsParent.SetActive(true);
        guideText.text = "Подвигай рукой.";
        // Yielding the started coroutine waits for that nested step to finish before the text
        // changes.
        yield return StartCoroutine(Hand_C());
        guideText.text = "Теперь нажми на левую педаль";
        yield return StartCoroutine(WaitForDown_C("L", pressA));
        guideText.text = "Теперь нажми на правую педаль";
        yield return StartCoroutine(WaitForDown_C("R", pressD));
        Destroy(arrowsParent);
        guideText.text = "Молодец! Теперь достань шпору.";
        Clue.Singleton.block = false;
        pressClue.SetActive(true);
        // Uses GetMouseButton, so a right button that is already held passes at once.
        yield return new WaitUntil(() => Input.GetMouseButton(1));
        Destroy(pressClue);
        PianoButton.block = false;
        guideText.text = "Хорошо, сыграй комбинацию со шпоры. Звездочка справа от цифры - правая педаль, а слева - левая педаль. \n (левая кнопка мыши для того, чтобы нажать на клавишу)";
    }

    /// <summary>
    /// Accumulates guideTarget displacement on X and Z; each direction counts once its running sum
    /// reaches minHandDistance, and its arrow is removed. Example with 0.25: moving 0.1 then 0.2
    /// left reaches -0.3, marks left and resets X to 0, so right then needs +0.25 from that point.
    /// </summary>
    public IEnumerator Hand_C()
    {
        Vector3 lastPos = guideTarget.transform.position;
        float accumulatedX = 0f;
        float accumulatedZ = 0f;
        bool movedLeft = false;
        bool movedRight = false;
        bool movedForward = false;
        bool movedBack = false;

        // Loops with no timeout until all four directions are marked.
        while(!(movedLeft && movedRight && movedForward && movedBack))
        {
            Vector3 currentPos = guideTarget.transform.position;
            Vector3 delta = currentPos - lastPos;

            accumulatedX += delta.x;
            accumulatedZ += delta.z;

            // Проверяем достижения минимального расстояния для каждого направления
            if (!movedLeft && accumulatedX <= -minHandDistance)
            {
                movedLeft = true;
                // Resetting the sum after a hit means the opposite direction is measured from this
                // point, not from the start.
                accumulatedX = 0f;
                if (leftArrow != null) Destroy(leftArrow);
            }
            if (!movedRight && accumulatedX >= minHandDistance)
            {
                movedRight = true;
                accumulatedX = 0f;
                if (rightArrow != null) Destroy(rightArrow);
            }
            if (!movedBack && accumulatedZ <= -minHandDistance)
            {
                movedBack = true;
                accumulatedZ = 0f;
                if (bottomArrow != null) Destroy(bottomArrow);
            }
            if (!movedForward && accumulatedZ >= minHandDistance)
            {
                movedForward = true;
                accumulatedZ = 0f;
                if (topArrow != null) Destroy(topArrow);
            }

            lastPos = currentPos;
            yield return null;
        }
    }

    public void CompleteMelody()
    {
        StartCoroutine(CompleteMelody_C());
    }

    public IEnumerator CompleteMelody_C()
    {
        guideText.text = "Отлично! Теперь верни левую руку под пианино, в нее упадет шпора с клавишами мелодии.";
        yield return new WaitUntil(() => !Input.GetMouseButton(1));
        yield return null;
        guideText.text = "Теперь посмотри на учителя";
        // The camera is unblocked here so that pressing See up turns the view as well as
        // satisfying WaitForDown_C.
        CameraController.Singleton.block = false;
        yield return StartCoroutine(WaitForDown_C("See up", pressW));
        guideText.text = "Когда учитель смотрит в окно ты спокойно можешь смотреть на шпору. Теперь посмотри на пианино.";
        yield return StartCoroutine(WaitForDown_C("See down", pressS));
        guideText.text = "Она не будет вечно ждать следующей клавиши и не будет терпеть твое списывание или ошибки. Будь аккуратен с ней, удачи!";
        timerImage.SetActive(true);
        yield return null;
        yield return new WaitUntil(() => Input.anyKeyDown);
        yield return null;
        // Replaces the tutorial clue text with the full one before play starts.
        clueText.text = "8 7 8 8 4 3 8 8* 7 6 6 8 *6 *6 *5 *4* 4 6 4 6 4 6 3 8* 8 7 8 8 4 3 8 8* 7 6 6 8 *6 *6 *5 *4* 4 6 *1 3* *2*";
        Destroy(guideTextParent);
        // Destroy takes effect at the end of the frame, so the lines below still run in this frame
        // before the coroutine stops with its object.
        Destroy(gameObject);
        Destroy(arrowsParent);
        Granny.Singleton.waitForGuide = true;
        Piano.Singleton.SetCombination(0);
        // Setting the flag last makes the next Start take the skip branch.
        PlayerPrefs.SetInt("Guide", 1);
    }
}
