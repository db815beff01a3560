/*
 * A base class for switches, holding their on and off materials, isOn, a contact count and the
 * circuits they drive. ToggleCircuits flips each circuit by its own isActivated, so circuits that
 * were in mixed states swap with each other rather than lining up. ActivateCircuits and
 * DeactivateCircuits set every circuit alike. None of these helpers touch isOn or the materials.
 */
using UnityEngine;

public class SwitchBehaviour : MonoBehaviour
{
    public Material onMaterial;

    public Material offMaterial;

    public bool isOn;

    public int contactCount;

    public CircuitryControllerBehaviour[] circuits;

    protected void ToggleCircuits()
    {
        foreach (CircuitryControllerBehaviour circuit in circuits)
        {
            if (circuit.isActivated)
            {
                circuit.Deactivate();
            }
            else
            {
                circuit.Activate();
            }
        }
    }

    protected void ActivateCircuits()
    {
        foreach (CircuitryControllerBehaviour circuit in circuits)
        {
            circuit.Activate();
        }
    }

    protected void DeactivateCircuits()
    {
        foreach (CircuitryControllerBehaviour circuit in circuits)
        {
            circuit.Deactivate();
        }
    }
}
