/*
 * Fills a TextMeshPro label from the Unity Localization string database when the object is enabled
 * and whenever LocalizationController reports a language change. The handler is subscribed in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;

public class TextLocalizator : MonoBehaviour {
    [SerializeField] TMP_Text _targetText;

    [SerializeField] public KeySerializeType _keySerializeType;
    [System.Serializable]
    public enum KeySerializeType { key, fileKey }
    public string key;
    public string fileKey;

    void Awake() {
        LocalizationController.OnLanguageChange += OnLanguageChange;
    }
    void OnDestroy() {
        LocalizationController.OnLanguageChange -= OnLanguageChange;
    }
    void OnEnable() {
        Localizate();
    }
    public void OnLanguageChange() {
        Localizate();
    }

    public void Localizate() {
        if (key == string.Empty)
            return;

        // In key mode the lookup reads from "defaultTable". In fileKey mode the fileKey field
        // names the table.
        string tableKey = "defaultTable";

        switch (_keySerializeType) {
            case KeySerializeType.key: tableKey = "defaultTable"; break;
            case KeySerializeType.fileKey: tableKey = fileKey; break;
        }

        AsyncOperationHandle<string> op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(tableKey, key);
        // The text is set when the lookup completes. If the lookup fails, the label keeps its
        // previous contents.
        op.Completed += (op) => {
            if (op.Status == AsyncOperationStatus.Succeeded) {
                _targetText.text = op.Result;
            }
        };
    }
}
