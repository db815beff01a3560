/*
 * Moves an object by alternating timed move and rest phases. While moving, it faces a heading,
 * pushes its rigidbody along it, and casts a short ray ahead that reflects the heading off walls
 * and obstacles. A move lasts moveTime ± moveRandom seconds (3–5 by default), and each rest lasts
 * breakTime ± breakRandom (1.5–2.5), ending with a new random heading. The owner must call
 * HandleWander every frame, because all timers advance only through it.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class WanderBehaviour : MonoBehaviour
{

	public int wanderRange = 20;
    public int assignedForce = 20;

	protected Vector3 wayPoint;
	
    private static Vector3 rayoffset = new Vector3(0.0f, 0.25f, 0.0f);
    public float hitRange = 1.25f;
	public float waitTime = 2.0f;
	protected PulsorBehaviour pulsor;
	protected LevelLoaderBehaviour levelLoaderBehaviour;
	
	protected Vector3 dir;

    protected SimpleTimer raycastTimer = new SimpleTimer();
	public float rayTime = 1.5f;
    private bool doRayCast = true;

    protected SimpleTimer moveTimer = new SimpleTimer();
    public float moveTime = 4f;
    public float moveRandom = 1f;

    protected SimpleTimer breakTimer = new SimpleTimer();
    public float breakTime = 2f;
    public float breakRandom = 0.5f;

    private bool bMoveOrBreak = true;

    /// <summary>
    /// The layers are distinct bits, so adding them gives the same mask as a bitwise OR.
    /// </summary>
    private int collisionMask = (1 << Registry.wall_layer) + (1 << Registry.obstacle_layer);

	void Start ()
	{
		this.wayPoint = new Vector3();
        pickRandomWayPoint();
        raycastTimer.onComplete = this.StartRayCasting;
        moveTimer.onComplete = this.OnMoveComplete;
        breakTimer.onComplete = this.OnBreakComplete;
        moveTimer.Start(moveTime + Random.Range(-moveRandom, moveRandom));
	}

    protected void OnBreakComplete(SimpleTimer timer)
    {
        pickRandomWayPoint();
        moveTimer.Start(moveTime + Random.Range(-moveRandom, moveRandom));
        bMoveOrBreak = true;
    }

	protected void OnMoveComplete(SimpleTimer timer)
    {
        breakTimer.Start(breakTime + Random.Range(-breakRandom, breakRandom));
        bMoveOrBreak = false;
    }

	
	/// <summary>
	/// Does nothing while a level loader exists and has not finished loading.
	/// </summary>
	public void HandleWander()
	{
        
        if ( Registry.levelLoader != null)
        {
            if (Registry.levelLoader.loadComplete == false)
            {
                return;
            }
        }
        
		if(bMoveOrBreak)
		{
            moving();

            Vector3 d = transform.TransformDirection(Vector3.forward);
            d.y = 0;

            if (doRayCast)
            {
                RaycastHit hit;
                if (Physics.Raycast(transform.position + rayoffset, d, out hit, hitRange, collisionMask))
                {
                    // Reflects the facing about the hit normal. Example: facing (1,0,0) against
                    // normal (-1,0,0) gives a dot of -1, and (1,0,0) + 2·(-1,0,0) = (-1,0,0).
                    dir = d - 2 * Vector3.Dot(hit.normal, d) * hit.normal;
                    // Raycasts pause for rayTime, so the next frames do not reflect again off the
                    // same wall before turning away.
                    doRayCast = false;
                    raycastTimer.Start(rayTime);
                }
            }
            else
            {
                raycastTimer.Update(Time.deltaTime);
            }
			Debug.DrawRay(transform.position  + rayoffset, d.normalized*hitRange, Color.green);
		}
        else
        {
            takingbreak();
        }

	}

    protected void StartRayCasting(SimpleTimer timer)
    {
        doRayCast = true;
    }


    private void pickRandomWayPoint()
    {
        // The waypoint lies within wanderRange of the world origin on the XZ plane. The heading
        // points from the current position toward it, flattened and normalized.
        Vector2 range = Random.insideUnitCircle * wanderRange;
        wayPoint.x = range.x;
        wayPoint.z = range.y;
        dir = wayPoint - transform.position; // should be heading towards waypoint
        dir.y = 0;
        dir.Normalize();
    }
	
	private void takingbreak()
	{
        breakTimer.Update(Time.deltaTime);
	}

    /// <summary>
    /// LookAt sets the facing, so the next forward raycast in HandleWander follows the current
    /// heading.
    /// </summary>
    private void moving()
    {
        transform.LookAt(transform.position + dir);
        rigidbody.AddForce(dir * assignedForce);
        moveTimer.Update(Time.deltaTime);
    }

    public void SetWayPoint(Vector2 newWayPoint)
    {
        wayPoint.x = newWayPoint.x;
        wayPoint.z = newWayPoint.y;
    }

}
