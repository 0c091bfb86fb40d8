// Stand-in for Unity's Object.Instantiate (UnityEngine): deep copy of a GameObject tree and its components' fields, public and private:
// values, strings, Object references (re-pointed at the copies inside the tree), new arrays/lists, deep copies of [Serializable] objects;
// [NonSerialized] fields, delegates and other references keep the copy's own value. The copy is a scene object (Awake/OnEnable when active).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				// An Object that is neither a GameObject nor a Component is copied shallowly here,
				// so its reference fields, such as lists and arrays, are shared with the original;
				// Unity builds such a copy through serialization instead.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (Transform t in clone.transform.Walk()) { t.go.inScene = true; Engine.Register(t.go); }
			foreach (Component c in clone.transform.Walk().Where(t => t.go.activeInHierarchy).SelectMany(t => t.go.components).ToList())
				if (!c.destroyed) Engine.Awaken(c);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			bool was = Engine.loadingAsset;
			Engine.loadingAsset = true;
			GameObject go = new GameObject(src.name) { layer = src.layer, tag = src.tag, activeSelfFlag = src.activeSelfFlag };
			Engine.loadingAsset = was;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (!(parent is null)) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children) CopyTree(child.go, t, map);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type type = src.GetType(); type != null && !engineBases.Contains(type); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field is copied here, private or readonly, with or without
					// SerializeField. Unity copies only the fields it serializes, so its clone
					// leaves other private fields at the new instance's initial values.
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (CopyValue(f.GetValue(src), f.FieldType, map, 0, out object v)) f.SetValue(dst, v);
				}
		}

		static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || type.IsValueType || value.GetType().IsValueType) return true;
			if (value is Object o) { if (map.TryGetValue(o, out Object m)) result = m; return true; }
			// Here, values nested more than six levels deep keep the new instance's own value;
			// Unity's serializer stops at ten levels.
			if (value is Delegate || depth > 6) return false;
			if (value is Array arr)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) if (CopyValue(arr.GetValue(i), arr.GetType().GetElementType(), map, depth + 1, out object e)) copy.SetValue(e, i);
				result = copy; return true;
			}
			Type vt = value.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, vt.GetGenericArguments()[0], map, depth + 1, out object e) ? e : item);
				result = copy; return true;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(vt, true);
				// Inside a nested serializable object, [NonSerialized] fields are copied too here,
				// because only CopyFields checks for that attribute; Unity skips such fields at
				// every level.
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (CopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out object e)) f.SetValue(copy, e);
				result = copy; return true;
			}
			return false;
		}
	}
}
