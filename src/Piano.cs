/*
 * Tracks progress through the piano's key routes. Awake publishes the Singleton and numbers the
 * buttons by array index. PianoButton.Play calls PlayAndCheck, which compares the key and the held
 * pedals against the next step of the current combination and raises the matching events.
 * Finishing a main route starts the Win coroutine. Update animates the pedals and plays their
 * sound while the camera faces the piano.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Piano : MonoBehaviour
{
    public static Piano Singleton;
    public UnityEvent onRight, onWrong, onWin;

    public PianoButton[] buttons;

    [SerializeField] public List<Combinations> combinations;
    public int currentCombination, combinationElement;

    public Animator leftPedalAnimator, rightPedalAnimator;

    public void Awake() {
        Singleton = this;

        IndexAllButtons();
    }

    /// <summary>
    /// Switches to another route and restarts it from its first step.
    /// </summary>
    public void SetCombination(int combinationID) {
        currentCombination = combinationID;
        combinationElement = 0;
    }

    private void Update() {
        if (CameraController.Singleton.IsLookAtPiano() == false)
            return;

        if (leftPedalAnimator != null) {
            leftPedalAnimator.SetBool("Use", Input.GetButton("L"));

            if (Input.GetButtonDown("L"))
                UICanvasController.Instance.PlayButtonSound("pedal");
        }
        
        if (rightPedalAnimator != null) {
            rightPedalAnimator.SetBool("Use", Input.GetButton("R"));

            if (Input.GetButtonDown("R"))
                UICanvasController.Instance.PlayButtonSound("pedal");
        }
    }

    /// <summary>
    /// Once the current route is complete, every key counts as right and no events fire.
    /// </summary>
    public bool PlayAndCheck(int buttonID) {
        // Если выучена комбинация
        if (combinationElement >= combinations[currentCombination].Length)
            return true;
        
        ButtonCombination combination = new ButtonCombination();
        combination.buttonID = buttonID;
        // Pedal state is encoded as "L", "R", "LR" or an empty string for none, and it must match
        // the step exactly.
        if (Input.GetButton("L") && !Input.GetButton("R")) {
            combination.pedalName = "L";
        }
        else if (!Input.GetButton("L") && Input.GetButton("R")) {
            combination.pedalName = "R";
        }
        else if (Input.GetButton("L") && Input.GetButton("R")) {
            combination.pedalName = "LR";
        }
        else {
            combination.pedalName = "";
        }
        
        // Если совпали
        if (combinations[currentCombination][combinationElement] == combination) {
            // Progress advances only on a match. A wrong key leaves combinationElement where it
            // was.
            combinationElement++;

            // Если выучена комбинация
            if (combinationElement >= combinations[currentCombination].Length) {

                // Если основной маршрут
                if (combinations[currentCombination].mainRoute) {
                    Win();
                    onWin.Invoke();
                }

                // The route's own onWin fires for every route, main or not.
                combinations[currentCombination].onWin.Invoke();
                return true;
            }
            else {
                onRight.Invoke();
                return true;
            }
        }
        // Если провал
        else {
            // Если основной маршрут
            if (combinations[currentCombination].mainRoute) {
                // Only a main route raises the piano-wide onWrong.
                onWrong.Invoke();
            }

            return false;
        }
    }

    public void Win() {
        StartCoroutine(Win_C());
    }

    public IEnumerator Win_C() {
        Granny.Singleton.breakCicle = true;

        CameraController.Singleton.block = true;
        UICanvasController.Instance.blockChange = true;

        // Realtime waits keep the sequence running even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2);

        CameraController.Singleton.LookAtAngle(CameraController.Singleton.upAngle);

        yield return new WaitForSecondsRealtime(2);

        // The ignore-block variant is needed because blockChange was set above.
        UICanvasController.Instance.SetActiveCanvas_IgnoreBlock("Win");
    }
    
    private void IndexAllButtons() {
        for(int i = 0; i < buttons.Length; i++) {
            buttons[i].buttonID = i;
        }
    }
}
