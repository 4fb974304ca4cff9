// Stand-in for the game engine's runtime (UnityEngine): the frame loop with its script messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke, destruction at the end of the frame, Instantiate, and level loading from the levels the
// start registers. PlayerLoop is the runner that the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Runs the game's frames; the start and the tests call it.</summary>
	public static class PlayerLoop
	{
		/// <summary>Runs one frame that lasts deltaSeconds of unscaled time.</summary>
		public static void Step (float deltaSeconds) { World.Step (deltaSeconds); }

		/// <summary>The app is away for the seconds: no frame runs, only the real-time clock moves on.</summary>
		public static void Away (float seconds) { Time.s_awayTime += seconds; }

		/// <summary>The device leaves the app (true) or returns to it: OnApplicationPause to every active script.</summary>
		public static void SendApplicationPause (bool paused)
		{
			foreach (MonoBehaviour mb in World.s_behaviours.ToArray ())
				if (!mb.m_destroyed && mb.enabled && mb.m_gameObject.activeInHierarchy)
					World.Send (mb, "OnApplicationPause", new object[] { paused });
		}

		/// <summary>Set once Application.Quit has been called.</summary>
		public static bool quitRequested { get { return Application.s_quit; } }
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds (float seconds) { m_Seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator> ();
		object m_wait;
		float m_resumeTime;
		internal int m_lastFrame = -1;
		internal bool m_done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Push (routine);
		}

		internal bool Runs (IEnumerator routine) { return m_stack.Contains (routine); }

		internal bool Ready ()
		{
			if (m_wait is WaitForSeconds)
				return Time.time >= m_resumeTime;
			if (m_wait is AsyncOperation ao)
				return ao.isDone;
			if (m_wait is Coroutine c)
				return c.m_done;
			if (m_wait is WWW w)
				return w.isDone;
			return true;
		}

		/// <summary>Runs the coroutine up to its next yield; a yielded iterator runs at once, nested.</summary>
		internal void Advance ()
		{
			m_lastFrame = Time.frameCount;
			while (true) {
				if (m_stack.Count == 0) {
					m_done = true;
					return;
				}
				IEnumerator e = m_stack.Peek ();
				bool more;
				try {
					more = e.MoveNext ();
				} catch (Exception ex) {
					Debug.LogException (ex);
					m_done = true;
					return;
				}
				if (!more) {
					m_stack.Pop ();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) {
					m_stack.Push (nested);
					continue;
				}
				m_wait = y;
				if (y is WaitForSeconds w)
					m_resumeTime = Time.time + w.m_Seconds;
				return;
			}
		}
	}

	internal static class World
	{
		class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time;
			public float Repeat;
		}

		class PendingLoad
		{
			public string Name;
			public bool Additive;
			public AsyncOperation Operation;
		}

		static readonly List<GameObject> s_objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour> ();
		static readonly List<MonoBehaviour> s_toStart = new List<MonoBehaviour> ();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine> ();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry> ();
		static readonly List<Object> s_destroyQueue = new List<Object> ();
		static readonly List<PendingLoad> s_loads = new List<PendingLoad> ();
		static readonly HashSet<GameObject> s_pending = new HashSet<GameObject> ();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo> ();
		internal static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action> ();
		static List<GameObject> s_batch;
		static int s_assetDepth;
		internal static bool s_inFixed;

		internal static void Register (GameObject go)
		{
			if (s_assetDepth > 0)
				go.m_isAsset = true;
			else
				s_objects.Add (go);
			if (s_batch != null) {
				s_batch.Add (go);
				s_pending.Add (go);
			}
		}

		internal static IEnumerable<GameObject> Objects () { return s_objects; }

		internal static List<GameObject> Roots ()
		{
			List<GameObject> roots = new List<GameObject> ();
			foreach (GameObject go in s_objects)
				if (go.m_transform.m_parent == null)
					roots.Add (go);
			return roots;
		}

		internal static IEnumerable<Object> FindObjectsOfType (Type type)
		{
			foreach (GameObject go in s_objects.ToArray ()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType (go))
					yield return go;
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType (c))
						yield return c;
			}
		}

		static bool Live (GameObject go) { return !go.m_destroyed && !go.m_isAsset && !s_pending.Contains (go); }

		// ---- components and their messages ----

		internal static Component Attach (GameObject go, Type type)
		{
			if (!typeof (Component).IsAssignableFrom (type) || type.IsAbstract || type == typeof (Transform))
				throw new ArgumentException ("Can't add component of type " + type.Name);
			Component c = (Component)Activator.CreateInstance (type, true);
			c.m_gameObject = go;
			go.m_components.Add (c);
			if (!go.m_isAsset) {
				c.OnAttach ();
				if (c is MonoBehaviour mb)
					s_behaviours.Add (mb);
			}
			return c;
		}

		internal static void AfterAdd (Component c)
		{
			if (c is MonoBehaviour mb && Live (c.m_gameObject) && c.m_gameObject.activeInHierarchy)
				Awaken (mb);
		}

		// In edit mode the engine runs only the scripts marked ExecuteInEditMode, and no physics.
		static bool Runs (MonoBehaviour mb)
		{
			return Application.isPlaying || mb.GetType ().IsDefined (typeof (ExecuteInEditMode), true);
		}

		static void Awaken (MonoBehaviour mb)
		{
			if (!Runs (mb))
				return;
			if (!mb.m_awoken) {
				mb.m_awoken = true;
				s_toStart.Add (mb);
				Send (mb, "Awake", new object[0]);
			}
			if (mb.enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) {
				mb.m_onEnableCalled = true;
				Send (mb, "OnEnable", new object[0]);
			}
		}

		static void Disable (MonoBehaviour mb)
		{
			if (mb.m_onEnableCalled) {
				mb.m_onEnableCalled = false;
				Send (mb, "OnDisable", new object[0]);
			}
		}

		internal static void EnabledChanged (MonoBehaviour mb)
		{
			if (!Live (mb.m_gameObject) || !mb.m_gameObject.activeInHierarchy)
				return;
			if (mb.enabled)
				Awaken (mb);
			else
				Disable (mb);
		}

		internal static List<KeyValuePair<GameObject, bool>> ActiveStates (GameObject root)
		{
			List<KeyValuePair<GameObject, bool>> states = new List<KeyValuePair<GameObject, bool>> ();
			AddStates (root, states);
			return states;
		}

		static void AddStates (GameObject go, List<KeyValuePair<GameObject, bool>> states)
		{
			states.Add (new KeyValuePair<GameObject, bool> (go, go.activeInHierarchy));
			foreach (Transform child in go.m_transform.m_children)
				AddStates (child.m_gameObject, states);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the objects whose active state changed.</summary>
		internal static void ApplyActivation (List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (KeyValuePair<GameObject, bool> state in before) {
				GameObject go = state.Key;
				if (!Live (go) || go.activeInHierarchy == state.Value)
					continue;
				foreach (Component c in go.m_components.ToArray ()) {
					if (!(c is MonoBehaviour mb) || mb.m_destroyed)
						continue;
					if (go.activeInHierarchy)
						Awaken (mb);
					else {
						Disable (mb);
						StopCoroutines (mb, co => true);
					}
				}
			}
		}

		static MethodInfo FindMethod (Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (s_methods.TryGetValue (key, out MethodInfo cached))
				return cached;
			MethodInfo found = null;
			for (Type t = type; found == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length == argc && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
			s_methods [key] = found;
			return found;
		}

		/// <summary>Calls the script message if the behaviour has it; errors are logged, as the engine does.</summary>
		internal static bool Send (MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = FindMethod (mb.GetType (), name, args.Length);
			if (m == null && args.Length > 0) {
				m = FindMethod (mb.GetType (), name, 0);
				args = new object[0];
			}
			if (m == null)
				return false;
			try {
				object result = m.Invoke (mb, args);
				if (result is IEnumerator routine)
					StartCoroutine (mb, routine);
			} catch (TargetInvocationException ex) {
				Debug.LogException (ex.InnerException ?? ex);
			}
			return true;
		}

		internal static object Call (MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod (mb.GetType (), name, 0);
			if (m == null)
				throw new MissingMethodException (mb.GetType ().Name, name);
			return m.Invoke (mb, null);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine (MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!mb.m_gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine (mb, routine);
			c.Advance ();
			if (!c.m_done)
				s_coroutines.Add (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines)
				if (c.m_owner == (object)mb && which (c))
					c.m_done = true;
			s_coroutines.RemoveAll (c => c.m_done);
		}

		internal static void AddInvoke (MonoBehaviour mb, string method, float time, float repeat)
		{
			s_invokes.Add (new InvokeEntry { Target = mb, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke (MonoBehaviour mb, string method)
		{
			s_invokes.RemoveAll (e => e.Target == (object)mb && (method == null || e.Method == method));
		}

		internal static bool IsInvoking (MonoBehaviour mb, string method)
		{
			return s_invokes.Exists (e => e.Target == (object)mb && e.Method == method);
		}

		// ---- the frame ----

		internal static void Step (float dt)
		{
			Time.Advance (dt);
			RunStarts ();
			if (Time.timeScale > 0f && Application.isPlaying) {
				int steps = 0;
				// This stub runs at most ten FixedUpdate and physics steps in one frame, whatever
				// the delta, and then drops any remaining backlog by moving fixedTime up to time;
				// Unity instead limits catch-up by capping the frame's delta at
				// Time.maximumDeltaTime.
				while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f && steps++ < 10) {
					Time.s_fixedTime += Time.fixedDeltaTime;
					s_inFixed = true;
					try {
						Broadcast ("FixedUpdate");
						Physics.Simulate (Time.fixedDeltaTime);
					} finally {
						s_inFixed = false;
					}
				}
				if (Time.s_fixedTime < Time.s_time - Time.fixedDeltaTime)
					Time.s_fixedTime = Time.s_time;
			}
			RunStarts ();
			Broadcast ("Update");
			RunCoroutines ();
			RunInvokes ();
			Broadcast ("LateUpdate");
			Input.EndFrame ();
			ProcessDestroyQueue ();
			ProcessLoads ();
			ProcessDestroyQueue ();
		}

		static void RunStarts ()
		{
			for (int pass = 0; pass < 10 && s_toStart.Count > 0; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in s_toStart.ToArray ()) {
					if (mb.m_destroyed) {
						s_toStart.Remove (mb);
						continue;
					}
					if (mb.m_started || !mb.enabled || !mb.m_gameObject.activeInHierarchy || !Runs (mb))
						continue;
					mb.m_started = true;
					s_toStart.Remove (mb);
					any = true;
					Send (mb, "Start", new object[0]);
				}
				if (!any)
					break;
			}
		}

		static void Broadcast (string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray ()) {
				if (mb.m_destroyed || !mb.m_started || !mb.enabled || !Live (mb.m_gameObject) || !mb.m_gameObject.activeInHierarchy)
					continue;
				if (FindMethod (mb.GetType (), message, 0) != null)
					Send (mb, message, new object[0]);
			}
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine c in s_coroutines.ToArray ()) {
				if (c.m_done)
					continue;
				if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy) {
					c.m_done = true;
					continue;
				}
				if (c.m_lastFrame != Time.frameCount && c.Ready ())
					c.Advance ();
			}
			s_coroutines.RemoveAll (c => c.m_done);
		}

		static void RunInvokes ()
		{
			foreach (InvokeEntry e in s_invokes.ToArray ()) {
				if (!s_invokes.Contains (e) || Time.time < e.Time)
					continue;
				if (e.Target.m_destroyed) {
					s_invokes.Remove (e);
					continue;
				}
				if (e.Repeat >= 0f)
					e.Time += Math.Max (e.Repeat, 1e-4f);
				else
					s_invokes.Remove (e);
				try {
					Call (e.Target, e.Method);
				} catch (TargetInvocationException ex) {
					Debug.LogException (ex.InnerException ?? ex);
				}
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy (Object obj)
		{
			if (Object.IsNull (obj))
				return;
			if (obj is Transform) {
				Debug.LogError ("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (!s_destroyQueue.Contains (obj))
				s_destroyQueue.Add (obj);
		}

		static void ProcessDestroyQueue ()
		{
			while (s_destroyQueue.Count > 0) {
				Object o = s_destroyQueue [0];
				s_destroyQueue.RemoveAt (0);
				DestroyNow (o);
			}
		}

		internal static void DestroyNow (Object o)
		{
			if (Object.IsNull (o))
				return;
			if (o is GameObject go) {
				Transform parent = go.m_transform.m_parent;
				DestroyTree (go);
				if (parent != null)
					parent.m_children.Remove (go.m_transform);
			} else if (o is Transform) {
				Debug.LogError ("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component c) {
				DestroyComponent (c);
				c.m_gameObject.m_components.Remove (c);
			} else
				o.m_destroyed = true;
		}

		static void DestroyTree (GameObject go)
		{
			foreach (Component c in go.m_components.ToArray ())
				DestroyComponent (c);
			foreach (Transform child in go.m_transform.m_children.ToArray ())
				DestroyTree (child.m_gameObject);
			go.m_destroyed = true;
			s_objects.Remove (go);
			s_pending.Remove (go);
		}

		static void DestroyComponent (Component c)
		{
			if (c.m_destroyed)
				return;
			if (c is MonoBehaviour mb) {
				Disable (mb);
				if (mb.m_awoken)
					Send (mb, "OnDestroy", new object[0]);
				s_behaviours.Remove (mb);
				s_toStart.Remove (mb);
				StopCoroutines (mb, co => true);
				CancelInvoke (mb, null);
			}
			if (!c.m_gameObject.m_isAsset)
				c.OnDetach ();
			c.m_destroyed = true;
		}

		// ---- building: levels, prefabs and copies ----

		/// <summary>
		/// Runs build with the objects it makes held back from the frame loop, fills the reference
		/// fields it left empty (fill), then wakes the active ones as a loaded level would.
		/// </summary>
		internal static void Build (Action build, bool asset, bool fill)
		{
			List<GameObject> outer = s_batch;
			s_batch = new List<GameObject> ();
			if (asset)
				s_assetDepth++;
			List<GameObject> mine;
			try {
				build ();
				if (fill)
					foreach (GameObject go in s_batch.ToArray ())
						foreach (Component c in go.m_components.ToArray ())
							Placeholders.Fill (c);
			} finally {
				if (asset)
					s_assetDepth--;
				mine = s_batch;
				s_batch = outer;
				if (outer != null)
					outer.AddRange (mine);
			}
			if (outer != null)
				return;
			foreach (GameObject go in mine)
				s_pending.Remove (go);
			foreach (GameObject go in mine)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray ())
						if (c is MonoBehaviour mb && !mb.m_destroyed && go.activeInHierarchy)
							Awaken (mb);
		}

		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull (original))
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if (src == null)
				return original.CloneAsset ();
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			Build (() => {
				GameObject copy = CopyTree (src, null, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>> (map))
					if (pair.Key is Component && !(pair.Key is Transform))
						Serializer.CopyFields (pair.Key, pair.Value, map);
				copy.name = src.name + "(Clone)";
				if (position.HasValue)
					copy.m_transform.m_localPosition = position.Value;
				if (rotation.HasValue)
					copy.m_transform.m_localRotation = rotation.Value;
			}, false, false);
			return (Object)map [original];
		}

		static GameObject CopyTree (GameObject src, GameObject parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject (src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_activeSelf = src.m_activeSelf;
			Transform t = go.m_transform;
			t.m_localPosition = src.m_transform.m_localPosition;
			t.m_localRotation = src.m_transform.m_localRotation;
			t.m_localScale = src.m_transform.m_localScale;
			if (parent != null) {
				t.m_parent = parent.m_transform;
				parent.m_transform.m_children.Add (t);
			}
			map [src] = go;
			map [src.m_transform] = t;
			foreach (Component c in src.m_components)
				if (!(c is Transform))
					map [c] = Attach (go, c.GetType ());
			foreach (Transform child in src.m_transform.m_children)
				CopyTree (child.m_gameObject, go, map);
			return go;
		}

		internal static AsyncOperation QueueLoad (string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation ();
			s_loads.Add (new PendingLoad { Name = name, Additive = additive, Operation = op });
			return op;
		}

		static void ProcessLoads ()
		{
			while (s_loads.Count > 0) {
				PendingLoad load = s_loads [0];
				s_loads.RemoveAt (0);
				if (!s_levels.TryGetValue (load.Name, out Action build)) {
					Debug.LogError ("Level '" + load.Name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					load.Operation.isDone = true;
					continue;
				}
				if (!load.Additive)
					foreach (GameObject root in Roots ())
						if (!root.m_keep)
							DestroyNow (root);
				Build (build, false, true);
				Application.loadedLevelName = load.Name;
				load.Operation.isDone = true;
			}
		}
	}
}
