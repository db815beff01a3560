/*
 * Simulates a fire that particles can put out. Each particle collision takes one point of health,
 * health regrows over time toward maxhealth, and the fire and smoke emitters shrink in proportion
 * to what remains. Nerds touching the trigger are told they met fire on entry and on every physics
 * step they stay.
 */
using UnityEngine;

public class FireBehaviour : MonoBehaviour {
    public float maxhealth = 10.0f;
    public float healthvel = 1.0f;
    private float health;

    public ParticleEmitter fireEmitter;
    public ParticleEmitter smokeEmitter;
   	public ParticleEmitter steamEmitter;

    private float minfireemission;
    private float maxfireemission;
    private float minfirescale;
    private float maxfirescale;

    private float minsmokeemission;
    private float maxsmokeemission;
    private float minsmokescale;
    private float maxsmokescale;
	
	// Use this for initialization
	void Start () {
        health = maxhealth;

        //starting values
        minfireemission = fireEmitter.minEmission;
        maxfireemission = fireEmitter.maxEmission;
        minfirescale = fireEmitter.minSize;
        maxfirescale = fireEmitter.maxSize;

        minsmokeemission = smokeEmitter.minEmission;
        maxsmokeemission = smokeEmitter.maxEmission;
        minsmokescale = smokeEmitter.minSize;
        maxsmokescale = smokeEmitter.maxSize;
    }

    void Update() {
        // The check comes before the addition, so health can pass maxhealth by at most one frame's
        // gain, and the ratio may briefly exceed 1.
        if (health < maxhealth) {
            health += Time.deltaTime * healthvel;
        }

        // With maxhealth 10 and health 5, the ratio is 0.5, which halves emission rates and sizes;
        // the Max floors keep a faint fire and smoke even at zero health.
        float hRatio = health / maxhealth;

        fireEmitter.minEmission = Mathf.Max(0.5f, minfireemission * hRatio);
        fireEmitter.maxEmission = Mathf.Max(0.5f, maxfireemission * hRatio);
        fireEmitter.minSize = Mathf.Max(0.1f, minfirescale * hRatio);
        fireEmitter.maxSize = Mathf.Max(0.1f, maxfirescale * hRatio);

        smokeEmitter.minEmission = Mathf.Max(0.25f, minsmokeemission * hRatio);
        smokeEmitter.maxEmission = Mathf.Max(0.25f, maxsmokeemission * hRatio);
        smokeEmitter.minSize = Mathf.Max(0.1f, minsmokescale * hRatio);
        smokeEmitter.maxSize = Mathf.Max(0.1f, maxsmokescale * hRatio);
    }

    void OnTriggerEnter(Collider other) {
        NerdBehaviour n = other.GetComponent<NerdBehaviour>();
        if (n != null) {
            n.FireEncountered();
        }
    }

    void OnTriggerStay(Collider other) {
        NerdBehaviour n = other.GetComponent<NerdBehaviour>();
        if (n != null) {
            n.FireEncountered();
        }
    }

    void OnParticleCollision() {
        print("PARTICLE COLLIDE");
        health--;
        if (health <= 0) {
            steamEmitter.Emit(5);
            // The object is removed three seconds later so the steam burst can play, while
            // removing this component at once stops regrowth and further hits.
            Destroy(gameObject, 3);
            Destroy(this);
        }
    }

}
