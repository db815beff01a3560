// Stand-in for QCAR's ImageTargetBehaviour: a trackable image target, driven by the host like any TrackableBehaviour.
public class ImageTargetBehaviour : TrackableBehaviour
{
}
