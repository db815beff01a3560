using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts from an empty scene with the scripts' statics as at launch.
/// </summary>
public abstract class GameTest
{
	protected const float DT = 1f / 30f;

	protected GameTest()
	{
		Debug.quiet = true;
		Host.Reset();
		if (launch == null)
		{
			launch = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(Registry).Assembly.GetTypes())
				if (!type.IsGenericTypeDefinition)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsLiteral) launch[f] = f.GetValue(null);
		}
		foreach (KeyValuePair<FieldInfo, object> pair in launch)
		{
			if (pair.Value is IList && !(pair.Value is Array)) ((IList)pair.Value).Clear(); // arrays are the scripts' tables
			if (pair.Value is IDictionary) ((IDictionary)pair.Value).Clear();
			if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, pair.Value);
		}
	}

	// the scripts' static fields as at launch
	static Dictionary<FieldInfo, object> launch;

	/// <summary>A new object with the given components, active, as a scene would hold it.</summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>An object asleep, as a scene holds it before Awake or as a prefab stays: fields are set before it wakes.</summary>
	protected static GameObject Off(string name, Vector3 at, params Type[] types)
	{
		var go = new GameObject(name);
		go.active = false;
		go.transform.position = at;
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>The editor's context menu on a component: runs the method that offers the item.</summary>
	protected static void EditorMenu(MonoBehaviour target, string item)
	{
		target.GetType().GetMethods().Single(m => m.GetCustomAttributes(typeof(ContextMenu), false).Any(a => ((ContextMenu)a).menuItem == item)).Invoke(target, null);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame(DT);
	}
}
