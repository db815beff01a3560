/*
 * Shatters an object into randomly chosen chunk prefabs that fly apart, fade and are destroyed,
 * and then removes the original object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakableBehaviour : MonoBehaviour 
{
    public List<GameObject> ChunkPrefabs;

    public int minChunks = 5;
    public int maxChunks = 10;
    public float minSpeed = 5;
    public float maxSpeed = 10;
    public float minLife = 0.5f;
    public float maxLife = 1;

    public void Break(Vector3 pos, Vector3 dir, Vector3 additionalForce)
    {
        // The int overload of Random.Range excludes its maximum, so the defaults give 5 to 9
        // chunks.
        int numChunks = Random.Range(minChunks, maxChunks);

        for (int i = 0; i < numChunks; i++)
        {
            float speed = Random.Range(minSpeed, maxSpeed);
            // Each chunk gets a random direction plus dir, both scaled by the same speed, plus the
            // shared additionalForce, applied as an impulse.
            Vector3 vel = Random.onUnitSphere * speed;
            vel += dir * speed;
            vel += additionalForce;

            GameObject go =  (GameObject)GameObject.Instantiate(ChunkPrefabs[Random.Range(0, ChunkPrefabs.Count)], pos, Random.rotation);
            go.rigidbody.AddForce(vel, ForceMode.Impulse);

            float life = Random.Range(minLife, maxLife);
            // The chunk stays opaque for the first half of its life, fades to zero alpha over the
            // second half, and is destroyed when life runs out.
            iTween.FadeTo(go, iTween.Hash("time", life/2f, "delay", life/2f, "alpha", 0));

            GameObject.Destroy(go, life);
        }

        GameObject.Destroy(this.gameObject);
    }
}
