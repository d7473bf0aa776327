/*
 * Fades a button's label and image together by writing the same alpha to both every frame from
 * coroutines. Fade-in climbs 5 units per second, so it takes about 0.2 s. Fade-out drops 1 unit
 * per second after an optional delay and then raises onFadeOutEnd.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonColorController : MonoBehaviour
{
    public TMP_Text buttonText;
    public Image buttonImage;

    public void SetAlpha(float alpha)
    {
        Color color = buttonText.color;
        color.a = alpha;
        buttonText.color = color;

        color = buttonImage.color;
        color.a = alpha;
        buttonImage.color = color;
    }

    public void FadeIn()
    {
        StartCoroutine(FadeIn_C());
    }

    public IEnumerator FadeIn_C()
    {
        float alpha = 0;

        while(alpha < 1)
        {
            // Clamps to exactly 1, so the loop ends at full opacity instead of overshooting.
            alpha = (alpha + Time.deltaTime * 5) < 1 ? alpha + Time.deltaTime * 5 : 1;
            SetAlpha(alpha);
            yield return null;
        }
    }

    public void FadeOut(float delay) 
    {
        StartCoroutine(FadeOut_C(delay));
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOut_C(0f));
    }

    public IEnumerator FadeOut_C(float delay)
    {
        yield return new WaitForSeconds(delay);
        float alpha = 1;
        while (alpha > 0)
        {
            alpha = (alpha - Time.deltaTime) > 0 ? alpha - Time.deltaTime : 0;
            SetAlpha(alpha);
            yield return null;
        }
        onFadeOutEnd.Invoke();
    }

    public UnityEngine.Events.UnityEvent onFadeOutEnd;
}
