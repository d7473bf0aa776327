/*
 * One piano key. Play reports its ID to Piano.PlayAndCheck, then plays the right or wrong clip and
 * the press animation. The static block flag stops every key at once.
 */
using UnityEngine;

[RequireComponent(typeof(Animator), typeof(AudioSource))]
public class PianoButton : MonoBehaviour {
    public static bool block;
    public int buttonID;

    [SerializeField] AudioClip rightSound, wrongSound;

    [SerializeField] AudioSource audioSource;
    [SerializeField] Animator animator;

    [HideInInspector] public bool isPressed;

    public void Update() {
        // Every key clears its flag on mouse release, which re-arms it for Hand's held-button
        // raycast.
        if (Input.GetMouseButtonUp(0))
            isPressed = false;
    }
 
    public void Play() {
        if (block == true)
            return;
            
        isPressed = true;

        if (Piano.Singleton.PlayAndCheck(buttonID)) {
            audioSource.clip = rightSound;
            audioSource.Play();
        }
        else {
            audioSource.clip = wrongSound;
            audioSource.Play();
        }

        animator.SetTrigger("press");
    }
}
