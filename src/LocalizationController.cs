/*
 * Switches the Unity Localization locale from a saved integer index and broadcasts the change
 * through the static OnLanguageChange action. Awake subscribes this instance and reapplies the
 * PlayerPrefs language, restoring the stored choice at startup. GetTranslate looks strings up by
 * table and key.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class LocalizationController : MonoBehaviour
{
    public static Action OnLanguageChange;

    public TMP_Dropdown dropdown;

    public static string GetTranslate(string fileKey, string key)
    {
        try
        {
            // Any exception during the lookup returns table name and key joined, so "Menu" plus
            // "Play" gives "MenuPlay".
            return LocalizationSettings.StringDatabase.GetTable(fileKey)[key].Value;
        }
        catch
        {
            return fileKey + key;
        }
    }

    public static void ChangeLanguage(int languageId)
    {
        string locale = "en";
        // Unknown indexes fall back to en, but the raw index is still saved.
        switch(languageId)
        {
            case 0: locale = "en"; break;
            case 1: locale = "ru"; break;
            case 2: locale = "es"; break;
        }
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(locale);
        PlayerPrefs.SetInt("language", languageId);
        UpdateLocale();
    }

    public static void UpdateLocale()
    {
        OnLanguageChange();
    }

    public void UpdateDropDown()
    {
        _ = LocalizationSettings.SelectedLocale.ToString() == "Russian (ru)";
    }

    private void Awake()
    {
        OnLanguageChange += UpdateDropDown;
        ChangeLanguage(PlayerPrefs.GetInt("language"));
    }

    private void OnDestroy()
    {
        OnLanguageChange -= UpdateDropDown;
    }
}
