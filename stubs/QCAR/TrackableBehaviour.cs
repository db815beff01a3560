// Stand-in for QCAR's TrackableBehaviour: the host reports the tracking status that the AR camera tracker would.
using System.Collections.Generic;
using UnityEngine;

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED
	}

	protected Status status = Status.UNKNOWN;
	List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public Status CurrentStatus
	{
		get { return status; }
	}

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		if (handler != null && !handlers.Contains(handler))
			handlers.Add(handler);
	}

	/// <summary>The tracker's report (the host's to call): a change of status is told to each registered handler.</summary>
	public void OnTrackerUpdate(Status newStatus)
	{
		if (newStatus == status)
			return;
		Status previous = status;
		status = newStatus;
		foreach (ITrackableEventHandler handler in handlers.ToArray())
			handler.OnTrackableStateChanged(previous, newStatus);
	}
}
