/*
 * Tutorial step that completes once its delay has run out and Registry.isTracking is false, so the
 * player must lose tracking after the delay.
 */
using UnityEngine;

public class PlayerLosesTrackingTutorialObject : TutorialObjectBehaviour {
    public float delay = 1.0f;

    protected float delayTimer;
    
    public override void Initialize() {
        base.Initialize();

        gameObject.active = true;

        delayTimer = delay;
    }

    public override void Uninitialize() {
        base.Uninitialize();

        gameObject.active = false;
    }

    void Update() {
        if (!isInitialized) {
            return;
        }

        delayTimer -= Time.deltaTime;

        if (delayTimer <= 0 && !Registry.isTracking) {
            TriggerStepComplete();
        }
    }
}
