/*
 * A short-lived shockwave spawned at a touch point. Awake sizes its collider to radius, starts it
 * at zero scale, spawns an effect chosen by the current stage's area, and plays a sound.
 * FixedUpdate grows it to full scale in the first 0.1 s and destroys it when the 0.5 s timer ends,
 * and OnDestroy removes the effect. HitAll, called once right after spawning, pushes bodies inside
 * radius outward with an impulse that falls to zero at the edge. It also pushes the player from up
 * to 100 units away with an impulse between maxImpulse and minPlayerImpulse.
 */
using UnityEngine;

public class PlayerWave : MonoBehaviour
{
    private const float WAVE_SPEED = 5.0f;
    public const float LIFE_SEC = 0.5f;
    public GameObject[] prefEffectBuf;
    private CommonTimer m_Timer;
    private float m_InvRadius;
    private GameObject m_Effect;

    public float radius = 5.0f;
    public float maxImpulse = 20.0f;
    public float minPlayerImpulse = 2.0f;

    void Awake()
    {
        m_Timer = new CommonTimer();
        m_Timer.Init(LIFE_SEC);

        // Cached inverse of the radius used for the distance ratios in Hit and HitPlayer. It is
        // computed once here, so radius must be nonzero when Awake runs.
        m_InvRadius = 1.0f/radius;

        gameObject.GetComponent<CircleCollider2D>().radius = radius;
        transform.localScale = Vector3.zero;

        int areaIdx = 0;
        StageMast stageMast = MasterDBManager.GetStageMast(StageMain.stageID);
        if(stageMast != null)
        {
            // Area IDs start at 1. An area without a matching prefab, or a missing stage, falls
            // back to the first prefab.
            areaIdx = stageMast.stageAreaID-1;
            if(areaIdx < 0 || areaIdx >= prefEffectBuf.Length)
            {
                areaIdx = 0;
            }
        }
        m_Effect = Util.Instantiate(prefEffectBuf[areaIdx], transform.position, Quaternion.identity);

        SoundManager.PlaySEOneShot("SE_PLAYER_WAVE");
    }

    void OnDestroy()
    {
        Destroy(m_Effect.gameObject);
    }

    void FixedUpdate ()
    {
        if(m_Timer.FixedUpdate())
        {
            Destroy(gameObject);
            return;
        }

        // Growth runs five times faster than the lifetime: at 0.05 s, t = (0.05 / 0.5) * 5 = 0.5,
        // and from 0.1 s on the scale stays 1.
        float t = Mathf.Min((m_Timer.GetSec() / LIFE_SEC) * WAVE_SPEED, 1);

        float scl = Mathf.Lerp(0, 1, t);
        transform.localScale = new Vector3(scl, scl, scl);
    }

    void HitPlayer(Collider2D c)
    {
        PlayerObject pc = c.GetComponent<PlayerObject>();
        if (pc == null)
        {
            return;
        }

        // Distance is clamped to radius, so a player anywhere outside still gets minPlayerImpulse.
        // With radius 5 and distance 2.5, t = 0.5 and the impulse is Lerp(20, 2, 0.5) = 11.
        Vector2 ofs = pc.body.position - new Vector2(transform.position.x, transform.position.y);
        float dist = ofs.magnitude;
        dist = (dist > radius) ? radius : dist;

        float t = dist * m_InvRadius;
        float addSpd = Mathf.Lerp(maxImpulse, minPlayerImpulse, t);

        Vector2 velo = ofs.normalized * addSpd;
        pc.body.AddForce(velo, ForceMode2D.Impulse);
        // A respawning player is still pushed but gets no face change, scale change or coin.
        if(!pc.IsRespawn())
        {
            pc.ChangeFace(PlayerObject.FaceID.Amazing, 0.5f);
            pc.ChangeViewScale(addSpd, true);
            pc.CreateCoin(velo);
        }
    }

    void Hit(Collider2D coll)
    {
        // Players are skipped here because HitPlayer handles them with a different falloff.
        PlayerObject playerObject = coll.gameObject.GetComponent<PlayerObject>();
        if(playerObject != null)
        {
            return;
        }

        // The body may sit on the collider itself or on a parent; colliders without either are
        // ignored.
        Rigidbody2D rb = coll.gameObject.GetComponent<Rigidbody2D>();
        if(rb == null)
        {
            rb = coll.gameObject.GetComponentInParent<Rigidbody2D>();
            if(rb == null)
            {
                return;
            }
        }

        // Enemies opt out through isAffectedWave; other rigidbodies are always pushed.
        GimmickEnemy ge = coll.gameObject.GetComponent<GimmickEnemy>();
        if(ge != null && !ge.isAffectedWave)
        {
            return;
        }

        Vector2 ofs = new Vector2(coll.transform.position.x, coll.transform.position.y) - new Vector2(transform.position.x, transform.position.y);

        // The impulse falls linearly to zero at the radius: at distance 2 of 5, k = 0.6, giving
        // 12.
        float t = Mathf.Clamp01(ofs.magnitude * m_InvRadius);

        float k = 1.0f - t;
        ofs = ofs.normalized * (maxImpulse * k);

        rb.AddForce(ofs, ForceMode2D.Impulse);
    }

    public void HitAll(Vector2 pos)
    {
        Collider2D[] allHit = Physics2D.OverlapCircleAll(pos, radius);
        for(int i = 0, l = allHit.Length; i < l; i++)
        {
            Hit(allHit[i]);
        }

        // The second query uses a radius of 100 so the player is reached well beyond the wave's
        // own radius.
        allHit = Physics2D.OverlapCircleAll(pos, 100);
        for (int i = 0; i < allHit.Length; i++)
        {
            HitPlayer(allHit[i]);
        }
    }
}
