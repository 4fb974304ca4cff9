// Stand-in for the game engine's input (UnityEngine): keys and touches that the start feeds from
// typed commands; GetKeyDown holds for the frame in which a key went down.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		RightArrow = 275,
		LeftArrow = 276,
	}

	public struct Touch
	{
		public Touch (int fingerId, Vector2 position)
		{
			this.fingerId = fingerId;
			this.position = position;
		}

		public int fingerId { get; set; }

		/// <summary>Screen position in pixels, origin bottom left.</summary>
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode> ();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode> ();
		static readonly List<Touch> s_touches = new List<Touch> ();

		public static bool GetKey (KeyCode key) { return s_held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return s_down.Contains (key); }
		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray (); } }

		/// <summary>The device presses or releases a key.</summary>
		public static void SetKey (KeyCode key, bool held)
		{
			if (held && s_held.Add (key))
				s_down.Add (key);
			else if (!held)
				s_held.Remove (key);
		}

		/// <summary>The fingers now on the screen; none lifts them all.</summary>
		public static void SetTouches (params Touch[] touches)
		{
			s_touches.Clear ();
			s_touches.AddRange (touches);
		}

		internal static void EndFrame () { s_down.Clear (); }
	}
}
