///<summary>
/// 経過時間を計測するタイマー
/// Initで設定した秒数に達したら終了となる
///</summary>
using UnityEngine;

public class CommonTimer
{
    private float m_Sec;
    private float m_Max;

    /// <summary>
    /// 終了までの秒数を設定して計測開始
    /// </summary>
    public void Init(float sec)
    {
        m_Sec = 0.0f;
        m_Max = sec;
    }

    /// <summary>
    /// 更新(終了していればtrue)
    /// </summary>
    public bool Update()
    {
        AddSec(GameTime.deltaTime);
        return IsEnd();
    }

    /// <summary>
    /// 固定フレームでの更新(終了していればtrue)
    /// </summary>
    public bool FixedUpdate()
    {
        AddSec(GameTime.fixedDeltaTime);
        return IsEnd();
    }

    /// <summary>
    /// 秒数を加算(最大秒数まで)
    /// </summary>
    public void AddSec(float sec)
    {
        m_Sec = Mathf.Min(m_Sec + sec, m_Max);
    }

    /// <summary>
    /// 終了したか(未設定のときも終了扱い)
    /// </summary>
    public bool IsEnd()
    {
        return m_Sec >= m_Max;
    }

    /// <summary>経過秒数</summary>
    public float GetSec()
    {
        return m_Sec;
    }

    /// <summary>最大秒数</summary>
    public float GetMax()
    {
        return m_Max;
    }

    /// <summary>
    /// 経過率(0～1)
    /// </summary>
    public float GetNrmSec()
    {
        if (m_Max <= 0.0f)
        {
            return 1.0f;
        }
        return Mathf.Clamp01(m_Sec / m_Max);
    }

    /// <summary>
    /// 残り率(1～0)
    /// </summary>
    public float GetInvNrmSec()
    {
        return 1.0f - GetNrmSec();
    }
}
