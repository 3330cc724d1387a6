using UnityEngine;

/// <summary>
/// スイッチギミック.
/// </summary>
public class GimmickSwitch : GimmickBase {
	/// <summary>
	/// ギミックを破壊するまでの時間.
	/// </summary>
	const float DESTROY_DELAY_TIME = 4.0f;

	/// <summary>
	/// スプライトのプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject m_PrefSprite;

	/// <summary>
	/// ワールドフラグを設定するギミックのアンカー.
	/// </summary>
	/// <returns>The anchor.</returns>
	[SerializeField]
	private GameObject m_Anchor;

	/// <summary>
	/// セットするワールドフラグ.
	/// </summary>
	/// <returns>The world flag.</returns>
	private int m_SetFlagID;

	/// <summary>
	/// セットするフラグ.
	/// </summary>
	/// <returns>The flag.</returns>
	private bool m_SetFlag;

	/// <summary>
	/// 当たり判定の大きさ.
	/// </summary>
	/// <returns>The coll size.</returns>
	private float m_CollSize = 0.5f;

	/// <summary>
	/// ギミックのビュー
	/// </summary>
	/// <returns>The view.</returns>
	private GameObject m_View;

	/// <summary>
	/// ギミックのアンカー.
	/// </summary>
	/// <returns>The anchor body.</returns>
	private Rigidbody2D m_AnchorBody;

	/// <summary>
	/// ビューのスケールベロシティ.
	/// </summary>
	/// <returns>The view scale vel.</returns>
	private float m_ViewScaleVel;

	/// <summary>
	/// ビューのスケール.
	/// </summary>
	/// <returns>The view scale.</returns>
	private float m_ViewScale = 1.0f;

	/// <summary>
	/// アニメーションのタイマー.
	/// </summary>
	/// <returns>The timer.</returns>
	private CommonTimer m_TimerAnim;

	/// <summary>
	/// アニメーション番号.
	/// </summary>
	/// <returns>The state.</returns>
	private int m_AnimState = -1;

	// Use this for initialization
	public override void OnStart () {
        base.OnStart ();
		m_SetFlagID = setData.prmInt02;
		// A prmInt03 of 0 makes the switch set its flag to true; any other value makes it set
		// false.
		m_SetFlag = setData.prmInt03 == 0;
		// The flag starts opposite to the target, so the switch stays armed until it fires.
		StageFlagManager.SetFlag(m_SetFlagID, !m_SetFlag);
		m_View = Util.Instantiate(m_PrefSprite, m_Anchor.transform);
		m_AnchorBody = m_Anchor.GetComponent<Rigidbody2D>();
		m_TimerAnim = new CommonTimer();
	}
	
	// Update is called once per frame
	public override void OnUpdate () {
		// Once the flag holds the target value, whether set here or elsewhere, overlap checks stop
		// until Reset.
		if (StageFlagManager.GetFlag(m_SetFlagID) == m_SetFlag) { return; }

		Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, m_CollSize);

		for (int i = 0; i < colls.Length; i++) {
			PlayerWave obj = colls[i].gameObject.GetComponent<PlayerWave>();
			if (obj != null) {
				StageFlagManager.SetFlag(m_SetFlagID, m_SetFlag);
				StartCoroutine(Util.DelayMethod(DESTROY_DELAY_TIME, () => {
					m_View.SetActive(false);
				}));
				SoundManager.PlaySE("SE_GMK_SWITCH");

				// 初期化.
				m_ViewScale = 2.0f;
				m_TimerAnim.Init(2.0f);
				Animator anim = m_View.GetComponentInChildren<Animator>();
				if (anim != null) {
					anim.enabled = true;
				}
				m_AnimState = 0;

				Debug.LogFormat("FlagID : {0} を {1} にします", m_SetFlagID, m_SetFlag ? "true" : "false");
				// Stops after the first wave found, so several overlapping waves trigger only
				// once.
				break;
			}
		}
	}

	/// <summary>
	/// 固定アップデート.
	/// </summary>
	public override void OnFixedUpdate () {
		switch (m_AnimState) {
		case 0:
			if (m_TimerAnim.Update()) {
				m_TimerAnim.Init(1.0f);
				m_AnimState = 1;
			}
			// Damped spring toward scale 1. Starting at 2 with no velocity: velocity -0.5 gives
			// scale 1.5, then -0.65 gives 0.85.
			m_ViewScaleVel *= 0.8f;
			m_ViewScaleVel += (1.0f-m_ViewScale)*0.5f;
			m_ViewScale += m_ViewScaleVel;
			m_View.transform.localScale = new Vector3(m_ViewScale, m_ViewScale, 1.0f);
			break;
		case 1:
			// Halves the scale every fixed step, shrinking the view toward zero.
			m_ViewScale *= 0.5f;
			m_View.transform.localScale = new Vector3(m_ViewScale, m_ViewScale, 1.0f);
			break;
		}
	}

	/// <summary>
	/// リセット.
	/// </summary>
	public override void Reset () {
		// Cancels a pending hide so it cannot hide the view after the reset.
		StopAllCoroutines();
		m_View.SetActive(true);
		m_AnimState = -1;
		m_ViewScale = 1.0f;
		m_ViewScaleVel = 0.0f;
		m_View.transform.localScale = new Vector3(m_ViewScale, m_ViewScale, 1.0f);

		m_AnchorBody.position = transform.position;
		m_AnchorBody.rotation = 0.0f;
		m_AnchorBody.velocity = Vector2.zero;
		m_AnchorBody.angularVelocity = 0.0f;

		// Re-arms the switch.
		StageFlagManager.SetFlag(m_SetFlagID, !m_SetFlag);
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, m_CollSize);
	}
}
