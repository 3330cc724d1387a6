// Stand-in for UnityEngine.GameObject: components, activation, hierarchy search, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_Scene = new List<GameObject>();
		internal static bool s_AssetMode;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_IsAsset, m_DontDestroy;

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = s_AssetMode;
			if (!m_IsAsset) s_Scene.Add(this);
			Attach(new Transform());
		}

		internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public bool activeInHierarchy { get { return !m_IsAsset && ActiveIgnoringAsset; } }
		internal bool ActiveIgnoringAsset { get { var p = transform.parent; return m_ActiveSelf && (p == null || p.gameObject.ActiveIgnoringAsset); } }

		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			EngineLoop.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform tr) { transform.ReplaceWith(tr); return tr; }
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy) EngineLoop.AwakeEnable(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			if (includeInactive || ActiveIgnoringAsset) Collect(l, includeInactive);
			return l.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.ActiveIgnoringAsset) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			foreach (var c in m_Components) if (c is T t) list.Add(t);
			foreach (var ch in transform.m_Children.ToArray())
				if (includeInactive || ch.gameObject.m_ActiveSelf) ch.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) found |= EngineLoop.Call(mb, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
