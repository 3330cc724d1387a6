// Stand-in for Unity's Instantiate copy: a new tree of new components whose serialized fields are copied, references into the tree redirected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Clone
	{
		internal static Object Copy(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
				return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var go = CreateTree(srcGo, map);
			go.name = srcGo.name + "(Clone)";
			go.m_ActiveSelf = false;
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, c.GetType(), map);
			Transform t = go.transform, st = srcGo.transform;
			t.localPosition = st.position; t.localRotation = st.rotation;
			if (position != null) { t.SetParent(parent, false); t.position = position.Value; t.rotation = rotation.Value; }
			else if (parent != null)
			{
				if (!worldPositionStays) { t.localPosition = st.localPosition; t.localRotation = st.localRotation; }
				t.SetParent(parent, worldPositionStays);
			}
			go.m_ActiveSelf = srcGo.m_ActiveSelf;
			EngineLoop.ActiveChanged(go, false);
			return map[original] as Object;
		}

		static GameObject CreateTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { m_ActiveSelf = src.m_ActiveSelf };
			Transform st = src.transform, t = go.transform;
			if (st.GetType() != typeof(Transform)) { t.ReplaceWith((Transform)Activator.CreateInstance(st.GetType(), true)); t = go.transform; }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go; map[st] = t;
			foreach (var sc in src.m_Components)
			{
				if (sc is Transform) continue;
				var c = (Component)Activator.CreateInstance(sc.GetType(), true);
				go.Attach(c);
				if (sc is Behaviour sb) ((Behaviour)c).enabled = sb.enabled;
				map[sc] = c;
			}
			foreach (var ch in st.m_Children)
			{
				var ct = CreateTree(ch.gameObject, map).transform;
				ct.m_Parent = t;
				t.m_Children.Add(ct);
			}
			return go;
		}

		// Unity's rule for scripts: public or [SerializeField], not [NonSerialized], static, readonly or delegates.
		// The engine's own components keep all their state in their fields, so all of them are copied.
		internal static bool IsSerialized(FieldInfo f, bool allVisibilities)
		{
			return !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
				&& (allVisibilities || f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			bool engine = type.Assembly == typeof(Object).Assembly;
			for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f, engine) && TryCopy(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
		}

		static bool TryCopy(object v, Dictionary<object, object> map, out object r)
		{
			r = v;
			// A null field stays null in the copy, whereas Unity's serializer gives a null
			// [Serializable] class field a new empty instance.
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
			var type = v.GetType();
			if (v is Array a)
			{
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, out var e)) copy.SetValue(e, i);
				r = copy;
				return !typeof(Delegate).IsAssignableFrom(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) list.Add(TryCopy(item, map, out var e) ? e : null);
				r = list;
				return !typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]);
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || v is Delegate) return false;
			r = NewInstance(type);
			CopyFields(v, r, type, map);
			return true;
		}

		internal static object NewInstance(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
