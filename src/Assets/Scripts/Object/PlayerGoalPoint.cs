/*
 * Goal marker that sways gently until the player touches it. Then it calls the registered goal
 * action, plays its goal animation, spawns an effect and switches to a spring-back scale. The goal
 * action is called directly, so SetGoalFunc has to run first. A respawning player does not trigger
 * the goal.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ゴール地点.
/// </summary>
public class PlayerGoalPoint : MonoBehaviour {
	/// <summary>
	/// ゴールエフェクト.
	/// </summary>
	public GameObject prefEffectGoal;

	/// <summary>
	/// ゴールしたときに行う処理.
	/// </summary>
	/// <returns>The goal func.</returns>
	private UnityAction m_GoalFunc;

	/// <summary>
	/// 秒数.
	/// </summary>
	/// <returns>The sec.</returns>
	private float m_Sec;

	/// <summary>
	/// 状態.
	/// </summary>
	/// <returns>The state.</returns>
	private int m_State = 0;

	private float m_ScaleVel;
	private float m_ScaleOfs;

	public void SetGoalFunc (UnityAction act) {
		m_GoalFunc = act;
	}

	void FixedUpdate () {
		if (m_State == 0) {
			// Time advances at half speed and wraps at 2, which is one full cycle of the slower
			// rotation sine.
			m_Sec += GameTime.fixedDeltaTime*0.5f;
			if (m_Sec > 2.0f) {
				m_Sec -= 2.0f;
			}
			float yofs = Mathf.Sin(m_Sec*Mathf.PI*2.0f);
			float rofs = Mathf.Sin(m_Sec*Mathf.PI);
			transform.localScale = new Vector3(yofs*0.05f+1.0f, 1.0f, 1.0f);
			transform.localRotation = Quaternion.Euler(0, 0, rofs*2.0f);
		} else {
			m_ScaleVel *= 0.9f;
			m_ScaleVel += (1.0f-m_ScaleOfs)*0.50f;
			m_ScaleOfs += m_ScaleVel;
			transform.localScale = new Vector3(m_ScaleOfs, m_ScaleOfs, 1.0f);
		}
	}

	void OnTriggerEnter2D (Collider2D coll) {
		PlayerObject player = coll.GetComponent<PlayerObject>();

		if (player == null) { return; }
		if (player.IsRespawn()) { return; }

		// ゴールしたときに行う処理を呼ぶ.
		m_GoalFunc();

		// ゴールしたときのアニメーション.
		gameObject.GetComponentInChildren<Animator>().Play("goal_out");
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;

		// エフェクトを召喚する.
		Util.Instantiate(prefEffectGoal, transform);

		m_ScaleVel = 0.0f;
		// Starting at 1.25 with zero velocity, the spring pulls the scale back toward 1, and a
		// damping of 0.9 per step lets it settle.
		m_ScaleOfs = 1.25f;
		m_State = 1;
	}

	void OnDrawGizmos () {
		// リスポーン地点の当たり判定を描画する.
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(transform.position, 1.0f);
	}
}
