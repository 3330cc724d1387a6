/// <summary>
/// ギミックの基底クラス
/// </summary>
using UnityEngine;

/// <summary>
/// Each concrete gimmick hooks into the Unity messages here: it fills the delegate fields in its
/// OnStart override and, if the override calls base.OnStart, gets the flag setup as well.
/// </summary>
[RequireComponent(typeof(StageSetObject))]
public abstract class GimmickBase : MonoBehaviour
{
    // デリゲート
    public delegate void GimmickCollFunc(Collision2D c);
    public delegate void GimmickTriggerFunc(Collider2D c);

    /// <summary>
    /// Subclasses assign these, and the collision and trigger messages below forward to them only
    /// while the gimmick is awake; a field left null means that event is ignored.
    /// </summary>
    public GimmickCollFunc      m_GimmickFuncCollEnter;
    public GimmickCollFunc      m_GimmickFuncCollStay;
    public GimmickCollFunc      m_GimmickFuncCollExit;
    public GimmickTriggerFunc   m_GimmickFuncTriggerEnter;
    public GimmickTriggerFunc   m_GimmickFuncTriggerStay;
    public GimmickTriggerFunc   m_GimmickFuncTriggerExit;

    /// <summary>
    /// Starts as false, so a gimmick stays asleep until AwakeGimmick is called, either by CheckFlag
    /// or from outside.
    /// </summary>
    private bool    m_IsAwaken;
    /// <summary>
    /// Comes from the set data's prmInt01 in OnStart.
    /// </summary>
    private int     m_FlagID;
    /// <summary>
    /// When false, CheckFlag never changes the awake state, so AwakeGimmick and SleepGimmick are
    /// left to other code.
    /// </summary>
    private bool    m_DoCheckFlag;

    //----------------------------------------------------------------
    /// <summary>ステージセットデータ</summary>
    public StageSetObjectData setData
    {
        // This calls GetComponent on every access; the RequireComponent attribute keeps the
        // component present.
        get { return GetComponent<StageSetObject>().data; }
    }
    /// <summary>目覚めているかどうか</summary>
    public bool isAwaken
    {
        get { return m_IsAwaken; }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// ステージスタート前の初期時に呼ばれる関数
    /// </summary>
    public virtual void OnStageStart()
    {
    }

    /// <summary>
    /// リセット関数
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// Rigidbodyの力を使ったものを書いて下さい
    /// </summary>
    public virtual void OnFixedUpdate()
    {
    }

    /// <summary>
    /// 更新する時に呼ばれます
    /// </summary>
    public virtual void OnUpdate()
    {
    }

    /// <summary>
    /// 初期時に呼ばれます
    /// </summary>
    public virtual void OnStart()
    {
        m_FlagID        = setData.prmInt01;
        // A negative prmInt01 turns the flag link off, while 0 or any higher value links the
        // gimmick to that stage flag.
        m_DoCheckFlag   = m_FlagID >= 0;
    }

    //----------------------------------------------------------------
    public void CheckFlag()
    {
        // 一時停止中かプレイヤー復活中ならスルー
        if (StageMain.IsPause() || StageMain.IsPlayerRespawn())
        {
            // While the game is paused or the player is respawning, the awake state is left as it
            // was rather than being recomputed.
            return;
        }

        // This is re-evaluated every Update and every FixedUpdate, so a change to the flag takes
        // effect within one frame.
        if (m_DoCheckFlag)
        {
            if (StageFlagManager.GetFlag(m_FlagID))
            {
                AwakeGimmick();
            }
            else
            {
                SleepGimmick();
            }
        }
    }

    /// <summary>
    /// ギミックを目覚めさせる
    /// </summary>
    public void AwakeGimmick()
    {
        m_IsAwaken = true;
    }

    /// <summary>
    /// ギミックを眠らせる
    /// </summary>
    public void SleepGimmick()
    {
        m_IsAwaken = false;
    }

    //================================================================
    protected void Start()
    {
        // Start is not virtual, so subclasses customise start-up by overriding OnStart.
        OnStart();
    }

    protected void FixedUpdate()
    {
        // The flag is checked before the awake test, so a flag switched on this step already lets
        // OnFixedUpdate run.
        CheckFlag();

        if (m_IsAwaken)
        {
            OnFixedUpdate();
        }
    }

    /// <summary>
    /// Update follows the same pattern, with per-frame logic in OnUpdate.
    /// </summary>
    protected void Update()
    {
        CheckFlag();

        if (m_IsAwaken)
        {
            OnUpdate();
        }
    }

    /// <summary>
    /// This awake check and the matching one in each handler below mean that a sleeping gimmick
    /// takes no part in collisions.
    /// </summary>
    protected void OnCollisionEnter2D(Collision2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncCollEnter != null)
            m_GimmickFuncCollEnter(c);
    }

    protected void OnCollisionStay2D(Collision2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncCollStay != null)
            m_GimmickFuncCollStay(c);
    }

    protected void OnCollisionExit2D(Collision2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncCollExit != null)
            m_GimmickFuncCollExit(c);
    }

    protected void OnTriggerEnter2D(Collider2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncTriggerEnter != null)
            m_GimmickFuncTriggerEnter(c);
    }

    protected void OnTriggerStay2D(Collider2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncTriggerStay != null)
            m_GimmickFuncTriggerStay(c);
    }

    protected void OnTriggerExit2D(Collider2D c)
    {
        if (!m_IsAwaken)
        {
            return;
        }

        if (m_GimmickFuncTriggerExit != null)
            m_GimmickFuncTriggerExit(c);
    }
}
