/*
 * Persists a VHS on/off flag in PlayerPrefs, on by default, and mirrors it inverted into the
 * global shader float _VhsOff.
 */
using UnityEngine;

public static class VhsEffect
{
    const string PrefsKey = "VHS effect";
    static readonly int VhsOffId = Shader.PropertyToID("_VhsOff");

    public static bool Enabled
    {
        get => PlayerPrefs.GetInt(PrefsKey, 1) == 1;
        set
        {
            PlayerPrefs.SetInt(PrefsKey, value ? 1 : 0);
            Apply();
        }
    }

    /// <summary>
    /// Runs before the first scene loads, so shaders get the saved setting from the start.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void Apply()
    {
        Shader.SetGlobalFloat(VhsOffId, Enabled ? 0f : 1f);
    }
}
