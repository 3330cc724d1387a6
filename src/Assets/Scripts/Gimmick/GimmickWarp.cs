/*
 * Warp pad that captures the player when it enters the trigger, pulls it toward the pad centre
 * while shrinking its view over a short delay, then moves it to the pad whose ID equals this pad's
 * destination ID, found through WarpManager. A cooldown is set on both pads at each warp, and
 * while it runs it blocks both capture and the pull.
 */
using UnityEngine;

public class GimmickWarp : GimmickBase {

	// ワープするまでの時間.
	private const float DELAY_TIME = 0.5f;

	// クールタイム.
	private const float COOL_TIME = 1.0f;

	[SerializeField]
	private GameObject m_PrefSprite;

	/// <summary>
	/// 遅延時間.
	/// </summary>
	private float m_DelayTime;

	/// <summary>
	/// クールタイム.
	/// </summary>
	private float m_CoolTime;

	/// <summary>
	/// プレイヤーのリファレンス.
	/// </summary>
	/// <returns></returns>
	private PlayerObject m_Player;

	/// <summary>
	/// 自分のID
	/// </summary>
	private int m_ID;

	/// <summary>
	/// 自分のID
	/// </summary>
	public int ID {
		get {
			return m_ID;
		}
	}

	/// <summary>
	/// ワープ先ID
	/// </summary>
	private int m_DestWarpID;

	/// <summary>
	/// ワープ入口エフェクト.
	/// </summary>
	private ParticleSystem m_EffectWarpIn;

	/// <summary>
	/// ワープ出口エフェクト.
	/// </summary>
	private ParticleSystem m_EffectWarpOut;

	public Vector3 position {
		get {
			return transform.position;
		}
	}

	/// <summary>
	/// 当たり判定を衝突させたときに呼ばれる.
	/// </summary>
	/// <returns>The enter func.</returns>
	private void TriggerEnterFunc (Collider2D c) {
		// 目的地が存在しないなら処理しない
		if (m_DestWarpID <= 0) { return; }

		// ワープ先が存在しない.
		if (WarpManager.GetWarpPoint(m_DestWarpID) == null) { return; }

		// クールタイムが0より大きければ処理を行わない.
		if (m_CoolTime > 0.0f) { return; }

		// 値が既に入っていれば処理を行わない.
		if (m_Player != null) { return; }

		// 入ってきたのはプレイヤーか？.
		PlayerObject player = c.gameObject.GetComponent<PlayerObject>();
		if (player == null) { return; }

		// プレイヤーを登録.
		m_Player = player;
		// Velocity is cleared here and again on each pull step, so the player is held in place
		// while the delay runs.
		m_Player.body.velocity = Vector2.zero;
		m_Player.body.angularVelocity = 0.0f;

		// 初期化.
		m_DelayTime = DELAY_TIME;

		// ワープ入口エフェクト再生.
		GimmickEffectManager.CreateEffectOneShot (GimmickEffectManager.EffectID.WarpIn, transform.position);
	}

	/// <summary>
	/// ワープさせる
	/// </summary>
	private void Warp () {
		m_CoolTime = COOL_TIME; // クールタイム開始.
		GimmickWarp warp_obj = WarpManager.GetWarpPoint(m_DestWarpID);
		m_Player.body.position = warp_obj.position;
		m_Player.body.velocity = Vector2.zero;
		m_Player.body.angularVelocity = 0.0f;
		// Giving the destination the same cooldown keeps it from capturing the arriving player,
		// because its trigger handler returns while the cooldown is above zero.
		warp_obj.m_CoolTime = COOL_TIME;
		m_Player.ChangeViewScaleFromSize(1.25f, true);

		// 登録していたワープ用プレイヤーを削除.
		m_Player = null;

		GimmickEffectManager.CreateEffectOneShot(GimmickEffectManager.EffectID.WarpOut, warp_obj.transform.position);
		SoundManager.PlaySE("SE_GMK_WARP");
	}

	// Use this for initialization
	void Awake () {
        // 当たり判定させたときに呼ばれる関数を設定する.
        m_GimmickFuncTriggerEnter = TriggerEnterFunc;

        // パラメーターを取得する.
        m_ID = setData.prmInt02;
		m_DestWarpID = setData.prmInt03;

		GameObject sprite = Util.Instantiate(m_PrefSprite, transform);
		sprite.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 固定アップデート.
	/// </summary>
	public override void OnFixedUpdate () {
		// クールタイムがあれば処理を行わない.
		if (m_CoolTime > 0.0f) {
			// The countdown returns early each step, so pulling and warping resume only on the
			// step after the cooldown drops to zero or below.
			m_CoolTime -= GameTime.fixedDeltaTime;
			return;
		}

		// プレイヤーが存在しなければ処理を行わない.
		if (m_Player == null) { return; }

		if (m_DelayTime > 0.0f) {
			// 0.1は遅延猶予が大きく成りすぎないようにするため.
			Vector3 new_pos = Vector3.Lerp(m_Player.body.position, transform.position, 0.1f);
			m_Player.body.position = new_pos;
			m_Player.body.velocity = Vector2.zero;

			// 遅延時間を引く.
			m_DelayTime -= GameTime.fixedDeltaTime;
			
			// サイズを入れる.
			float size_sub_rate = Mathf.Lerp(1.0f, 0.0f, (DELAY_TIME - m_DelayTime)/DELAY_TIME);
			// Size shrinks linearly over the delay: with 0.5 s total and 0.3 s left, (0.5-0.3)/0.5
			// = 0.4, so the view scale becomes 0.6.
			m_Player.ChangeViewScaleFromSize(size_sub_rate, false);
		} else {
			// Warp runs on the first fixed step after the delay has reached zero or below.
			Warp();
		}
	}

	/// <summary>
	/// リセット.
	/// </summary>
	public override void Reset () {
		// Only the capture is dropped; the delay and the cooldown keep their values.
		m_Player = null;
	}

	/// <summary>
	/// Draws the trigger radius, then a yellow line to the first pad whose own ID equals this pad's
	/// destination ID. The line is offset sideways by 0.25, so a pair of pads warping both ways
	/// shows two separate lines.
	/// </summary>
	private void OnDrawGizmos () {
	    Gizmos.color = Color.red;
	    Gizmos.DrawWireSphere(transform.position, gameObject.GetComponent<CircleCollider2D>().radius);

		GimmickWarp[] setobjs = GameObject.FindObjectsOfType<GimmickWarp>();
		if (setobjs.Length <= 0) { return; }

		// ワープ元を探す(一つだけしか見つからないと想定しているので大量に配置すると意図しない見え方になります)
		for (int i = 0; i < setobjs.Length; i++) {
			if (setobjs[i].setData.prmInt02 == setData.prmInt03) {
				Vector3 toward = transform.position - setobjs[i].transform.position;
				toward.Normalize();
				toward = new Vector3(-toward.y, toward.x, 0.0f)*0.25f;
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(transform.position + toward, setobjs[i].transform.position + toward);
				break;
			}
		}
	}
}
