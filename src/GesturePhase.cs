/*
 * Declares five gesture phases: began, moved, stationary, ended and canceled.
 */
using UnityEngine;

public enum GesturePhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled
}
