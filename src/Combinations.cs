/*
 * Serializable data for one route: ordered button-and-pedal steps, a main-route flag and the
 * route's own wrong and win events.
 */
using UnityEngine;

[System.Serializable]
public class Combinations {
    [SerializeField] ButtonCombination[] combination;
    public int Length => combination.Length;
    public bool mainRoute;

    public UnityEngine.Events.UnityEvent onWrong, onWin;

    public ButtonCombination this[int index] {
        get => combination[index];
        set => combination[index] = value;
    }
}
