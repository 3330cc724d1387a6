// Stand-in for the Unity player loop: EngineLoop.Step() runs one frame of 1/60 s (messages, physics step, coroutines, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done;
		internal Coroutine() { }
	}

	public static class EngineLoop
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> s_DestroyQueue = new List<(Object, float)>();

		/// <summary>Steps one frame of 1/60 s.</summary>
		public static void Step()
		{
			Time.NewFrame();
			Input.NewFrame();
			SceneManagement.SceneManager.ActivatePending();
			foreach (var mb in Behaviours())
				if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled) { mb.m_Started = true; Call(mb, "Start"); }
			// There is no cap on fixed steps per frame, unlike Unity, which limits catch-up with
			// Time.maximumDeltaTime.
			while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Run("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Run("Update");
			RunCoroutines();
			Run("LateUpdate");
			foreach (var d in s_DestroyQueue.ToArray())
				if (d.time <= Time.time) { s_DestroyQueue.Remove(d); DestroyNow(d.obj); }
		}

		/// <summary>Stand-in: the device's home button (true) and the return to the app (false): OnApplicationPause to every active script.</summary>
		public static void ApplicationPause(bool pause)
		{
			foreach (var mb in Behaviours())
				if (mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "OnApplicationPause", pause);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var go in GameObject.s_Scene.ToArray())
				foreach (var c in go.m_Components) if (c is MonoBehaviour mb) l.Add(mb);
			return l;
		}
		static void Run(string message)
		{
			foreach (var mb in Behaviours())
				if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, message);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			return s_Methods[(type, name)] = found;
		}

		// Calls a message (any visibility, 0 or 1 parameter); an exception is logged as in Unity. False when there is no such method.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			var m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			try
			{
				var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Here any message that returns an IEnumerator runs as a coroutine, Update
				// included; Unity does this only for Start and some event messages.
				if (r is IEnumerator e) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			return true;
		}

		internal static void AwakeEnable(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_EnableCalled = true; Call(mb, "OnEnable"); }
		}
		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) AwakeEnable(mb); else Disable(mb);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was) Activate(go);
			else if (was && !now) Deactivate(go);
		}
		static void Activate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed) AwakeEnable(mb);
			}
			foreach (var ch in go.transform.m_Children.ToArray())
				if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); Disable(mb); }
			foreach (var ch in go.transform.m_Children.ToArray())
				if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
		}

		internal static void QueueDestroy(Object obj, float time) { s_DestroyQueue.Add((obj, time)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			GameObject.s_Scene.Remove(go);
			foreach (var ch in go.transform.m_Children.ToArray()) DestroyTree(ch.gameObject);
		}
		static void DestroyBehaviour(MonoBehaviour mb)
		{
			StopCoroutines(mb, co => true);
			Disable(mb);
			if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = mb, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			co.m_Frame = Time.frameCount;
			co.m_Wait = null;
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
				var top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.m_Done = true; return; }
				if (!moved) { co.m_Stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				if (cur is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
				co.m_Wait = cur;
				return;
			}
		}
		static bool Ready(Coroutine co)
		{
			switch (co.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= co.m_Until;
				case Coroutine c: return c.m_Done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
		static void RunCoroutines()
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Frame == Time.frameCount) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (var co in s_Coroutines) if (ReferenceEquals(co.m_Owner, mb) && match(co)) co.m_Done = true;
		}
	}
}
