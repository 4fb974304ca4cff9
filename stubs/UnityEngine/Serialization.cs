// Stand-in for the game engine's serialization of component fields (UnityEngine): which fields a
// copy made by Instantiate carries over, and the blank placeholders that stand for the references
// a scene or prefab file would have wired but the start's builders leave empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsStub (Type t) { return t.Assembly == typeof (Serializer).Assembly; }

		/// <summary>
		/// The fields the engine serializes: public ones of the game's classes, and the state the
		/// stand-ins keep, when their type can be serialized.
		/// </summary>
		internal static IEnumerable<FieldInfo> SerializedFields (Type type)
		{
			for (Type t = type; t != null && t != typeof (Component) && t != typeof (Object) && t != typeof (object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (Fields))
					if (!f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && (f.IsPublic || IsStub (t)) && IsSerializable (f.FieldType, 0))
						yield return f;
		}

		static bool IsSerializable (Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof (string) || typeof (Object).IsAssignableFrom (t))
				return true;
			if (typeof (Delegate).IsAssignableFrom (t) || depth > 1)
				return false;
			if (t.IsArray)
				return t.GetArrayRank () == 1 && IsSerializable (t.GetElementType (), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>))
				return IsSerializable (t.GetGenericArguments () [0], depth + 1);
			if (t.IsValueType)
				return !t.IsGenericType;
			return IsSerializableClass (t);
		}

		internal static bool IsSerializableClass (Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable
				&& (t.Namespace == null || !t.Namespace.StartsWith ("System", StringComparison.Ordinal));
		}

		internal static void CopyFields (object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields (src.GetType ()))
				f.SetValue (dst, CopyValue (f.GetValue (src), map, 0));
		}

		/// <summary>
		/// A serialized value as the copy holds it: references into the copied tree point at the
		/// copy, lists and serializable classes are copied, everything else is shared.
		/// </summary>
		static object CopyValue (object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue (o, out object mapped) ? mapped : o;
			Type t = v.GetType ();
			if (t.IsValueType || v is string)
				return v;
			if (v is Array a) {
				Array copy = Array.CreateInstance (t.GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue (CopyValue (a.GetValue (i), map, depth + 1), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (t);
				foreach (object item in list)
					copy.Add (CopyValue (item, map, depth + 1));
				return copy;
			}
			if (depth < 7 && IsSerializableClass (t)) {
				object copy = New (t);
				foreach (FieldInfo f in SerializedFields (t))
					f.SetValue (copy, CopyValue (f.GetValue (v), map, depth + 1));
				return copy;
			}
			return v;
		}

		internal static object New (Type t)
		{
			return t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance (t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject (t);
		}
	}

	/// <summary>
	/// Gives the serialized fields that a builder left empty what a scene file would hold: empty
	/// strings and lists, new serializable objects, blank art (materials, textures, sounds, meshes),
	/// and for references a child object named after the field that carries the component.
	/// </summary>
	internal static class Placeholders
	{
		const int MaxDepth = 6;

		internal static void Fill (Component c) { Fill (c, c, 0, new List<Type> { c.GetType () }); }

		// chain holds the component types from the level's own object down to this placeholder; a
		// type already in it is not made again below itself.
		static void Fill (Component owner, object target, int depth, List<Type> chain)
		{
			if (target.GetType ().Assembly == typeof (Placeholders).Assembly || depth > MaxDepth)
				return;
			foreach (FieldInfo f in Serializer.SerializedFields (target.GetType ())) {
				object v = f.GetValue (target);
				Type t = f.FieldType;
				if (v is Object o ? !Object.IsNull (o) : v != null) {
					if (!(v is Object) && Serializer.IsSerializableClass (t))
						Fill (owner, v, depth + 1, chain);
					continue;
				}
				if (t == typeof (string))
					f.SetValue (target, "");
				else if (t.IsArray)
					f.SetValue (target, Array.CreateInstance (t.GetElementType (), 0));
				else if (t.IsGenericType)
					f.SetValue (target, Activator.CreateInstance (t));
				else if (t == typeof (GameObject) || t == typeof (Transform)) {
					GameObject child = Child (owner, f.Name);
					f.SetValue (target, t == typeof (GameObject) ? (object)child : child.transform);
				} else if (typeof (Component).IsAssignableFrom (t) && !t.IsAbstract && depth < MaxDepth && !chain.Contains (t)) {
					Component added = Child (owner, f.Name).AddComponent (t);
					f.SetValue (target, added);
					Fill (added, added, depth + 1, new List<Type> (chain) { t });
				} else if (t == typeof (Material))
					f.SetValue (target, new Material (f.Name));
				else if (t.IsAssignableFrom (typeof (Texture2D)))
					f.SetValue (target, new Texture2D (2, 2) { name = f.Name });
				else if (t == typeof (AudioClip))
					f.SetValue (target, AudioClip.Create (f.Name, 44100, 1, 44100, false));
				else if (t == typeof (Mesh))
					f.SetValue (target, new Mesh { name = f.Name });
				else if (Serializer.IsSerializableClass (t)) {
					object made = Serializer.New (t);
					f.SetValue (target, made);
					Fill (owner, made, depth + 1, chain);
				}
			}
		}

		static GameObject Child (Component owner, string name)
		{
			GameObject go = new GameObject (name);
			go.layer = owner.gameObject.layer;
			go.transform.SetParent (owner.transform, false);
			return go;
		}
	}
}
