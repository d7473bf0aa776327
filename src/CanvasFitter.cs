/*
 * Sizes a UI element every frame, in edit mode too, so it keeps its sprite's aspect ratio while
 * filling its parent's width or height minus a padding on each side. Start caches the
 * RectTransform, Image and parent RectTransform. LateUpdate calls UpdateSize, which takes the
 * ratio from GetSpriteSize and writes sizeDelta and anchoredPosition.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CanvasFitter : MonoBehaviour {
    public enum FitMode { FitWidth, FitHeight }
    public FitMode fitMode;

    [Range(0f, 0.5f)]
    public float paddingPercent;

    private RectTransform rectTransform;
    private UnityEngine.UI.Image imageComponent;
    private Transform parentTransform;
    private RectTransform parentRectTransform;

    private void Start() {
        InitializeComponents();
    }

    private void LateUpdate() {
        UpdateSize();
    }

    private void InitializeComponents() {
        rectTransform = GetComponent<RectTransform>();
        imageComponent = GetComponent<UnityEngine.UI.Image>();
        parentTransform = transform.parent;

        if (parentTransform != null) {
            parentRectTransform = parentTransform.GetComponent<RectTransform>();
        }
        else {
            Debug.LogError("У объекта нет родителя с RectTransform!", gameObject);
        }
    }

    private void UpdateSize() {
        // If either reference is missing, the cache is rebuilt, and the frame is skipped if it is
        // still missing.
        if (rectTransform == null || parentRectTransform == null) {
            InitializeComponents();
            if (rectTransform == null || parentRectTransform == null) return;
        }

        // Padding comes off both sides: a 1000-wide parent with paddingPercent 0.1 gives 1000 *
        // 0.8 = 800.
        float containerWidth = parentRectTransform.rect.width * (1 - paddingPercent * 2);
        float containerHeight = parentRectTransform.rect.height * (1 - paddingPercent * 2);

        Vector2 spriteSize = GetSpriteSize();
        // A zero or negative size would leave the ratio undefined, so the previous size is kept.
        if (spriteSize.x <= 0 || spriteSize.y <= 0) return;

        float spriteRatio = spriteSize.x / spriteSize.y;
        Vector2 newSize;

        // FitWidth turns a 200x100 sprite (ratio 2) in an 800-wide container into 800x400;
        // FitHeight fixes the height and derives the width.
        if (fitMode == FitMode.FitWidth) {
            float targetWidth = containerWidth;
            float targetHeight = targetWidth / spriteRatio;
            newSize = new Vector2(targetWidth, targetHeight);
        }
        else {
            float targetHeight = containerHeight;
            float targetWidth = targetHeight * spriteRatio;
            newSize = new Vector2(targetWidth, targetHeight);
        }

        rectTransform.sizeDelta = newSize;

        // Offsets by one padding, e.g. (100, 50) for a 1000x500 parent at 0.1.
        rectTransform.anchoredPosition = new Vector2(
            parentRectTransform.rect.width * paddingPercent,
            parentRectTransform.rect.height * paddingPercent
        );
    }

    private Vector2 GetSpriteSize() {
        if (imageComponent != null && imageComponent.sprite != null) {
            return new Vector2(
                imageComponent.sprite.rect.width,
                imageComponent.sprite.rect.height
            );
        }
        // Without a sprite, the current size supplies the ratio, so the existing proportions are
        // kept.
        return rectTransform.sizeDelta;
    }
}
