using UnityEngine;

/// <summary>
/// An interface that provides an event handler that is called when the associated
/// Trackable changes its tracking status.
/// </summary>
/// @ingroup QCAR_MANAGER_API
public interface ITrackableEventHandler
{
    /// <summary>
    /// Implements this method to receive trackable change events
    /// Use the status parameter to determine threshold.
    /// </summary>
    /// @note Example of detection threshold.
    ///
    /// if (previousStatus == TrackableBehaviour.Status.NOT_FOUND &&
    ///     (newStatus == TrackableBehaviour.Status.DETECTED || 
    ///      newStatus == TrackableBehaviour.Status.TRACKED  || 
    ///      newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED))
    /// {
    ///     // Trackable is found, do something about it
    /// }
    /// else if ((previousStatus == TrackableBehaviour.Status.DETECTED    ||
    ///           previousStatus == TrackableBehaviour.Status.TRACKED     ||
    ///           previousStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) &&
    ///           newStatus == TrackableBehaviour.Status.NOT_FOUND)
    /// {
    ///     // Trackable is lost, do something about it
    /// }
    /// 
    /// @param previousStatus The previous status of the Trackable
    /// @param newStatus      The new status of the Trackable
    void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus);
}
