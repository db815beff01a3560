// Stand-in for the iTween plug-in: a small working tween engine for the scripts, not the original.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One component per tween on its target. The clock starts when the tween is made; after the
/// delay the start values are taken and each frame applies the eased value. At the end the exact
/// end value is set and oncomplete is sent to the target; loop and pingPong send it at each loop's
/// end and go on. Without an easetype the curve is easeOutExpo; without a time it is one second.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only a few of the plug-in's ease types exist here. A tween with no easetype uses the
	/// easeOutExpo curve in Ease's default branch.
	/// </summary>
	public enum EaseType
	{
		linear, spring, easeInExpo, easeInOutExpo, easeInSine, easeInOutSine, easeOutSine, easeOutElastic
	}

	public enum LoopType
	{
		none, loop, pingPong
	}

	/// <summary>What the tween drives; a new tween of a kind other than Value ends the running one of that kind.</summary>
	public enum Kind
	{
		Value, Move, Rotate, Scale, Color, Punch
	}

	public Kind kind;
	public Hashtable args;
	public bool isPaused;

	bool by, started, stopped, reverse, ignoreTimeScale, islocal, orient;
	float time, delay, elapsed, lastReal, lastF, fromF, toF, pathLength;
	EaseType? ease;
	LoopType loop;
	Space space = Space.Self;
	Vector3 from3, to3;
	Vector3[] path;
	Renderer[] rends;
	Color[] fromC, toC;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	/// <summary>Nothing to warm up in the stand-in.</summary>
	public static void Init(GameObject target)
	{
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color, false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color, false); }

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.Punch, false);
	}

	/// <summary>Removes the target's tweens (not its children's).</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
			t.End();
	}

	public static void Pause(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
			t.isPaused = true;
	}

	public static void Resume(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.isPaused = false;
			t.lastReal = Time.realtimeSinceStartup;
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool by)
	{
		if (target == null)
			return;
		if (kind != Kind.Value)
		{
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.kind == kind)
					old.End();
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.by = by;
		t.args = args ?? new Hashtable();
		t.time = t.Num("time", 1f);
		t.delay = t.Num("delay", 0f);
		t.ease = t.Arg("easetype") is EaseType e ? e : (EaseType?)null;
		t.loop = t.Arg("looptype") is LoopType l ? l : LoopType.none;
		t.space = t.Arg("space") is Space s ? s : Space.Self;
		t.ignoreTimeScale = t.Flag("ignoretimescale", false);
		t.islocal = t.Flag("islocal", false);
		t.orient = t.Flag("orienttopath", false);
		t.lastReal = Time.realtimeSinceStartup;
	}

	void End()
	{
		if (stopped)
			return;
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped || isPaused)
			return;
		float now = Time.realtimeSinceStartup;
		elapsed += ignoreTimeScale ? now - lastReal : Time.deltaTime;
		lastReal = now;
		if (!started)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			Begin();
			started = true;
		}
		float p = time > 0f ? elapsed / time : 1f;
		if (p < 1f)
		{
			Apply(reverse ? 1f - p : p);
			return;
		}
		Apply(reverse ? 0f : 1f);
		if (loop == LoopType.none)
		{
			End();
			Complete();
			return;
		}
		Complete();
		if (stopped)
			return;
		elapsed = time > 0f ? (elapsed - time) % time : 0f;
		if (loop == LoopType.pingPong)
			reverse = !reverse;
		else
			lastF = 0f;
	}

	void Complete()
	{
		// oncompletetarget is not read, so the message always goes to the tweened object, and
		// onstart is never sent. The plug-in honours both keys.
		if (Arg("oncomplete") is string method)
			gameObject.SendMessage(method, Arg("oncompleteparams"), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Takes the start values when the delay is over.</summary>
	void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Value:
				// Only floats are tweened here, and a Vector3 or Color in from or to makes
				// Convert.ToSingle throw. The plug-in's ValueTo also tweens vectors, colors and
				// rects.
				fromF = Num("from", 0f);
				toF = Num("to", 0f);
				break;
			case Kind.Move:
				if (Arg("path") is Vector3[] nodes)
				{
					bool fromHere = Flag("movetopath", true) || nodes.Length == 0;
					path = new Vector3[nodes.Length + (fromHere ? 1 : 0)];
					if (fromHere)
						path[0] = tr.position;
					nodes.CopyTo(path, fromHere ? 1 : 0);
					for (int i = 1; i < path.Length; i++)
						pathLength += Vector3.Distance(path[i - 1], path[i]);
					if (args.Contains("speed"))
						time = pathLength / Num("speed", 1f);
				}
				else if (by)
				{
					to3 = Axes(Vector3.zero);
				}
				else
				{
					from3 = islocal ? tr.localPosition : tr.position;
					to3 = Axes(Arg("position") is Vector3 v ? v : from3);
					if (args.Contains("speed"))
						time = Vector3.Distance(from3, to3) / Num("speed", 1f);
				}
				break;
			case Kind.Rotate:
				if (by)
				{
					to3 = Axes(Vector3.zero) * 360f;
				}
				else
				{
					from3 = islocal ? tr.localEulerAngles : tr.eulerAngles;
					Vector3 goal = Axes(Arg("rotation") is Vector3 r ? r : from3);
					to3 = new Vector3(from3.x + Turn(goal.x - from3.x), from3.y + Turn(goal.y - from3.y), from3.z + Turn(goal.z - from3.z));
				}
				break;
			case Kind.Scale:
				from3 = tr.localScale;
				to3 = Axes(Arg("scale") is Vector3 sc ? sc : from3);
				break;
			case Kind.Punch:
				from3 = tr.localScale;
				to3 = Arg("amount") is Vector3 amount ? amount : Vector3.zero;
				break;
			case Kind.Color:
				Renderer own = gameObject.renderer;
				rends = Flag("includechildren", true) ? gameObject.GetComponentsInChildren<Renderer>() : own != null ? new Renderer[] { own } : new Renderer[0];
				fromC = new Color[rends.Length];
				toC = new Color[rends.Length];
				for (int i = 0; i < rends.Length; i++)
				{
					fromC[i] = rends[i].material.color;
					toC[i] = fromC[i];
					if (Arg("color") is Color c)
						toC[i] = c;
					else
						toC[i].a = Num("alpha", 0f);
				}
				break;
		}
	}

	/// <summary>Sets the value at p, the share of the way from the start (0) to the end (1).</summary>
	void Apply(float p)
	{
		Transform tr = transform;
		float f = Ease(ease, p);
		switch (kind)
		{
			case Kind.Value:
				// onupdatetarget is not read here, so the value always goes to the tweened object
				// itself. The plug-in can send it to another object.
				if (Arg("onupdate") is string method)
					gameObject.SendMessage(method, f == 1f ? toF : f == 0f ? fromF : fromF + (toF - fromF) * f, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.Move:
				if (path != null)
				{
					Vector3 at = PathAt(f);
					tr.position = at;
					Vector3 ahead = PathAt(reverse ? f - 0.01f : f + 0.01f);
					if (orient && ahead != at)
						tr.LookAt(ahead);
				}
				else if (by)
				{
					Vector3 step = to3 * (f - lastF);
					tr.position += space == Space.World ? step : tr.TransformDirection(step);
				}
				else if (islocal)
					tr.localPosition = Lerp(from3, to3, f);
				else
					tr.position = Lerp(from3, to3, f);
				break;
			case Kind.Rotate:
				if (by)
				{
					Quaternion q = Quaternion.Euler(to3 * (f - lastF));
					tr.rotation = space == Space.World ? q * tr.rotation : tr.rotation * q;
				}
				else if (islocal)
					tr.localEulerAngles = Lerp(from3, to3, f);
				else
					tr.eulerAngles = Lerp(from3, to3, f);
				break;
			case Kind.Scale:
				tr.localScale = Lerp(from3, to3, f);
				break;
			case Kind.Punch:
				tr.localScale = p >= 1f ? from3 : from3 + to3 * (MathF.Sin(p * 3f * MathF.PI) * (1f - p));
				break;
			case Kind.Color:
				for (int i = 0; i < rends.Length; i++)
				{
					if (rends[i] == null)
						continue;
					Color a = fromC[i], b = toC[i];
					rends[i].material.color = f == 1f ? b : f == 0f ? a : new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
				}
				break;
		}
		lastF = f;
	}

	/// <summary>
	/// Points are found by distance along straight segments between the nodes. The plug-in bends
	/// its path into a smooth curve through them.
	/// </summary>
	Vector3 PathAt(float f)
	{
		if (f <= 0f || path.Length == 1)
			return path[0];
		float d = f * pathLength;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d < seg)
				return path[i - 1] + (path[i] - path[i - 1]) * (d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	/// <summary>The usual easing curves; 0 and 1 map exactly to 0 and 1.</summary>
	static float Ease(EaseType? type, float t)
	{
		if (t <= 0f)
			return 0f;
		if (t >= 1f)
			return 1f;
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.spring: return 1f - MathF.Cos(t * 4.5f * MathF.PI) * MathF.Exp(-6f * t);
			case EaseType.easeInExpo: return MathF.Pow(2f, 10f * (t - 1f));
			case EaseType.easeInOutExpo: return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : 1f - MathF.Pow(2f, 10f - 20f * t) / 2f;
			case EaseType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case EaseType.easeInOutSine: return (1f - MathF.Cos(t * MathF.PI)) / 2f;
			case EaseType.easeOutSine: return MathF.Sin(t * MathF.PI / 2f);
			case EaseType.easeOutElastic: return 1f + MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * 2f * MathF.PI / 3f);
			default: return 1f - MathF.Pow(2f, -10f * t);
		}
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float f)
	{
		return f == 1f ? b : f == 0f ? a : a + (b - a) * f;
	}

	/// <summary>An angle difference brought into -180..180, so RotateTo takes the short way.</summary>
	static float Turn(float d)
	{
		d %= 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	/// <summary>v with the x, y and z keys put in.</summary>
	Vector3 Axes(Vector3 v)
	{
		if (args.Contains("x"))
			v.x = Num("x", 0f);
		if (args.Contains("y"))
			v.y = Num("y", 0f);
		if (args.Contains("z"))
			v.z = Num("z", 0f);
		return v;
	}

	object Arg(string key)
	{
		return args.Contains(key) ? args[key] : null;
	}

	float Num(string key, float fallback)
	{
		object o = Arg(key);
		return o == null ? fallback : Convert.ToSingle(o);
	}

	bool Flag(string key, bool fallback)
	{
		return Arg(key) is bool b ? b : fallback;
	}
}
