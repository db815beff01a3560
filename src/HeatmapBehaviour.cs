/*
 * Reports this object's x/z position to a Playtomic heatmap named after the metric and the loaded
 * level, every two seconds of scaled game time. World coordinates are shifted so the map centre
 * lands mid-image and are scaled by 512 over the map height. Off-map mode uses an area five times
 * larger and adds "Off" to the names.
 */
using UnityEngine;

public class HeatmapBehaviour : MonoBehaviour {
	public string metric;

    private float sendTimer;

    public bool bTrackOffMap;

    private static float offmapmultiplier = 5.0f;
	
	private static float mapwidth = 17.0f;
	private static float mapheight = 22.0f;
	
	private static float maphalfwidth = mapwidth / 2.0f;
	private static float maphalfheight = mapheight / 2.0f;
	
    private static float offmapwidth = offmapmultiplier * mapwidth;
    private static float offmapheight = offmapmultiplier * mapheight;

    private static float offmaphalfwidth = offmapwidth / 2.0f;
    private static float offmaphalfheight = offmapheight / 2.0f;
	
	private static float heatmapheight = 512.0f;

	/// <summary>
	/// Both axes use the height ratio. Example: 512/22 ≈ 23.27, so position (0, 0) maps to about
	/// (197, 256); off-map, 512/110 ≈ 4.65 gives the same centre point.
	/// </summary>
	private static float mapratio = heatmapheight / mapheight;
    private static float offmapratio = heatmapheight / offmapheight;

    private static float sendRate = 2.0f;

	void Update () {
        if (Registry.levelLoader == null) {
            print("Level Loader null");
            return;
        }

        sendTimer += Time.deltaTime;

        // The timer is zeroed, not reduced, so any time past two seconds is dropped.
        if (sendTimer >= sendRate) {
            sendTimer = 0.0f;

            print("HEATMAP IT");

            if (bTrackOffMap) {
                Playtomic.Log.Heatmap(metric + "_" + Registry.levelLoader.loadedLevel + "Off", Registry.levelLoader.loadedLevel + "Off",
                                      (long)((this.transform.position.x + offmaphalfwidth) * offmapratio),
                                      (long)((this.transform.position.z + offmaphalfheight) * offmapratio));
            } else {
                Playtomic.Log.Heatmap(metric + "_" + Registry.levelLoader.loadedLevel, Registry.levelLoader.loadedLevel,
                                      (long)((this.transform.position.x + maphalfwidth) * mapratio),
                                      (long)((this.transform.position.z + maphalfheight) * mapratio));
            }
        }
    }
}
