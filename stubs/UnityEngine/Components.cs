// Stand-in for Unity's built-in components (physics, rendering, meshes, particles, animation, audio, camera, WWW), written for the scripts here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float drag;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			// A kinematic body ignores forces, as in Unity.
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void MovePosition(Vector3 p) { transform.position = p; }

		internal void Simulate(float dt)
		{
			// This step reads neither useGravity nor isKinematic, so no gravity is ever added,
			// unlike Unity, where a non-kinematic body with useGravity falls.
			if (drag > 0) velocity = velocity * Mathf.Max(0f, 1f - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
				return null;
			}
		}
		// the world box: the transform's position and scale
		internal bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 c = transform.position, s = transform.lossyScale;
			float tMin = 0f, tMax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float half = Math.Abs(s[i]) / 2f, o = ray.origin[i] - c[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < -half || o > half) return false;
					continue;
				}
				float t1 = (-half - o) / d, t2 = (half - o) / d;
				Vector3 n = Vector3.zero;
				n[i] = -1;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; n[i] = 1; }
				if (t1 > tMin) { tMin = t1; normal = n; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			distance = tMin;
			// a ray that starts inside a collider does not detect it, as in Unity
			if (normal == Vector3.zero) return false;
			return true;
		}
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }
	public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }
	public class CapsuleCollider : Collider { public float radius = 0.5f; public float height = 2f; }

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	/// <summary>Built by the host for OnCollisionEnter, as the physics would.</summary>
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			float best = distance;
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.active || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					float d;
					Vector3 n;
					if (!c.enabled || !c.Raycast(ray, best, out d, out n) || (found && d >= best)) continue;
					found = true;
					best = d;
					hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
				}
			}
			return found;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
		public Texture2D(int width, int height, string name) : this(width, height) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Material() { colors["_Color"] = Color.white; }
		public Material(Material source)
		{
			name = source.name;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
		public Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : Color.white; }
		public void SetTexture(string prop, Texture t) { textures[prop] = t; }
		public Texture GetTexture(string prop) { Texture t; return textures.TryGetValue(prop, out t) ? t : null; }
		public void SetTextureScale(string prop, Vector2 s) { scales[prop] = s; }
		public Vector2 GetTextureScale(string prop) { Vector2 s; return scales.TryGetValue(prop, out s) ? s : Vector2.one; }
		public void SetTextureOffset(string prop, Vector2 o) { offsets[prop] = o; }
		public Vector2 GetTextureOffset(string prop) { Vector2 o; return offsets.TryGetValue(prop, out o) ? o : Vector2.zero; }
	}

	public class Renderer : Component
	{
		Material own;
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material sharedMaterial;
		public Material material
		{
			get
			{
				if (own == null) own = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return own;
			}
			set { own = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }

		/// <summary>
		/// mergeSubMeshes is ignored in this stub: everything always goes into one triangle list.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint(p) : p);
				foreach (Vector3 p in ci.mesh.normals) n.Add(useMatrices ? ci.transform.MultiplyVector(p).normalized : p);
				u.AddRange(ci.mesh.uv);
				foreach (int i in ci.mesh.triangles) t.Add(i + start);
			}
			vertices = v.ToArray();
			normals = n.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		Mesh own;
		public Mesh sharedMesh;
		public Mesh mesh
		{
			// The mesh getter returns sharedMesh itself and does not copy it, unlike Unity, which
			// makes an instance copy the first time mesh is read.
			get { return own ?? (own = sharedMesh ?? new Mesh()); }
			set { own = value; sharedMesh = value; }
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			// The array grows to fit any index here, unlike Unity, which reports an error when the
			// index is outside the vertex count.
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float startEnergy;
		public float size;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minEmission = 10, maxEmission = 10;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3, maxEnergy = 3;
		public Particle[] particles = new Particle[0];
		public int particleCount { get { return particles.Length; } }
		public void Emit() { Emit((int)Mathf.Round(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float energy = Random.Range(minEnergy, maxEnergy);
				Emit(transform.position, Vector3.zero, Random.Range(minSize, maxSize), energy, Color.white);
			}
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			List<Particle> list = particles.ToList();
			list.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
			particles = list.ToArray();
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float time;
		public float length = 1f;
		public bool enabled;
		public WrapMode wrapMode;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;
		public AnimationClip clip;
		/// <summary>The clip last played or faded to.</summary>
		public string playing;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// Any name gets a state here, created on first use, unlike Unity, which returns
				// null for a clip the Animation doesn't have.
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { playing = clip != null ? clip.name : playing ?? ""; return true; }
		/// <summary>
		/// Always returns true, unlike Unity, which returns false when there is no clip of that
		/// name.
		/// </summary>
		public bool Play(string name) { playing = name; this[name].time = 0; return true; }
		public void CrossFade(string name) { playing = name; }
		/// <summary>
		/// fadeLength is ignored: the switch happens at once.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { playing = name; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public int priority = 128;
		public float time;
		public float minDistance = 1f, maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0; }
		internal void Advance()
		{
			if (!isPlaying) return;
			time += Time.deltaTime * pitch;
			if (clip != null && time >= clip.length)
			{
				if (loop) time -= clip.length;
				else Stop();
			}
		}
	}

	public class AudioListener : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.AllObjects())
					if (go.active && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		float Tan { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			float vx = l.x / (z * Tan * Aspect), vy = l.y / (z * Tan);
			return new Vector3((vx + 1f) / 2f * Screen.width, (vy + 1f) / 2f * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 l = new Vector3((v.x * 2f - 1f) * Tan * Aspect * v.z, (v.y * 2f - 1f) * Tan * v.z, v.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public sealed class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(); }
	}

	/// <summary>There is no network: a WWW is done at once with an error that says so.</summary>
	public sealed class WWW
	{
		public string url;
		public WWW(string url) { this.url = url; }
		/// <summary>
		/// The form is ignored, and no request is made.
		/// </summary>
		public WWW(string url, WWWForm form) { this.url = url; }
		public string error { get { return "no network in the engine stand-in"; } }
		public string text { get { return ""; } }
	}
}
