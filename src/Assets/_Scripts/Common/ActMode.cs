///<summary>
/// モードごとに Init → Check → Exec → Exit を呼び出す状態管理クラス
/// ChangeReqで要求したモードへは次のExecで切り替わる
///</summary>
using System;

/// <summary>
/// The non-generic class only holds eActID, so callbacks can name it as ActMode.eActID without a
/// type argument.
/// </summary>
public class ActMode
{
    /// <summary>呼び出し種別</summary>
    public enum eActID
    {
        Init,
        Check,
        Exec,
        Exit,
    }
}

//================================================================
public class ActMode<T>
{
    /// <summary>
    /// There is one callback for every phase; the eActID argument says which phase to run for the
    /// mode passed with it.
    /// </summary>
    private Action<T, ActMode.eActID> m_Func;
    private T m_Mode;
    private T m_NextMode;
    private bool m_IsChangeReq;

    public ActMode(Action<T, ActMode.eActID> func)
    {
        m_Func = func;
    }

    /// <summary>
    /// モードを設定して初期化を呼ぶ
    /// </summary>
    public void Init(T mode)
    {
        m_Mode = mode;
        m_Func(m_Mode, ActMode.eActID.Init);
    }

    /// <summary>
    /// 毎フレームの更新
    /// </summary>
    public void Exec()
    {
        // 切り替え要求があれば終了→初期化
        if (m_IsChangeReq)
        {
            m_IsChangeReq = false;
            m_Func(m_Mode, ActMode.eActID.Exit);
            // Exit sees the old mode and Init sees the new one, and Check and Exec then run on the
            // new mode in this same call. A ChangeReq to the current mode still runs Exit and Init
            // again. A second ChangeReq before Exec replaces the first target.
            Init(m_NextMode);
        }

        m_Func(m_Mode, ActMode.eActID.Check);
        m_Func(m_Mode, ActMode.eActID.Exec);
    }

    /// <summary>現在のモード</summary>
    public T GetMode()
    {
        return m_Mode;
    }

    /// <summary>
    /// モード切り替え要求(次のExecで切り替え)
    /// </summary>
    public void ChangeReq(T mode)
    {
        m_NextMode = mode;
        m_IsChangeReq = true;
    }
}
