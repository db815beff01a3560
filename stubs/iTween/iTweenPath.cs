// Stand-in for iTween's path component: a named list of nodes that iTween.MoveTo can follow, not the original.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>Every path component that has woken; names are read at look-up, so they may be set after AddComponent.</summary>
	static readonly List<iTweenPath> paths = new List<iTweenPath>();

	void Awake()
	{
		if (!paths.Contains(this))
			paths.Add(this);
	}

	void OnDestroy()
	{
		paths.Remove(this);
	}

	/// <summary>The nodes of the last woken live path of that name (case ignored), or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		paths.RemoveAll(p => p == null);
		for (int i = paths.Count - 1; i >= 0; i--)
		{
			if (string.Equals(paths[i].pathName, requestedName, StringComparison.OrdinalIgnoreCase))
				return paths[i].nodes.ToArray();
		}
		Debug.Log("iTweenPath: no path named " + requestedName);
		return null;
	}
}
