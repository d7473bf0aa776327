/*
 * Turns the camera between the downAngle and upAngle presets while held input buttons ask for
 * them. It also reports whether the view is nearer downAngle, which Clue and Granny treat as
 * looking at the piano. Singleton exposes the camera to other scripts, block freezes input, and
 * lookCoroutine stops a second turn from starting while one is running.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController Singleton;

    public Vector2 downAngle = new Vector2(45f, 0);
    public Vector2 upAngle = new Vector2(0, 90);
    [SerializeField] private float duration = .5f;
    [SerializeField] private float tolerance = 5f;

    private bool rotateBlocker;
    [SerializeField] private float elapsed = 0;
    public bool block;
    public bool lookCoroutine;

    private void Awake()
    {
        Singleton = this;
    }

    public IEnumerator LookAtAngle_C(Vector2 angle)
    {
        lookCoroutine = true;

        float startX = transform.eulerAngles.x;
        float startY = transform.eulerAngles.y;

        // Euler angles come back in 0..360. Shifting values above 180 into -180..180 keeps the
        // interpolation from spinning the long way round, so 350 becomes -10.
        if (startX > 180f) startX -= 360f;
        if (startY > 180f) startY -= 360f;

        float targetX = angle.x;
        float targetY = angle.y;

        if (targetX > 180f) targetX -= 360f;
        if (targetY > 180f) targetY -= 360f;

        float deltaX = Mathf.DeltaAngle(startX, targetX);
        float deltaY = Mathf.DeltaAngle(startY, targetY);

        float duration = .5f;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float t = Mathf.Clamp01(elapsed / duration);
            // Smoothstep easing, so the turn starts and ends slowly. For example, t=0.25 becomes
            // 0.156 and t=0.5 stays 0.5.
            t = t * t * (3f - 2f * t);

            float lerpedX = startX + deltaX * t;
            float lerpedY = startY + deltaY * t;

            transform.rotation = Quaternion.Euler(lerpedX, lerpedY, transform.eulerAngles.z);
            yield return null;
        }

        // Snaps to the exact target so that frame-time rounding leaves no leftover offset.
        transform.rotation = Quaternion.Euler(angle.x, angle.y, transform.eulerAngles.z);
        lookCoroutine = false;
    }


    public void LookAtAngle(Vector2 angle)
    {
        if (lookCoroutine) return;
        StartCoroutine(LookAtAngle_C(angle));
    }

    public void Update()
    {
        if (block) return;
        if (Input.GetButton("See up"))
        {
            LookAtAngle(upAngle);
        }
        if (Input.GetButton("See down"))
        {
            LookAtAngle(downAngle);
        }
    }

    public bool IsLookAtPiano()
    {
        float currentX = transform.eulerAngles.x;
        if (currentX > 180f) currentX -= 360f;

        float targetDown = downAngle.x;
        float targetUp = upAngle.x;

        if (targetDown > 180f) targetDown -= 360f;
        if (targetUp > 180f) targetUp -= 360f;

        // Within tolerance of either preset, that preset decides; otherwise the nearer one wins.
        // For example, pitch 30 is 15 from down (45) and 30 from up (0), so the result is true.
        if (Mathf.Abs(Mathf.DeltaAngle(currentX, targetDown)) <= tolerance)
            return true;
        if (Mathf.Abs(Mathf.DeltaAngle(currentX, targetUp)) <= tolerance)
            return false;

        return Mathf.Abs(Mathf.DeltaAngle(currentX, targetDown)) < Mathf.Abs(Mathf.DeltaAngle(currentX, targetUp));
    }


}
