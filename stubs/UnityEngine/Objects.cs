// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, as a real hierarchy run headless by the frame loop in
// World.cs. There is no renderer and no editor.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self,
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public class Object
	{
		static int s_nextId;

		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] string m_name = "";
		[NonSerialized] readonly int m_id = System.Threading.Interlocked.Increment (ref s_nextId);

		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}

		internal static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.m_destroyed; }

		/// <summary>False for null and for destroyed objects.</summary>
		public static implicit operator bool (Object exists) { return !IsNull (exists); }

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return other is Object o ? this == o : other == null && IsNull (this); }
		public override int GetHashCode () { return m_id; }
		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy (Object obj) { World.QueueDestroy (obj); }
		public static void DestroyImmediate (Object obj) { World.DestroyNow (obj); }

		/// <summary>Keeps the object's whole hierarchy through non-additive level loads.</summary>
		public static void DontDestroyOnLoad (Object target)
		{
			// For a child object, this stub keeps its whole root hierarchy. Unity applies
			// DontDestroyOnLoad only to root objects and to components on them, and logs a warning
			// for any other object.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_keep = true;
		}

		public static Object Instantiate (Object original) { return World.Instantiate (original, null, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return World.Instantiate (original, position, rotation);
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)World.Instantiate (original, null, null); }

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (Object o in World.FindObjectsOfType (typeof (T)))
				return (T)o;
			return null;
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> found = new List<T> ();
			foreach (Object o in World.FindObjectsOfType (typeof (T)))
				found.Add ((T)o);
			return found.ToArray ();
		}

		/// <summary>A copy of a non-scene object (a mesh, a material), made by Instantiate.</summary>
		internal virtual Object CloneAsset ()
		{
			Object copy = (Object)MemberwiseClone ();
			System.Reflection.FieldInfo id = typeof (Object).GetField ("m_id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			id.SetValue (copy, System.Threading.Interlocked.Increment (ref s_nextId));
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_components = new List<Component> ();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] internal bool m_keep;
		[NonSerialized] string m_tag = "Untagged";
		[NonSerialized] int m_layer;

		public GameObject () : this ("New Game Object") {}

		public GameObject (string name)
		{
			this.name = name;
			m_transform = new Transform ();
			m_transform.m_gameObject = this;
			m_components.Add (m_transform);
			World.Register (this);
		}

		public GameObject (string name, params Type[] components) : this (name)
		{
			foreach (Type t in components)
				AddComponent (t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// This stub accepts any string as a tag and compares it as it stands. Unity throws when a
		/// tag that is not defined in the project is set, and logs an error when CompareTag is
		/// given one.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// This stub takes any integer as a layer. Unity keeps a layer within 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_isAsset || m_destroyed)
					return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		public void SetActive (bool value)
		{
			if (m_activeSelf == value)
				return;
			List<KeyValuePair<GameObject, bool>> before = World.ActiveStates (this);
			m_activeSelf = value;
			World.ApplyActivation (before);
		}

		public bool CompareTag (string tag) { return m_tag == tag; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type componentType)
		{
			// This stub reads only m_Type0 of each RequireComponent attribute. Unity also adds the
			// second and third types that the attribute can name.
			foreach (object a in componentType.GetCustomAttributes (typeof (RequireComponent), true)) {
				Type required = ((RequireComponent)a).m_Type0;
				if (required != null && GetComponent (required) == null)
					AddComponent (required);
			}
			Component c = World.Attach (this, componentType);
			World.AfterAdd (c);
			return c;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType (c))
					return c;
			return null;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in m_components)
				if (c is T t)
					return t;
			return default (T);
		}

		public T GetComponentInChildren<T> ()
		{
			T[] all = GetComponentsInChildren<T> (false);
			return all.Length > 0 ? all [0] : default (T);
		}

		public T[] GetComponentsInChildren<T> () { return GetComponentsInChildren<T> (false); }

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			List<T> found = new List<T> ();
			Collect (this, includeInactive, found);
			return found.ToArray ();
		}

		static void Collect<T> (GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.m_isAsset)
				return;
			foreach (Component c in go.m_components)
				if (c is T t)
					found.Add (t);
			foreach (Transform child in go.m_transform.m_children)
				Collect (child.m_gameObject, includeInactive, found);
		}

		/// <summary>
		/// This stub searches every object up the parent chain, inactive ones included. Unity's
		/// GetComponentInParent without includeInactive returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T> ()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent) {
				T found = t.m_gameObject.GetComponent<T> ();
				if (found != null)
					return found;
			}
			return default (T);
		}

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray ())
					if (c is MonoBehaviour mb && World.Send (mb, methodName, value == null ? new object[0] : new[] { value }))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active scene object with that name; a name with slashes is a path from a root.</summary>
		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string[] parts = name.TrimStart ('/').Split (new[] { '/' }, 2);
				foreach (GameObject root in World.Roots ())
					if (root.name == parts [0] && root.activeInHierarchy) {
						Transform t = root.transform.Find (parts [1]);
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in World.Objects ())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag (string tag)
		{
			foreach (GameObject go in World.Objects ())
				if (go.m_tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.m_transform; } }

		public override string name {
			get { return m_gameObject == null ? base.name : m_gameObject.name; }
			set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; }
		}

		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag (string tag) { return m_gameObject.CompareTag (tag); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public Component GetComponent (Type type) { return m_gameObject.GetComponent (type); }
		public T GetComponent<T> () { return m_gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () { return m_gameObject.GetComponentInChildren<T> (); }
		public T[] GetComponentsInChildren<T> () { return m_gameObject.GetComponentsInChildren<T> (false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return m_gameObject.GetComponentsInChildren<T> (includeInactive); }
		public T GetComponentInParent<T> () { return m_gameObject.GetComponentInParent<T> (); }

		// Called by the world when the component joins or leaves a scene object.
		internal virtual void OnAttach () {}
		internal virtual void OnDetach () {}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb)
					World.EnabledChanged (mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal bool m_onEnableCalled;

		public Coroutine StartCoroutine (IEnumerator routine) { return World.StartCoroutine (this, routine); }

		public Coroutine StartCoroutine (string methodName)
		{
			return World.StartCoroutine (this, (IEnumerator)World.Call (this, methodName));
		}

		public void StopAllCoroutines () { World.StopCoroutines (this, c => true); }

		/// <summary>Calls the named method after time seconds of game time.</summary>
		public void Invoke (string methodName, float time) { World.AddInvoke (this, methodName, time, -1f); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { World.AddInvoke (this, methodName, time, repeatRate); }
		public void CancelInvoke () { World.CancelInvoke (this, null); }
		public void CancelInvoke (string methodName) { World.CancelInvoke (this, methodName); }
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent, and the tree of children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform> ();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform () {}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint (m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse (m_parent.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return m_parent == null ? m_localScale : Vector3.Scale (m_parent.lossyScale, m_localScale); }
		}

		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler (value); } }

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			// This stub passes the object's current up vector as the hint. Unity's forward setter
			// looks along the value with the world up instead, so the two give different rotations
			// for a rolled or tilted object.
			set { rotation = Quaternion.LookRotation (value, up); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = FromToRotation (Vector3.right, value); }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = FromToRotation (Vector3.up, value); }
		}

		// The shortest rotation taking from onto to.
		static Quaternion FromToRotation (Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross (from, to);
			float angle = Vector3.Angle (from, to);
			if (axis.sqrMagnitude < 1e-12f)
				axis = angle > 90f ? Vector3.Cross (from, Mathf.Abs (from.x) < 0.9f ? Vector3.right : Vector3.up) : from;
			return Quaternion.AngleAxis (angle, axis);
		}

		public Transform parent {
			get { return m_parent; }
			set { SetParent (value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild (int index) { return m_children [index]; }
		public IEnumerator GetEnumerator () { return new List<Transform> (m_children).GetEnumerator (); }

		/// <summary>The child with that name, or the descendant at a path such as "a/b".</summary>
		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.m_children)
					if (child.name == part) {
						next = child;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild (string name) { return Find (name); }

		public void SetParent (Transform parent) { SetParent (parent, true); }

		public void SetParent (Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
				return;
			for (Transform t = parent; t != null; t = t.m_parent)
				if (t == this)
					throw new InvalidOperationException ("A transform can't be its own ancestor.");
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			List<KeyValuePair<GameObject, bool>> before = World.ActiveStates (m_gameObject);
			if (m_parent != null)
				m_parent.m_children.Remove (this);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_localScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
			}
			World.ApplyActivation (before);
		}

		static float Div (float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 TransformPoint (Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale (m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint (p);
		}

		public Vector3 InverseTransformPoint (Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint (position);
			p = Quaternion.Inverse (m_localRotation) * (p - m_localPosition);
			return new Vector3 (Div (p.x, m_localScale.x), Div (p.y, m_localScale.y), Div (p.z, m_localScale.z));
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public void Rotate (Vector3 eulerAngles) { Rotate (eulerAngles, Space.Self); }

		public void Rotate (Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler (eulerAngles);
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * q;
			else
				rotation = q * rotation;
		}

		/// <summary>Turns angle degrees about the axis, given in local or world space.</summary>
		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				m_localRotation = m_localRotation * Quaternion.AngleAxis (angle, axis);
			else
				rotation = Quaternion.AngleAxis (angle, axis) * rotation;
		}

		public void LookAt (Transform target) { LookAt (target.position, Vector3.up); }
		public void LookAt (Transform target, Vector3 worldUp) { LookAt (target.position, worldUp); }
		public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }

		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation (d, worldUp);
		}
	}
}
