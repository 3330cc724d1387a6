// Stand-in for UnityEngine.Animator: no clips; every state lasts 1 s, normalizedTime = seconds in the state x speed (from Time.time).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		[System.NonSerialized] float m_Speed = 1f, m_Start = Time.time, m_Base;

		float time { get { return m_Base + (Time.time - m_Start) * m_Speed; } }

		public float speed
		{
			get { return m_Speed; }
			set { SetTime(time); m_Speed = value; }
		}

		/// <summary>
		/// Unlike Unity's fixed hash, string.GetHashCode can differ between runs.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public bool HasState(int layerIndex, int stateID) { return true; }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { SetTime(normalizedTime); }
		public void SetTime(double time) { m_Base = (float)time; m_Start = Time.time; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = time }; }
	}
}
