/*
 * Registers itself in the static Instance on Awake, shows only the canvas whose name matches and
 * hides the rest, and plays UI clips from its list by name.
 */
using UnityEngine;

/// <summary>
/// Shows one of its canvases by name and plays the UI clips.
/// </summary>
public class UICanvasController : MonoBehaviour
{
    public static UICanvasController Instance;

    public bool blockChange;

    [SerializeField] private GameObject[] canvases;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] buttonSounds;

    private void Awake()
    {
        Instance = this;
    }

    public void SetActiveCanvas_IgnoreBlock(string name)
    {
        foreach (GameObject canvas in canvases)
            canvas.SetActive(canvas.name == name);
    }

    public void PlayButtonSound(string name)
    {
        foreach (AudioClip clip in buttonSounds)
        {
            if (clip.name == name)
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }
}
