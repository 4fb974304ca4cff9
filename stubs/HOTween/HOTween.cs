// Stand-in for the HOTween tween library: tweens move the named fields and properties of their
// targets (numbers, vectors, colours, quaternions) over time on the engine stand-in's frame loop,
// with the easing types the game uses, and call their callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	/// <summary>
	/// Tweens run on one hidden engine object that steps every live tween each frame by scaled or
	/// unscaled delta time. Compared with HOTween, this stub has no sequencing, loops, delays or
	/// tween plugins, and supports only the ease and update types listed below.
	/// </summary>
	public class TweenDelegate
	{
		public delegate void TweenCallback ();
		public delegate void TweenCallbackWParms (TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only seven eases exist here. HOTween also has in-out, back, elastic and bounce eases, among
	/// others.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInQuad,
		EaseOutQuad,
		EaseInCubic,
		EaseOutCubic,
	}

	/// <summary>
	/// HOTween also offers LateUpdate and FixedUpdate stepping; this stub has only these two.
	/// </summary>
	public enum UpdateType
	{
		Update,
		TimeScaleIndependentUpdate,
	}

	public class TweenEvent
	{
		public readonly object[] parms;
		internal TweenEvent (object[] parms) { this.parms = parms; }
	}

	/// <summary>
	/// This stub carries only properties, ease, update type and the complete and update callbacks.
	/// HOTween's TweenParms also sets loops, delay and more, which are missing here.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<(string name, object value, bool relative)> m_props = new List<(string, object, bool)> ();
		internal EaseType m_ease = EaseType.EaseOutQuad;
		internal AnimationCurve m_curve;
		internal UpdateType m_updateType = Holoville.HOTween.UpdateType.Update;
		internal Action m_onComplete;
		internal Action m_onUpdate;

		public TweenParms Prop (string p_propName, object p_endValOrPlugin) { return Prop (p_propName, p_endValOrPlugin, false); }

		/// <summary>
		/// The value is always taken as a plain end value or offset. Unlike HOTween, a plugin
		/// object passed here is not recognised, so it fails when cast during the first step and
		/// the tween is dropped.
		/// </summary>
		public TweenParms Prop (string p_propName, object p_endValOrPlugin, bool p_isRelative)
		{
			m_props.Add ((p_propName, p_endValOrPlugin, p_isRelative));
			return this;
		}

		public TweenParms Ease (EaseType p_easeType)
		{
			m_ease = p_easeType;
			m_curve = null;
			return this;
		}

		public TweenParms Ease (AnimationCurve p_animationCurve)
		{
			m_curve = p_animationCurve;
			return this;
		}

		public TweenParms OnComplete (TweenDelegate.TweenCallback p_function)
		{
			m_onComplete = p_function == null ? null : new Action (p_function);
			return this;
		}

		public TweenParms OnComplete (TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			m_onComplete = p_function == null ? null : () => p_function (new TweenEvent (p_funcParms));
			return this;
		}

		public TweenParms OnUpdate (TweenDelegate.TweenCallback p_function)
		{
			m_onUpdate = p_function == null ? null : new Action (p_function);
			return this;
		}

		public TweenParms UpdateType (UpdateType p_updateType)
		{
			m_updateType = p_updateType;
			return this;
		}
	}

	public abstract class ABSTweenComponent
	{
		public bool enabled = true;
		public bool autoKillOnComplete = true;
		internal bool m_paused;
		internal bool m_killed;

		public bool isComplete { get; internal set; }
		public bool isReversed { get; internal set; }

		public void Play () { m_paused = false; }
		public void Pause () { m_paused = true; }

		/// <summary>Turns the direction of play; with forcePlay it also plays.</summary>
		public void Reverse (bool p_forcePlay = false)
		{
			isReversed = !isReversed;
			if (isReversed)
				isComplete = false;
			if (p_forcePlay)
				Play ();
		}

		/// <summary>Stops for good; the completion callback is not called.</summary>
		public void Kill () { m_killed = true; }
	}

	/// <summary>
	/// Empty in this stub. HOTween's Sequence holds tweens through Append, Insert and similar
	/// calls, none of which exist here.
	/// </summary>
	public class Sequence : ABSTweenComponent {}

	public class Tweener : ABSTweenComponent
	{
		class Prop
		{
			public MemberInfo Member;
			public object Start;
			public object End;
		}

		readonly object m_target;
		readonly float m_duration;
		readonly TweenParms m_parms;
		readonly List<Prop> m_props = new List<Prop> ();
		float m_elapsed;

		internal Tweener (object target, float duration, TweenParms parms, bool from)
		{
			m_target = target;
			m_duration = duration;
			m_parms = parms;
			foreach ((string name, object value, bool relative) p in parms.m_props) {
				MemberInfo member = Find (target.GetType (), p.name);
				if (member == null)
					throw new ArgumentException ("HOTween: " + target.GetType ().Name + " has no field or property " + p.name);
				object current = Get (member);
				object other = p.relative ? Add (current, p.value) : Convert (p.value, current);
				m_props.Add (from ? new Prop { Member = member, Start = other, End = current } : new Prop { Member = member, Start = current, End = other });
				if (from)
					Set (member, Value (current, other, 0f));
			}
		}

		internal UpdateType UpdateType { get { return m_parms.m_updateType; } }

		static MemberInfo Find (Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null; t = t.BaseType) {
				MemberInfo m = (MemberInfo)t.GetProperty (name, flags) ?? t.GetField (name, flags);
				if (m != null)
					return m;
			}
			return null;
		}

		object Get (MemberInfo m) { return m is PropertyInfo p ? p.GetValue (m_target) : ((FieldInfo)m).GetValue (m_target); }

		void Set (MemberInfo m, object value)
		{
			if (m is PropertyInfo p)
				p.SetValue (m_target, value);
			else
				((FieldInfo)m).SetValue (m_target, value);
		}

		// The end value in the member's own type; a quaternion may be given as euler angles.
		static object Convert (object end, object current)
		{
			if (current is float && !(end is float))
				return System.Convert.ToSingle (end);
			if (current is int && !(end is int))
				return System.Convert.ToInt32 (end);
			return end;
		}

		static object Add (object a, object b)
		{
			switch (a) {
			case float f: return f + System.Convert.ToSingle (b);
			case int i: return i + System.Convert.ToInt32 (b);
			case Vector2 v2: return v2 + (Vector2)b;
			case Vector3 v3: return v3 + (Vector3)b;
			case Color c: return c + (Color)b;
			default: throw new ArgumentException ("HOTween: can't tween " + a.GetType ().Name + " relatively");
			}
		}

		static object Value (object start, object end, float e)
		{
			switch (start) {
			case float f: return f + ((float)end - f) * e;
			case int i: return (int)Math.Round (i + ((int)end - i) * e);
			case Vector2 v2: Vector2 w2 = (Vector2)end; return new Vector2 (v2.x + (w2.x - v2.x) * e, v2.y + (w2.y - v2.y) * e);
			case Vector3 v3: return v3 + ((Vector3)end - v3) * e;
			case Color c: return c + ((Color)end - c) * e;
			case Quaternion q:
				if (end is Vector3 euler) {
					Vector3 s = q.eulerAngles;
					return Quaternion.Euler (s + (euler - s) * e);
				}
				return Quaternion.Slerp (q, (Quaternion)end, e);
			default: throw new ArgumentException ("HOTween: can't tween " + start.GetType ().Name);
			}
		}

		float Eased (float t)
		{
			if (m_parms.m_curve != null)
				return m_parms.m_curve.Evaluate (t);
			switch (m_parms.m_ease) {
			case EaseType.EaseInSine: return 1f - (float)Math.Cos (t * Math.PI / 2);
			case EaseType.EaseOutSine: return (float)Math.Sin (t * Math.PI / 2);
			case EaseType.EaseInQuad: return t * t;
			case EaseType.EaseOutQuad: return t * (2f - t);
			case EaseType.EaseInCubic: return t * t * t;
			case EaseType.EaseOutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
			default: return t;
			}
		}

		/// <summary>Advances by dt seconds; false once the tween is over for good.</summary>
		internal bool Step (float dt)
		{
			if (m_killed || (m_target is UnityEngine.Object o && o == null))
				return false;
			if (!enabled || m_paused || isComplete)
				return true;
			m_elapsed = Mathf.Clamp (m_elapsed + (isReversed ? -dt : dt), 0f, m_duration);
			float e = Eased (m_duration > 0f ? m_elapsed / m_duration : 1f);
			foreach (Prop p in m_props)
				Set (p.Member, Value (p.Start, p.End, e));
			m_parms.m_onUpdate?.Invoke ();
			if (isReversed && m_elapsed <= 0f)
				m_paused = true;
			else if (!isReversed && m_elapsed >= m_duration) {
				isComplete = true;
				m_parms.m_onComplete?.Invoke ();
				if (autoKillOnComplete)
					m_killed = true;
			}
			return !m_killed;
		}
	}

	public class HOTween
	{
		static readonly List<Tweener> s_tweens = new List<Tweener> ();
		static TweenRunner s_runner;

		public static Tweener To (object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To (p_target, p_duration, new TweenParms ().Prop (p_propName, p_endVal));
		}

		/// <summary>Tweens the target's members from their values now to the given ones; it plays at once.</summary>
		public static Tweener To (object p_target, float p_duration, TweenParms p_parms) { return Add (new Tweener (p_target, p_duration, p_parms, false)); }

		/// <summary>Sets the target's members to the given values and tweens them back to their values now.</summary>
		public static Tweener From (object p_target, float p_duration, TweenParms p_parms) { return Add (new Tweener (p_target, p_duration, p_parms, true)); }

		static Tweener Add (Tweener t)
		{
			if (s_runner == null) {
				GameObject go = new GameObject ("HOTween");
				UnityEngine.Object.DontDestroyOnLoad (go);
				s_runner = go.AddComponent<TweenRunner> ();
			}
			s_tweens.Add (t);
			return t;
		}

		internal static void Update ()
		{
			foreach (Tweener t in s_tweens.ToArray ()) {
				bool alive;
				try {
					alive = t.Step (t.UpdateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
				} catch (Exception ex) {
					Debug.LogException (ex);
					alive = false;
				}
				if (!alive)
					s_tweens.Remove (t);
			}
		}
	}

	/// <summary>Steps the tweens each frame, as HOTween's own component does.</summary>
	internal class TweenRunner : MonoBehaviour
	{
		void Update () { HOTween.Update (); }
	}
}
