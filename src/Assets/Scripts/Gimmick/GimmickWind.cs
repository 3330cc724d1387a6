/*
 * Wind zone that sizes its trigger box from placement data and pushes overlapping rigidbodies
 * along the object's up axis on each stay callback, skipping enemies not affected by waves. The
 * player entering or leaving starts or stops the wind sound. A particle effect chosen by the
 * stage's area ID fills the box.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class GimmickWind : GimmickBase {
	/// <summary>
	/// エフェクトのIDテーブル.
	/// </summary>
	private readonly GimmickEffectManager.EffectID[] m_EffectIDTable = {
		GimmickEffectManager.EffectID.WindSpring,
		GimmickEffectManager.EffectID.WindSummer,
		GimmickEffectManager.EffectID.WindAutumn,
		GimmickEffectManager.EffectID.WindWinter,
		GimmickEffectManager.EffectID.WindDifficult,
	};

	/// <summary>
	/// 風が吹く強さ.
	/// </summary>
	[SerializeField]
	private float m_WindPower;

	/// <summary>
	/// 風が吹く方向.
	/// </summary>
	/// <returns>The direction.</returns>
	private Vector2 m_WindDirection;

	/// <summary>
	/// 風が吹くエリア.
	/// </summary>
	/// <returns>The size of the field.</returns>
	private Vector2 m_FieldSize;

	/// <summary>
	/// 当たり判定.
	/// </summary>
	/// <returns>The coll.</returns>
	private BoxCollider2D m_Coll;

	/// <summary>
	/// エフェクト.
	/// </summary>
	/// <returns>The effect.</returns>
	private GameObject m_Effect;

	/// <summary>
	/// 当たり判定を衝突させたときに呼ばれる.
	/// </summary>
	/// <returns>The enter func.</returns>
	private void TriggerEnterFunc (Collider2D c) {
		if (c.gameObject.GetComponent<PlayerObject>() != null) {
			SoundManager.PlaySE("SE_GMK_WIND");
		}
	}

	private void TriggerExitFunc (Collider2D c) {
		if (c.gameObject.GetComponent<PlayerObject>() != null) {
			SoundManager.StopSE();
		}
	}

	/// <summary>
	/// 当たり判定を衝突させている間に呼ばれる.
	/// </summary>
	/// <returns>The stay func.</returns>
	private void TriggerStayFunc (Collider2D c) {
		Rigidbody2D body = c.gameObject.GetComponent<Rigidbody2D>();
		if (body == null) { return; }
		GimmickEnemy body_sub = body.GetComponent<GimmickEnemy>();
		if (body_sub != null && !body_sub.isAffectedWave) {
			return;
		}
		// The impulse is applied on every stay callback, so the push keeps adding up for as long
		// as a body stays in the zone.
		body.AddForce(m_WindDirection*m_WindPower,ForceMode2D.Impulse);
	}

	// Use this for initialization
	public override void OnStart() {
		base.OnStart();
        // パラメーターを取得する.
        m_WindPower = setData.prmFlt01;
		m_WindDirection = setData.prmVec01.normalized;
		// The up axis overwrites the normalized placement vector, so the object's rotation alone
		// sets the direction.
		m_WindDirection = transform.up;
        m_Coll = GetComponent<BoxCollider2D>();
        m_Coll.isTrigger = true;
		m_FieldSize = setData.prmVec02;
		Vector2 size = new Vector2(m_FieldSize.x, m_FieldSize.y);
		m_Coll.size = size;

        // 当たり判定させたときに呼ばれる関数を設定する.
        m_GimmickFuncTriggerStay = TriggerStayFunc;
		m_GimmickFuncTriggerEnter = TriggerEnterFunc;
		m_GimmickFuncTriggerExit = TriggerExitFunc;

		// ステージマスタからエリア数を取得.
		StageMast stage_mst = MasterDBManager.GetStageMast(StageMain.stageID);
		int area = 0;
		if (stage_mst != null) {
			// Area IDs are treated as counting from 1, so area 2 selects the second table entry.
			// Without a stage record, the first entry is used.
			area = stage_mst.stageAreaID-1;
		}

		// An area index past the five entries logs an error and leaves the zone without an effect;
		// the wind force and sound still work.
		if (area >= m_EffectIDTable.Length) {
			Debug.LogErrorFormat("Effect : {0} is not exist", area);
			return;
		}

		// 風エフェクトを作る.
		GimmickEffectManager.EffectID effect_id = m_EffectIDTable[area];
		GameObject effect_obj = GimmickEffectManager.CreateEffect(effect_id, gameObject);
		var effect = effect_obj.GetComponent<ParticleSystem>();
		var effect_shape = effect.shape;
		// The particle box spans the field's x and uses the field's y as depth, with zero height.
		effect_shape.box = new Vector3(m_FieldSize.x, 0.0f, m_FieldSize.y);
	}
}
