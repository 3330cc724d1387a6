/*
 * Implements a hazard that sends the player back. On collision with a PlayerObject, it plays a
 * damage sound and a hit effect, makes the player cry and calls Respawn. OnUpdate records the
 * velocity each frame, so an enemy with m_IsAffectedWave off gets back the velocity it had before
 * the hit. Reset returns it to its start point at rest.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
public class GimmickEnemy : GimmickBase
{
    [SerializeField]
    GameObject m_PrefSprite;

	Vector3 m_StartPoint;
	Rigidbody2D m_Body;

	Vector2 m_Velocity;

	[SerializeField]
	bool m_IsAffectedWave = true;

	public bool isAffectedWave { get { return m_IsAffectedWave; } }

	void OnCollEnter(Collision2D c)
	{
		PlayerObject player = c.gameObject.GetComponent<PlayerObject>();
		if (player == null) {
			return;
		}

		if (!m_IsAffectedWave) {
			m_Body.velocity = m_Velocity;
		}

		SoundManager.PlaySE("SE_PLAYER_DAMAGE");
		// The hit effect appears at the first contact point of the collision.
		GimmickEffectManager.CreateEffectOneShot(GimmickEffectManager.EffectID.Hit, c.contacts[0].point);
		player.ChangeFace (PlayerObject.FaceID.Cry, 2);
		player.Respawn (PlayerObject.RESPAWN_DELAY_TIME);
	}

	public override void OnStart()
	{
		base.OnStart();

		m_Body		= GetComponent<Rigidbody2D> ();
		m_StartPoint= m_Body.position;
		
		m_GimmickFuncCollEnter	= OnCollEnter;

        Util.Instantiate(m_PrefSprite, transform);

	}

	public override void OnUpdate()
	{
		m_Velocity = m_Body.velocity;
	}

	public override void Reset ()
	{
		// 座標を戻す
		m_Body.position = m_StartPoint;
		m_Body.velocity = Vector2.zero;
		m_Body.angularVelocity = 0;
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawSphere(transform.position, gameObject.GetComponent<CircleCollider2D>().radius * transform.localScale.x);

    }

}
