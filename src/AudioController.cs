/*
 * Maps a UI scrollbar onto the AudioMixer exposed parameter named by soundGroupName and saves the
 * slider position in PlayerPrefs. Start restores the saved position, or seeds 0.8 on first run,
 * and then applies it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour
{
    public string soundGroupName;
    public Scrollbar scrollbar;
    public AudioMixer audioMixer;

    public void Start()
    {
        if(PlayerPrefs.GetInt(soundGroupName + "_isChanged") != 1)
        {
            PlayerPrefs.SetInt(soundGroupName + "_isChanged", 1);
            PlayerPrefs.SetFloat(soundGroupName, 0.8f);
            scrollbar.value = 0.8f;
        }
        else
        {
            scrollbar.value = PlayerPrefs.GetFloat(soundGroupName);
        }

        SetSoundLevel();
    }

    public void SetSoundLevel()
    {
        audioMixer.SetFloat(soundGroupName, GetRealSoundLevel(scrollbar.value));
        PlayerPrefs.SetFloat(soundGroupName, scrollbar.value);
    }

    public float GetRealSoundLevel(float scrollbarValue)
    {
        // Converts linear slider position to decibels: 0.8 gives about -1.9 dB and 1 gives 0 dB.
        // The 0.0001 floor gives -80 dB instead of taking the log of zero.
        return Mathf.Log10(Mathf.Max(scrollbarValue, 0.0001f)) * 20f;
    }
}
