/*
 * Each time this object's ParticleEmitter reports a collision, its live particles are scanned. For
 * each one whose velocity compares equal to zero, one splash particle is emitted at its position
 * on splashEmitter, with size 1, energy 2 and colour white.
 */
using UnityEngine;

public class RainBehaviour : MonoBehaviour {

    public ParticleEmitter splashEmitter;

    private ParticleEmitter sprinklerEmitter;

	// Use this for initialization
	void Start () 
    {
        // Start must run before any collision, because until then sprinklerEmitter is null.
        sprinklerEmitter = this.GetComponent<ParticleEmitter>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnParticleCollision(GameObject other) 
    {
        print(name);

        Particle[] particles = sprinklerEmitter.particles;
        
        print("particles: " + particles.Length);
        
        foreach (Particle particle in particles) 
        {
            print("particles: " + particle.velocity);
            if (particle.velocity == new Vector3(0f, 0f, 0f))
            {
                splashEmitter.Emit(particle.position, Vector3.zero, 1.0f, 2.0f, Color.white);
            }
        }
    }
}
