/*
 * Flips the global VHS setting and refreshes its label. It also refreshes on each enable, so the
 * text matches a setting changed elsewhere.
 */
using TMPro;
using UnityEngine;

public class VhsToggleButton : MonoBehaviour
{
    [SerializeField] TMP_Text label;

    void OnEnable()
    {
        UpdateLabel();
    }

    public void Toggle()
    {
        VhsEffect.Enabled = !VhsEffect.Enabled;
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (label != null)
            label.text = VhsEffect.Enabled ? "VHS эффект: вкл" : "VHS эффект: выкл";
    }
}
