/*
 * Keeps a UI element inside a canvas rectangle every frame. Awake records the element's starting
 * anchored position, and Update clamps the canvas-local position derived from that start so the
 * whole rect stays within the canvas.
 */
using UnityEngine;

public class ClampInCanvas : MonoBehaviour
{
    public RectTransform canvasRect;
    public RectTransform rectTransform;
    public Vector2 startPos;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;
    }

    private void Update() {
        ClampToCanvas();
    }

    public Vector2 ClampV2(Vector2 pos, Vector2 min, Vector2 max) {
        return new Vector2(Mathf.Clamp(pos.x, min.x, max.x), Mathf.Clamp(pos.y, min.y, max.y));
    }

    public void ClampToCanvas() {
        Vector2 canvasSize = canvasRect.rect.size;
        Vector2 spriteSize = rectTransform.rect.size;
        Vector2 halfCanvasSize = canvasSize * 0.5f;
        Vector2 halfSpriteSize = spriteSize * 0.5f;
        // The bounds assume a centred canvas origin: a 1920x1080 canvas and a 200x100 element give
        // x in [-860, 860] and y in [-490, 490].
        Vector2 minPosition = -halfCanvasSize + halfSpriteSize;
        Vector2 maxPosition = halfCanvasSize - halfSpriteSize;

        Vector2 currentPosition = GetPositionRelativeToCanvas();

        Vector2 clampedPosition = ClampV2(currentPosition, minPosition, maxPosition);

        SetPositionRelativeToCanvas(clampedPosition);
    }

    private Vector2 GetPositionRelativeToCanvas() {
        
        // Resetting to startPos first means each frame clamps the starting position, not wherever
        // the element was moved.
        rectTransform.anchoredPosition = startPos;

        Vector2 localPosition;
        
        // A null camera treats both conversions as screen-space overlay.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, RectTransformUtility.WorldToScreenPoint(null, rectTransform.position), null, out localPosition);

        return localPosition;
    }

    private void SetPositionRelativeToCanvas(Vector2 position) {
        Vector3 worldPosition = canvasRect.TransformPoint(position);
        rectTransform.position = worldPosition;
    }
}
