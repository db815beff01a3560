/*
 * Shared contract for controls that draw their own GUI and can be switched on or off.
 */
using UnityEngine;

public abstract class ControlBehaviour : MonoBehaviour {

    public abstract void DisplayGUI();

    public abstract void SetControlActive(bool val);

    public abstract void ToggleControlActive();
}
