/*
 * Singleton holding 32 stage flags, all cleared in Awake. The static accessors check the index: an
 * out-of-range index logs a warning, writes are ignored, and reads return false.
 */
using UnityEngine;

public class StageFlagManager : Singleton<StageFlagManager>
{
    public const int FLAG_MAX = 32;

    private bool[] m_Flag;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        m_Flag = new bool[FLAG_MAX];
        for (int i = 0; i < FLAG_MAX; i++)
        {
            m_Flag[i] = false;
        }
    }

    public static void SetFlag(int idx, bool tf)
    {
        if(idx < 0 || idx >= FLAG_MAX)
        {
            Debug.LogWarning(string.Format("idx[{0}] out of range.", idx));
            return;
        }

        Singleton<StageFlagManager>.GetInstance().m_Flag[idx] = tf;
    }

    public static bool GetFlag(int idx)
    {
        if (idx < 0 || idx >= FLAG_MAX)
        {
            Debug.LogWarning(string.Format("idx[{0}] out of range.", idx));
            return false;
        }

        return Singleton<StageFlagManager>.GetInstance().m_Flag[idx];
    }
}
