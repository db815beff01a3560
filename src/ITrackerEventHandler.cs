/// <summary>
/// An interface that provides an event handler that is called once the Tracker
/// has updated tracking data in the given frame.
/// </summary>
/// @ingroup QCAR_MANAGER_API
public interface ITrackerEventHandler
{
    /// <summary>
    /// Implements this method to get a callback once the trackers are updated
    /// and was tracking in the given frame, including the pose information.
    /// </summary>
    void OnTrackablesUpdated();
}
