/// <summary>
/// An interface that provides an event handler that is invoked when a
/// virtual button is pressed or release.
/// </summary>
/// @ingroup QCAR_MANAGER_API
/// @sa VirtualButtonBehaviour
public interface IVirtualButtonEventHandler
{
    /// <summary>
    /// Event handler for button pressed events. Called when a VirtualButton
    /// is pressed.
    /// </summary>
    /// @param vb The VirtualButton that was pressed
    void OnButtonPressed(VirtualButtonBehaviour vb);

    /// <summary>
    /// Event handler for button released events. Called when a VirtualButton
    /// is released.
    /// </summary>
    /// @param vb The VirtualButton that was released
    void OnButtonReleased(VirtualButtonBehaviour vb);
}
