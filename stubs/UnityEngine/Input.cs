// Stand-in for UnityEngine.Input: state set by the host (SetTouch, SetKey, acceleration); edges taken at the start of each EngineLoop.Step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public sealed class Input
	{
		static bool s_Touch, s_Down, s_PrevDown;
		static Vector3 s_TouchPos, s_MousePos;
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_Cur = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();

		/// <summary>Stand-in: the touch (mouse button 0) is down or up at screen pixel screenPos from the next frame on.</summary>
		public static void SetTouch(bool down, Vector3 screenPos) { s_Touch = down; s_TouchPos = screenPos; }
		/// <summary>Stand-in: the key is down or up from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }

		internal static void NewFrame()
		{
			s_PrevDown = s_Down; s_Down = s_Touch; s_MousePos = s_TouchPos;
			s_Prev.Clear(); s_Prev.UnionWith(s_Cur); s_Cur.Clear(); s_Cur.UnionWith(s_Keys);
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down && !s_PrevDown; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Down && s_PrevDown; }
		public static Vector3 mousePosition { get { return s_MousePos; } }
		public static bool GetKeyDown(KeyCode key) { return s_Cur.Contains(key) && !s_Prev.Contains(key); }
		public static Vector3 acceleration { get; set; }
	}
}
