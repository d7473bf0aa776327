/*
 * Moves the player's hand over the piano. Mouse movement slides it within a box on X and Z, and
 * holding the left button raycasts downward to press the key beneath. Awake publishes the
 * Singleton, restores the sensitivity saved in PlayerPrefs and registers the blocking conditions,
 * paused time and no lives left. BreakFinger spends a life, flashes an overlay and advances the
 * hand sprite. With onlyScroll set, the component only serves the sensitivity slider.
 */
using UnityEngine;
using UnityEngine.Events;
using Cucumber.SL1.LogicCollection;

public class Hand : MonoBehaviour {
    public static Hand Singleton;
    [SerializeField] private float sensative = 10;
    [SerializeField] private float elastic = 10;
    [SerializeField] public UnityEvent onLose;
    public Blocker blocker = new Blocker();

    [SerializeField] private bool onlyScroll;

    public int lifeCount = 6;
    [SerializeField] private Transform rayecastPos;

    Vector3 targetPosition;
    Vector3 currentPosition;

    [SerializeField] private UnityEngine.UI.Scrollbar sensativeScroll;
    [SerializeField] private Transform clampBox;

    public Sprite[] handSprites;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteRendererPad;
    private int currentHandSprite;
    public CanvasGroup fingerBreakGroup;

    public UnityEvent onBrokeFinger;

    void Awake() {
        Singleton = this;

        sensativeScroll.value = PlayerPrefs.GetFloat("Hand sensative", 0.5f);
        SetSensative(sensativeScroll.value);

        // With onlyScroll set, sprite, position and blocker setup are skipped, and Update does
        // nothing.
        if (onlyScroll)
            return;

        SetSprite(handSprites[0]);

        currentPosition = transform.localPosition;
        targetPosition = currentPosition;

        blocker.AddListener(() => Time.timeScale == 0);
        blocker.AddListener(() => lifeCount <= 0);
    }

    void Update() {
        if (onlyScroll)
            return;

        // The overlay fades by one alpha unit per second, even while input is blocked.
        fingerBreakGroup.alpha -= Time.deltaTime;
        fingerBreakGroup.alpha = Mathf.Clamp01(fingerBreakGroup.alpha);

        if (blocker.GetState())
            return;
        // Input is also ignored while the camera is not looking at the piano.
        if (CameraController.Singleton.IsLookAtPiano() == false)
            return;

        if (Input.GetMouseButton(0)) {
            if (Physics.Raycast(rayecastPos.position, rayecastPos.up * -1, out RaycastHit hit, 10)) {
                if (hit.collider != null) {
                    if (hit.transform.TryGetComponent(out PianoButton button)) {
                        // PianoButton clears isPressed on mouse release, so holding the button
                        // over one key plays it only once.
                        if (button.isPressed == false) {
                            button.Play();
                        }
                    }
                }
            }
        }

        UpdateMove();
    }

    void UpdateMove() {
        float inputX = Input.GetAxis("Mouse X") * sensative;
        float inputZ = Input.GetAxis("Mouse Y") * sensative;

        targetPosition.x += inputX;
        targetPosition.z += inputZ;

        targetPosition = ClampInBox(targetPosition);

        // This smoothing does not depend on frame rate: with elastic 10 and a 0.016 s frame, t = 1
        // - e^-0.16 ≈ 0.15 of the remaining distance.
        float t = 1 - Mathf.Exp(-elastic * Time.deltaTime);
        currentPosition.x = Mathf.Lerp(currentPosition.x, targetPosition.x, t);
        currentPosition.z = Mathf.Lerp(currentPosition.z, targetPosition.z, t);

        currentPosition = ClampInBox(currentPosition);

        transform.localPosition = currentPosition;
    }

    public void SetSensative(float scrollAmount) {
        // Logarithmic mapping: slider 0.5 gives ln 1.5 * 0.25 ≈ 0.10 and slider 1 about 0.17. The
        // raw slider value is what gets saved.
        sensative = Mathf.Log(1 + scrollAmount) * 0.25f;

        PlayerPrefs.SetFloat("Hand sensative", scrollAmount);
    }

    Vector3 ClampInBox(Vector3 vector) {
        // The box's world position and lossy scale define its footprint. Only X and Z are clamped,
        // and Y is left as is.
        Vector3 dimensions = clampBox.lossyScale;
        Vector3 position = clampBox.position;

        float halfWidth = dimensions.x * 0.5f;
        float halfDepth = dimensions.z * 0.5f;

        float minX = position.x - halfWidth; 
        float maxX = position.x + halfWidth; 
        float minZ = position.z - halfDepth; 
        float maxZ = position.z + halfDepth; 

        vector.x = Mathf.Clamp(vector.x, minX, maxX);
        vector.z = Mathf.Clamp(vector.z, minZ, maxZ);

        return vector;
    }

    public void BreakFinger() {
        lifeCount--;
        // On the last life the overlay and sprite stay unchanged and only onLose fires.
        if (lifeCount <= 0) {
            onLose.Invoke();
            return;
        }

        fingerBreakGroup.alpha += 0.25f;

        currentHandSprite += 1;
        SetSprite(handSprites[currentHandSprite]);

        onBrokeFinger.Invoke();
    }

    private void SetSprite(Sprite sprite) {
        if (spriteRenderer == null || spriteRendererPad == null || sprite == null)
            return;

        spriteRenderer.sprite = sprite;
        spriteRendererPad.sprite = sprite;
    }
}
