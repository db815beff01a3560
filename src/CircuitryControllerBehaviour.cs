/*
 * Runs a circuit's on/off state. Awake hooks SendPulse to the timer's completion and starts
 * deactivated, and Activate recolors the children and fires a pulse at once. Each SendPulse
 * restarts the timer, so pulses repeat every pulseTime until Deactivate stops the timer and
 * destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircuitryControllerBehaviour : MonoBehaviour {


    public List<CircuitNodeBehaviour> nodes = new List<CircuitNodeBehaviour>();

    public float pulseMovementSpeed = 2.0f;
    public float pulseScaleSpeed = 0.5f;
    public float pulseTime = 1.0f;

    public Color deactivatedColor = Color.gray;
    public Color activatedColor = Color.green;

    protected List<GameObject> pulses = new List<GameObject>();

    public GameObject pulsePrefab;

    public bool isActivated;

    protected SimpleTimer pulseTimer;

	// Use this for initialization
	void Awake () {
        pulseTimer = new SimpleTimer();
        pulseTimer.onComplete += SendPulse;

        Deactivate();
	}

    public void SendPulse(SimpleTimer t)
    {
        // Needs at least one node. The pulse starts on nodes[0], which is the first node the pulse
        // checks.
        GameObject pulseObj = (GameObject)Instantiate(pulsePrefab, nodes[0].transform.position, nodes[0].transform.rotation);
        pulseObj.GetComponent<CircuitPulseBehaviour>().Activate(nodes, pulseMovementSpeed, pulseScaleSpeed);
        // Parenting makes the pulse a child, so Deactivate finds it and the color loops in
        // Activate and Deactivate reach it too.
        pulseObj.transform.parent = transform;
        pulseObj.renderer.material.SetColor("_Color", activatedColor);

        pulseTimer.Start(pulseTime);
    }
	
	// Update is called once per frame
	void Update () {
	    pulseTimer.Update(Time.deltaTime);
	}

    public void Activate()
    {
        isActivated = true;
        pulseTimer.Start(pulseTime);
        foreach (Transform t in transform)
        {
            // Every direct child must have a renderer, or this loop throws.
            t.renderer.material.SetColor("_Color", activatedColor);
        }
        SendPulse(null);
        

    }

    public void Deactivate()
    {
        isActivated = false;
        pulseTimer.Stop();
        CircuitPulseBehaviour[] pulses = GetComponentsInChildren<CircuitPulseBehaviour>(true);
        foreach (CircuitPulseBehaviour pulse in pulses)
            Destroy(pulse.gameObject);

        foreach (Transform t in transform)
        {
            t.renderer.material.SetColor("_Color", deactivatedColor);
        }
            
    }
    
}
