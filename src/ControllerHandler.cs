/*
 * Registers the most recently awakened instance as a static singleton, which Shared() returns and
 * which is null before any Awake.
 */
using UnityEngine;

public class ControllerHandler : MonoBehaviour
{
    private static ControllerHandler instance;

    private void Awake()
    {
        ControllerHandler.instance = this;
    }

    public static ControllerHandler Shared()
    {
        return ControllerHandler.instance;
    }
}
