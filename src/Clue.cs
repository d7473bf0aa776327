/*
 * Slides the clue object toward showPos while the right mouse button is held and the camera faces
 * the piano, and toward hidePos otherwise, at speed units per second. isShowing holds the public
 * state, and block freezes the clue in place.
 */
using UnityEngine;

public class Clue : MonoBehaviour
{
    public static Clue Singleton;

    public Transform clueObject;
    public Transform hidePos;
    public Transform showPos;

    public float speed;
    public bool isShowing;

    public bool block;

    public void Awake()
    {
        Singleton = this;
    }

    private void Update()
    {
        if (block)
            return;

        bool isShow = Input.GetMouseButton(1) && CameraController.Singleton.IsLookAtPiano();

        if (isShow && !isShowing)
            isShowing = true;
        else if(!isShow && isShowing)
            isShowing = false;

        Transform targetTransform = isShowing ? showPos : hidePos;

        clueObject.position = Vector3.MoveTowards(clueObject.position, targetTransform.position, speed * Time.deltaTime);
    }
}
