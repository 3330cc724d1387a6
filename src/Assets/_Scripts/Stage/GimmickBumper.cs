/*
 * A bumper that, while awake, knocks any colliding Rigidbody2D away from its centre with an
 * impulse. On each hit the sprite scale jumps to 1, and OnUpdate then springs it back to 0.5 with
 * damping. OnStart reads the force from the set data, hooks the collision delegate and creates the
 * sprite.
 */
using UnityEngine;

public class GimmickBumper : GimmickBase
{
    private const float DEFAULT_VIEW_SCL = 0.5f;

    [SerializeField]
    private float m_FlipForce;
    [SerializeField]
    private GameObject m_PrefSprite;

    private GameObject m_View;
    private float m_ViewScale;
    private float m_ViewSclVel;

    //----------------------------------------------------------------
    void CollEnterFunc(Collision2D c)
    {
        Rigidbody2D rb = c.gameObject.GetComponent<Rigidbody2D>();

        // プレイヤーが触れた時
        if (rb == null)
        {
            return;
        }

        // The direction goes from the bumper's centre to the body, so the push always points
        // outward.
        Vector2 f = (rb.position - (Vector2)transform.position).normalized;
        rb.AddForce(f * m_FlipForce, ForceMode2D.Impulse);

        // ジャンプ音
        SoundManager.PlaySE("SE_GMK_BUMPER");

        // ビューのスケールを増やす
        m_ViewScale = 1.0f;
    }

    public override void OnUpdate()
    {
        // This is a damped spring: after a hit, starting with a velocity of 0, the velocity
        // becomes -0.15 and the scale 0.85, then -0.225 and 0.625, overshooting a little before
        // settling at 0.5.
        m_ViewSclVel *= 0.8f;
        m_ViewSclVel += (DEFAULT_VIEW_SCL - m_ViewScale) * 0.3f;
        m_ViewScale  += m_ViewSclVel;
        m_View.transform.localScale = new Vector3(m_ViewScale, m_ViewScale, 1.0f);
    }

    //----------------------------------------------------------------
    //初期時に呼ばれる
    public override void OnStart()
    {
        base.OnStart();

        // セットデータから飛ばす力を読み込み
        this.m_FlipForce = setData.prmFlt01;

        // コリジョンが当たった時の処理
        m_GimmickFuncCollEnter = CollEnterFunc;

        // 画像作成
        m_View = Util.Instantiate(m_PrefSprite, transform);
        m_View.transform.localScale = new Vector3(DEFAULT_VIEW_SCL, DEFAULT_VIEW_SCL, 1.0f);
        // The spring state must start at its rest value, or the first OnUpdate would move the
        // sprite.
        m_ViewScale = DEFAULT_VIEW_SCL;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // The sphere uses the collider radius multiplied by the x scale only, so with non-uniform
        // scaling it matches just the x extent.
        Gizmos.DrawSphere(transform.position, this.gameObject.GetComponent<CircleCollider2D>().radius * transform.localScale.x);
    }
}
