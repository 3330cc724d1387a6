/*
 * Implements a launch pad. A trigger entry captures one Rigidbody2D and hides it, and
 * OnFixedUpdate holds it at the launcher centre for DELAY_TIME. Launch then shows it again, sets
 * its velocity along the launcher's up axis scaled by prmFlt01, and plays an effect and a sound.
 * Only one body is held at a time; bodies that enter while one is held, or during the cooldown,
 * are ignored.
 */
using UnityEngine;

public class GimmickLauncher : GimmickBase
{
    private const float DELAY_TIME = 0.5f;
    /// <summary>
    /// Because this is zero, no cooldown blocks the next capture after a launch.
    /// </summary>
    private const float COOL_TIME = 0;

	[SerializeField]
	private GameObject m_PrefSprite;

	[SerializeField]
	private float m_LaunchForce;
    
    private Rigidbody2D m_LaunchBody = null;

    private float m_LaunchDelayTime = 0;

    private float m_CoolTime = 0;

    private Animator m_Animator;

	void Launch()
	{
        if (m_LaunchBody == null) {
			return;
		}

        PlayerObject player = m_LaunchBody.GetComponent<PlayerObject>();
        if (player != null)
        {
            player.SetViewActive(true);
        }
        else
        {
            for (int i = 0; i < m_LaunchBody.transform.childCount; ++i)
            {
                m_LaunchBody.transform.GetChild(i).gameObject.SetActive( true );
            }
        }

		// Velocity is replaced outright; for example, an up axis of (0, 1) and a force of 12 give
		// (0, 12), whatever the body was doing.
		Vector2 force = transform.up * m_LaunchForce;
		m_LaunchBody.velocity = force;
		m_LaunchBody = null;

		// 射出エフェクトクールタイム終了
        m_CoolTime = COOL_TIME;

		// エフェクト生成
		GameObject effect = GimmickEffectManager.CreateEffectOneShot(GimmickEffectManager.EffectID.Launcher, Vector3.zero);
        // The effect is spawned at the origin and parented while keeping its local position, so it
        // sits at the launcher centre.
        effect.transform.SetParent (transform, false);

		// SE再生
		SoundManager.PlaySE ("SE_GMK_LAUNCHER");
	}

	void OnTriggerEnterFunc(Collider2D c)
	{
        if (m_CoolTime > 0){
            return;
        }

		if (m_LaunchBody != null) {
			return;
		}

		// Colliders without a Rigidbody2D leave m_LaunchBody null and are ignored.
		m_LaunchBody = c.GetComponent<Rigidbody2D> ();
		if (m_LaunchBody != null) {
            m_LaunchDelayTime = DELAY_TIME;

            PlayerObject player = m_LaunchBody.GetComponent<PlayerObject>();
            if (player != null)
            {
                // The player stays invincible for the whole hold time.
                player.SetInvincibleTime(DELAY_TIME, false);
                player.SetViewActive(false);
            }
            else
            {
                for (int i = 0; i < c.transform.childCount; ++i)
                {
                    c.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            // The actuation animation is delayed by 0.325 through Util.DelayMethod, which is
            // earlier than the 0.5 second hold.
            StartCoroutine(Util.DelayMethod(0.325f, () => {
                m_Animator.SetTime(0);
                m_Animator.Play("launcher_actuation");
            }
            ));

        }
	}

	public override void OnStart()
	{
		base.OnStart();

        m_LaunchDelayTime = 0;
        m_CoolTime = 0;

		// Launchの動作値
		m_LaunchForce = setData.prmFlt01;

		m_GimmickFuncTriggerEnter = OnTriggerEnterFunc;

		// 射出台
		GameObject launchSprite = Util.Instantiate (m_PrefSprite, transform);
		launchSprite.transform.localScale = Vector3.one;
        m_Animator = launchSprite.GetComponent<Animator>();
	}

	public override void OnFixedUpdate ()
	{
        if (m_CoolTime > 0)
        {
            m_CoolTime -= GameTime.fixedDeltaTime;
            return;
        }

        if (m_LaunchBody == null) {
			return;
		}

		// 乗ったものの座標をLaunch中心に
		m_LaunchBody.MovePosition (transform.position);

        m_LaunchDelayTime -= GameTime.fixedDeltaTime;
        if (m_LaunchDelayTime <= 0)
        {
            Launch();
        }
	}

	public override void Reset()
	{
		// Reset only drops the held body; a body hidden at that moment is not made visible again
		// here.
		m_LaunchBody = null;
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawSphere(transform.position, gameObject.GetComponent<CircleCollider2D>().radius);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + transform.up, gameObject.GetComponent<CircleCollider2D>().radius * 0.5f);
    }

}
