// Stand-in for Unity's immediate-mode GUI: each call of the OnGUI pass is recorded for the host, and buttons and sliders answer the input.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>One call of an OnGUI pass: its kind, its rect on screen and its text or texture name.</summary>
	public class GUIRecord
	{
		public string kind;
		public Rect rect;
		public string text;
		public override string ToString() { return kind + " " + rect + " " + text; }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize = 14;

		/// <summary>An estimate: lines of text at this width, each a line high.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			float line = fontSize * 1.3f, charWidth = fontSize * 0.55f;
			int perLine = Mathf.Max(1, (int)(width / charWidth));
			int lines = 0;
			foreach (string part in (content.text ?? "").Split('\n'))
				lines += Mathf.Max(1, (part.Length + perLine - 1) / perLine);
			return lines * line + 8f;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public static class GUI
	{
		internal static List<GUIRecord> lastRecord = new List<GUIRecord>();
		static List<GUIRecord> record = new List<GUIRecord>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		static int controls, hot = -1;
		public static GUISkin skin;
		public static Color color = Color.white;
		public static int depth;
		public static bool enabled = true;

		internal static void BeginPass()
		{
			record = new List<GUIRecord>();
			groups.Clear();
			offset = Vector2.zero;
			controls = 0;
			Vector2 p;
			if (Began(out p)) hot = -1;
		}
		internal static void EndPass()
		{
			lastRecord = record;
			Vector2 p;
			if (Released(out p)) hot = -1;
		}

		static Rect OnScreen(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }
		static void Record(string kind, Rect r, string text)
		{
			record.Add(new GUIRecord { kind = kind, rect = OnScreen(r), text = text });
		}
		static string Name(Texture t) { return t == null ? "" : t.name; }

		// the pointer in GUI coordinates, when a press ends, starts or is held this frame
		static bool Released(out Vector2 p) { return Pointer(Input.GetMouseButtonUp(0), TouchPhase.Ended, out p); }
		static bool Began(out Vector2 p) { return Pointer(Input.GetMouseButtonDown(0), TouchPhase.Began, out p); }
		static bool Pressed(out Vector2 p) { return Pointer(Input.GetMouseButton(0), null, out p); }
		static bool Pointer(bool mouse, TouchPhase? phase, out Vector2 p)
		{
			p = Vector2.zero;
			if (mouse) { p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); return true; }
			if (Input.touchCount == 0 || phase != null && Input.GetTouch(0).phase != phase) return false;
			Vector2 t = Input.GetTouch(0).position;
			p = new Vector2(t.x, Screen.height - t.y);
			return true;
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
			Record("Group", new Rect(0, 0, position.width, position.height), "");
			record[record.Count - 1].rect = new Rect(offset.x, offset.y, position.width, position.height);
		}
		public static void EndGroup() { offset = groups.Count > 0 ? groups.Pop() : Vector2.zero; }

		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, Name(image)); }

		public static void Label(Rect position, string text) { Record("Label", position, text); }
		/// <summary>
		/// The style argument is ignored here, unlike Unity, which draws with it; only the call is
		/// recorded.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void Label(Rect position, Texture image) { Record("Label", position, Name(image)); }

		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
		public static void Box(Rect position, Texture image) { Record("Box", position, Name(image)); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Record("Box", position, Name(image)); }

		public static bool Button(Rect position, string text) { return Button(position, text, "Button"); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text, "Button"); }
		public static bool Button(Rect position, Texture image) { return Button(position, Name(image), "Button"); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, Name(image), "Button"); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content.text ?? Name(content.image), "Button"); }
		// As Unity's: the first button drawn under a press takes it (its place in the pass is its id),
		// and returns true in the pass in which that press ends over it.
		static bool Button(Rect position, string text, string kind)
		{
			Record(kind, position, text);
			int id = controls++;
			Vector2 p;
			if (hot < 0 && enabled && Began(out p) && OnScreen(position).Contains(p)) hot = id;
			if (hot != id || !enabled || !Released(out p) || !OnScreen(position).Contains(p)) return false;
			hot = -1;
			return true;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return Slider("HorizontalSlider", position, value, leftValue, rightValue, true);
		}
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
		{
			return Slider("VerticalSlider", position, value, topValue, bottomValue, false);
		}
		// a slider under a press gives the value at the press point
		static float Slider(string kind, Rect position, float value, float start, float end, bool horizontal)
		{
			// The value is recorded as text, such as 0.5 for one half, so sliders can be found
			// among the records.
			Record(kind, position, value.ToString("0.###"));
			Rect r = OnScreen(position);
			Vector2 p;
			if (!Pressed(out p) || !r.Contains(p)) return value;
			// Example: a horizontal slider at x 100, 200 wide, pressed at x 150, gives t 0.25, so
			// the range 0 to 10 returns 2.5; a press outside the rect returns the value unchanged.
			float t = horizontal ? (p.x - r.x) / r.width : (p.y - r.y) / r.height;
			return start + (end - start) * Mathf.Clamp01(t);
		}
	}
}
