using UnityEngine;

public class PlayerCoin : MonoBehaviour {
	/// <summary>
	/// タイマー.
	/// </summary>
	private CommonTimer m_Timer;

	// Use this for initialization
	void Start () {
		m_Timer = new CommonTimer();
		m_Timer.Init(10.0f);
	}
	
	void FixedUpdate () {
		// The coin removes itself once the timer set to 10.0 in Start reports done.
		if (m_Timer.FixedUpdate()) {
			Destroy(gameObject);
		}
	}
}
