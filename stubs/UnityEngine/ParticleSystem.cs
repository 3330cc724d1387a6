// Stand-in for UnityEngine.ParticleSystem: no particles; alive until stopped, or for 1 s after Play (or creation) unless it loops.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct ShapeModule
		{
			public Vector3 box { get; set; }
		}

		public bool loop = true;
		[System.NonSerialized] float m_Start = Time.time;
		[System.NonSerialized] bool m_Stopped;

		public ShapeModule shape { get { return new ShapeModule(); } }

		public void Play() { m_Stopped = false; m_Start = Time.time; }
		public void Stop() { m_Stopped = true; }
		public void Clear() { }
		public bool IsAlive() { return !m_Stopped && (loop || Time.time - m_Start < 1f); }
	}
}
