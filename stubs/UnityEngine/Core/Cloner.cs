// Stands in for Unity's Instantiate: clones a hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Clones an object the way Instantiate does: a new instance of each component (field initialisers run), then
	/// public and [SerializeField] fields copied ([Serializable] objects, arrays and lists deep-copied); references
	/// to objects inside the clone point at their clones. The stand-ins' own components copy all their fields.
	/// </summary>
	internal static class Cloner
	{
		static readonly Assembly stubs = typeof(Cloner).Assembly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null) return CloneAsset(original);
			Object result = null;
			Engine.Build(() =>
			{
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				var root = CreateTree(sourceRoot, map);
				root.name = sourceRoot.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, worldPositionStays && position == null);
				if (position != null) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
				foreach (var pair in map.ToList())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
				result = (Object)map[original];
			});
			return result;
		}

		static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			map[source] = go;
			var t = go.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (!source.activeSelf) go.SetActive(false);
			foreach (var c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					var copy = go.AddComponentInternal(c.GetType());
					map[c] = copy;
					if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
				}
			foreach (var child in source.transform.children.ToList()) CreateTree(child.gameObject, map).transform.SetParent(t, false);
			foreach (var c in go.components.Skip(1)) Engine.Added(c);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			// Copies every field of the asset, serialized or not, unlike Unity, which copies only
			// serialized data.
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && !core.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool Serialized(FieldInfo f, bool all)
		{
			if (f.FieldType.IsSubclassOf(typeof(Delegate)) || f.IsNotSerialized) return false;
			if (all || f.DeclaringType.Assembly == stubs) return true;
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool all = false)
		{
			foreach (var f in Fields(from.GetType()))
				if (Serialized(f, all)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			// A null field stays null even when its type is a [Serializable] class, which Unity
			// would fill with a new instance.
			if (value == null) return null;
			if (value is Object u) return map.TryGetValue(u, out var clone) ? clone : u;
			var type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (map.TryGetValue(value, out var done)) return done;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Dictionaries are copied here, though Unity does not serialize them and its clone
			// would keep whatever its own field initializer made.
			if (value is IDictionary dict && type.IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map);
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				CopyFields(value, copy, map, type.Assembly == stubs);
				return copy;
			}
			// A reference to a class that is not serializable is shared with the original here;
			// Unity leaves such a field as the new instance's initializer set it.
			return value;
		}
	}
}
