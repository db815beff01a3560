// Stand-in for QCAR's VirtualButtonBehaviour: only named by IVirtualButtonEventHandler, so it is empty.
using UnityEngine;

public class VirtualButtonBehaviour : MonoBehaviour
{
}
