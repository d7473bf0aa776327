/*
 * Runs the teacher loop: a coroutine cycles the save1, save2 and unsave1 sprites with randomized
 * timing. During the unsave window, Update calls Lose if the clue is shown while the camera faces
 * the piano. A separate countdown breaks a finger through Hand whenever it expires, unless
 * UpdateTimer resets it first. Lose ends the loop through breakCicle, freezes the camera and
 * canvas changes, and shows a reason text. waitForGuide gates the loop and the countdown.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Granny : MonoBehaviour
{
    public static Granny Singleton;

    [SerializeField] private float saveTimeMin = 2;
    [SerializeField] private float unsaveTime = 2;
    public float dispersion = 4f;

    [SerializeField] private float timerMax = 10;
    [SerializeField] private float timer;

    [SerializeField] private Image timerImage;

    [SerializeField] private Sprite save1;
    [SerializeField] private Sprite save2;
    [SerializeField] private Sprite unsave1;
    [SerializeField] private Sprite angry;

    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] SpriteRenderer spriteRendererPad;

    public bool waitForGuide = true;

    public bool breakCicle;
    public bool unsave;
    
    [SerializeField] TMP_Text loseReason;

    /// <summary>
    /// Static, so the counts persist for the play session and select the second hint text after the
    /// first loss of each kind.
    /// </summary>
    static int loseToClueCount;
    static int loseFingers;

    public AudioSource phoneCall;
    public void Awake()
    {
        Singleton = this;
        SetSprite(save1);
        timer = timerMax;
        StartCoroutine(MainCicle_C());
    }

    private IEnumerator MainCicle_C()
    {
        yield return new WaitUntil(()=> waitForGuide);
        if (breakCicle) yield break;
        SetSprite(save1);
        // Random.Range with floats includes both ends, so with the defaults the save1 phase lasts
        // 2 to 6 s.
        yield return new WaitForSeconds(saveTimeMin + Random.Range(0, dispersion));
        if (breakCicle) yield break;
        SetSprite(save2);
        if (breakCicle) yield break;
        // save2 holds for a fixed 3 s before the unsave window opens.
        yield return new WaitForSeconds(3);
        unsave = true;
        SetSprite(unsave1);
        // If a loss happened during the 3 s wait, unsave is cleared again and the loop ends.
        if (breakCicle)
        {
            unsave = false;
            yield break;
        }
        yield return new WaitForSeconds(unsaveTime);
        unsave = false;
        // Restarts as a fresh coroutine instead of looping, so each cycle waits on waitForGuide
        // again.
        StartCoroutine(MainCicle_C());
    }

    private void Update()
    {
        if (!waitForGuide)
            return;
        if(breakCicle)
        {
            phoneCall.Stop();
            return;
        }
        // The countdown runs outside the unsave window too. With timerMax 10, a finger breaks
        // every 10 s unless UpdateTimer is called.
        timer -= Time.deltaTime;
        if(unsave)
        {
            if (CameraController.Singleton.IsLookAtPiano())
            {
                if (Clue.Singleton.isShowing)
                    Lose("clue");
            }
        }

        if (timer < 0f)
        {
            timer = timerMax;
            Hand.Singleton.BreakFinger();
        }
        timerImage.fillAmount = timer / timerMax;
    }

    public void SetSprite(Sprite sprite)
    {
        if (breakCicle) return;
        spriteRenderer.sprite = sprite;
        spriteRendererPad.sprite = sprite;
    }

    public void UpdateTimer()
    {
        timer = timerMax;
    }

    public void Lose(string reason)
    {
        StartCoroutine(Lose_C(reason));
    }

    private IEnumerator Lose_C(string reason)
    {
        // Set before the first yield, so Update returns early on the next frame and does not start
        // Lose again.
        breakCicle = true;
        CameraController.Singleton.block = true;
        UICanvasController.Instance.blockChange = true;
        // Realtime waits keep the sequence running even when timeScale is 0.
        yield return new WaitForSecondsRealtime(1);
        spriteRenderer.sprite = angry;
        spriteRendererPad.sprite = angry;
        CameraController.Singleton.LookAtAngle(CameraController.Singleton.upAngle);
        yield return new WaitForSecondsRealtime(2);
        UICanvasController.Instance.SetActiveCanvas_IgnoreBlock("Lose");
        // Any reason other than "clue" or "fingers" leaves the loseReason text unchanged.
        switch(reason)
        {
            case "clue":
                if(loseToClueCount == 0)
                    loseReason.text = "Учитель увидел, как вы смотрели на шпору!\n В следущий раз смотрите за ним.";
                else
                    loseReason.text = "Учитель увидел, как вы смотрели на шпору!\n Возможно, после разговора по телефону она снова начинает за вами следить.";
                loseToClueCount++; 
                break;
            case "fingers":
                if(loseFingers == 0)
                loseReason.text = "Учитель сломал вам все пальцы.\n Старайтесь не ошибаться и нажимать клавиши вовремя.";
                else
                    loseReason.text = "Учитель сломал вам все пальцы.\n Правильная комбинация клавиш находится на шпоре.\n Чтобы достать её, зажмите правую кнопку мышки.";
                loseFingers++;
                break;
        }
    }
}
