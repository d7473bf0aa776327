/*
 * Crossfades background music through one AudioSource. SetMusic cancels any fade in progress and
 * ramps volume down at 1 per second. It then swaps and plays the new clip and ramps the volume
 * back up to 1.
 */
using System.Collections;
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController Instance;

    public AudioSource audioSource;

    public void Awake()
    {
        Instance = this;
    }

    public void SetMusic(AudioClip audioClip)
    {
        // Stopping first keeps two fades from fighting over the volume.
        StopAllCoroutines();
        StartCoroutine(AudioScaler(audioClip));
    }

    public IEnumerator AudioScaler(AudioClip audioClip)
    {
        //reduice
        while (audioSource.volume > 0)
        {
            audioSource.volume -= Time.deltaTime;
            yield return null;
        }

        //change and increase
        audioSource.clip = audioClip;
        audioSource.Play();
        while (audioSource.volume < 1)
        {
            audioSource.volume += Time.deltaTime;
            yield return null;
        }
    }
}
