/*
 * A circular trigger that, while awake, pulls every Rigidbody2D inside it toward its centre with
 * an impulse on each trigger-stay step. Force and radius come from the set data in OnStart, which
 * also hooks the three trigger delegates, creates the sprite and scales the effect to match the
 * radius. The player's entry and exit start and stop a looping sound effect.
 */
using UnityEngine;

public class GimmickBlackhole : GimmickBase
{
    private const float DEFAULT_RADIUS = 5.0f;
    [SerializeField]
    private float m_AtractiveForce;
    [SerializeField]
    private GameObject m_PrefSprite;

    //----------------------------------------------------------------
    void TriggerEnterFunc(Collider2D c)
    {
        // プレイヤーではない場合
        if (c.gameObject.GetComponent<PlayerObject>() == null)
        {
            return;
        }

        // ブラックホールで引き寄せ中の音
        SoundManager.PlaySE("SE_GMK_BLACKHOLE");
    }

    void TriggerStayFunc(Collider2D c)
    {
        // Unlike the enter and exit handlers, this one is not limited to the player, so any object
        // with a Rigidbody2D is pulled.
        Rigidbody2D rb = c.gameObject.GetComponent<Rigidbody2D>();

        // Rigidbodyを持っていない
        if (rb == null)
        {
            return;
        }

        // The direction points from the body to the centre and is normalised, so the pull does not
        // depend on distance.
        Vector2 f = ((Vector2)transform.position - rb.position).normalized;
        rb.AddForce(f * m_AtractiveForce, ForceMode2D.Impulse);
    }

    void TriggerExitFunc(Collider2D c)
    {
        // プレイヤーではない場合
        if (c.gameObject.GetComponent<PlayerObject>() == null)
        {
            return;
        }

        // ブラックホールで引き寄せ中の音を停止
        SoundManager.StopSE();
    }

    //----------------------------------------------------------------
    //初期時に呼ばれ
    public override void OnStart()
    {
        base.OnStart();

        // setDataから値を読み込み
        this.m_AtractiveForce = setData.prmFlt01;
        float r = setData.prmFlt02;

        // コライダーをセット
        GetComponent<CircleCollider2D>().radius = r;

        // 吸引力を求める
        m_GimmickFuncTriggerStay = TriggerStayFunc;
        m_GimmickFuncTriggerEnter = TriggerEnterFunc;
        m_GimmickFuncTriggerExit = TriggerExitFunc;


        // 画像作成
        Util.Instantiate(m_PrefSprite, transform);

        // 重力ハテナエフェクト
        GameObject effect = GimmickEffectManager.CreateEffect(GimmickEffectManager.EffectID.Blackhole, this.gameObject);
        // The effect art is scaled against the 5-unit default radius; for example, a radius of 10
        // scales it by 2.
        float s = r / DEFAULT_RADIUS;
        effect.transform.localScale = new Vector3(s, s, s);

        // z座標を補正
        transform.localPosition += new Vector3(0.0f, 0.0f, 0.1f);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        // The gizmo radius reads prmFlt02 directly, so it shows the collider size before the game
        // is running.
        Gizmos.DrawWireSphere(transform.position, setData.prmFlt02);
    }
}
