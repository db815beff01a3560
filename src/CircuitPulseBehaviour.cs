/*
 * Moves a pulse along an ordered list of circuit nodes. Each frame it checks whether it sits
 * exactly on the current node, then either destroys itself at an END node or tweens linearly
 * toward the next node.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircuitPulseBehaviour : MonoBehaviour {

    public List<CircuitNodeBehaviour> nodes = new List<CircuitNodeBehaviour>();
    public float speed = 3.0f;
    protected int currentIndex;

    protected bool started;

	// Update is called once per frame
	void Update ()
    {
        if (currentIndex < nodes.Count)
        {
            CircuitNodeBehaviour node = nodes[currentIndex];
            // The comparison is exact, so the next tween starts only once the pulse lands on the
            // node's position. The first match is node 0, which is where the controller spawns the
            // pulse.
            if (transform.position == node.transform.position)
            {
                HandleNodeBehaviour(node);
            }
        }
	}

    void HandleNodeBehaviour(CircuitNodeBehaviour node)
    {
        switch (node.type)
        {
            case CircuitNodeBehaviour.NODE_TYPE.END:
                Destroy(gameObject);
                break;
            default:
                GoToNextNode();
                break;
        }
    }

    public void GoToNextNode()
    {
        currentIndex++;
        // Past the last node no tween is started, and Update stops checking because currentIndex
        // now equals nodes.Count.
        if (currentIndex < nodes.Count)
        {
            CircuitNodeBehaviour node = nodes[currentIndex];
            iTween.MoveTo(this.gameObject, iTween.Hash("position", node.transform.position, "speed", speed, "easetype", iTween.EaseType.linear));
        }
            
    }

    public void Activate(List<CircuitNodeBehaviour> circuitNodes, float pulseMovementSpeed, float pulseScaleSpeed)
    {
        nodes = circuitNodes;
        speed = pulseMovementSpeed;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 0.5f, "looptype", iTween.LoopType.pingPong, "time", pulseScaleSpeed));
    }
}
