/*
 * Holds the player's saved progress: settings, stamina, coins, per-stage clear times and play
 * counts, and area "new open" flags, in a form Unity can serialize. Stamina is not stored as a
 * count. It is derived from one timestamp, m_StaminaRecoveryTicks, the moment stamina will be full
 * again. UseStamina pushes that moment later and the recover methods pull it earlier, while coins
 * feed a separate bonus pool that is spent first. The per-stage and per-area arrays are indexed by
 * ID minus one and sized from the master tables in Init, which must run before any accessor reads
 * them. Set then merges a loaded copy into those arrays.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    /// <summary>
    /// SEC_MAX is also the "unlocked but not cleared" value: Init writes it for each area's first
    /// stage, and IsStageClear rejects any time at or above it.
    /// </summary>
    public const int SEC_MAX = 3599;
    public const int STAMINA_MAX = 5;
    /// <summary>
    /// One stamina point takes 900 seconds (15 minutes) to recover.
    /// </summary>
    private const int STAMINA_RECOVERY_SEC = (15 * 60);
    public const int STAMINA_RECOVERY_MINUTE = (STAMINA_RECOVERY_SEC / 60);
    public const int COIN_MAX = 100;
    private const int COIN_STAMINA_MAX = 9;
    private const int PLAY_COUNT_MAX = 9999;

    [SerializeField]
    private float m_SoundVolume = 1.0f;
    [SerializeField]
    private bool m_IsGameCenterLogin = true;

    public float soundVolume
    {
        get
        {
            return m_SoundVolume;
        }
        set
        {
            m_SoundVolume = value;
        }
    }

    public bool isGameCenterLogin
    {
        get
        {
            return m_IsGameCenterLogin;
        }
        set
        {
            m_IsGameCenterLogin = value;
        }
    }

    [SerializeField]
    private int     m_StageID;
    public int stageID
    {
        get
        {
            return m_StageID;
        }
        set
        {
            m_StageID = value;
        }
    }

    /// <summary>
    /// The timestamp lies 900 seconds in the future for each missing point, so the remaining
    /// seconds divided by 900 and rounded up give the missing count. For example, 1000 s left gives
    /// ceil(1.11) = 2 missing, so stamina is 3. A past timestamp gives a zero or negative count and
    /// clamps to STAMINA_MAX.
    /// </summary>
    public int GetStamina()
    {
        TimeSpan sub = GetStaminaRecoveryTime();

        double ts = (sub.TotalSeconds);
        ts = ts / STAMINA_RECOVERY_SEC;
        int result = STAMINA_MAX - (int)(Mathf.Ceil((float)ts));
        return Mathf.Clamp(result, 0, STAMINA_MAX);
    }

    public int GetCoinStamina()
    {
        return m_CoinBonusStamina;
    }


    [SerializeField]
    private long    m_StaminaRecoveryTicks;
    /// <summary>
    /// Bonus stamina is spent before the timer is touched. Returns false only when there is no
    /// bonus and timed stamina is 0.
    /// </summary>
    public bool UseStamina()
    {
        if(m_CoinBonusStamina > 0)
        {
            m_CoinBonusStamina-=1;
        }
        else
        {
            int stmNum = GetStamina();
            if(stmNum <= 0)
            {
                return false;
            }

            // At full stamina the stored timestamp may be far in the past, so recovery restarts
            // from now. When already recovering, 900 s is stacked onto the existing timestamp
            // instead.
            if (stmNum >= STAMINA_MAX)
            {
                m_StaminaRecoveryTicks = DateTime.Now.AddSeconds(STAMINA_RECOVERY_SEC).Ticks;
            }
            else
            {
                DateTime dt = new DateTime(m_StaminaRecoveryTicks);
                m_StaminaRecoveryTicks = dt.AddSeconds(STAMINA_RECOVERY_SEC).Ticks;
            }
        }

        return true;
    }

    /// <summary>
    /// Positive while recovering; zero or negative once stamina is full.
    /// </summary>
    public TimeSpan GetStaminaRecoveryTime()
    {
        DateTime lastDt = new DateTime(m_StaminaRecoveryTicks);
        DateTime now = DateTime.Now;

        TimeSpan sub = lastDt.Subtract(now);

        return sub;
    }

    public void RecoverStaminaAll()
    {
        SoundManager.PlaySE("SE_PLAYER_1UP");
        // A timestamp of now leaves zero seconds remaining, which GetStamina reports as full.
        m_StaminaRecoveryTicks = DateTime.Now.Ticks;
    }
    /// <summary>
    /// Below max, the timestamp moves 900 s earlier, which is one point. At max, the point goes
    /// into the bonus pool, capped at COIN_STAMINA_MAX.
    /// </summary>
    public void RecoverStaminaSingle()
    {
        SoundManager.PlaySE("SE_PLAYER_1UP");
        if (GetStamina() < STAMINA_MAX)
        {
            DateTime dt = new DateTime(m_StaminaRecoveryTicks);
            m_StaminaRecoveryTicks = dt.AddSeconds(-STAMINA_RECOVERY_SEC).Ticks;
        }
        else
        {
            m_CoinBonusStamina+=1;
            if (m_CoinBonusStamina > COIN_STAMINA_MAX)
            {
                m_CoinBonusStamina = COIN_STAMINA_MAX;
            }
        }
    }

    // コイン
    [SerializeField]
    private int m_CoinNum;
    [SerializeField]
    private int m_TotalCoinNum;
    [SerializeField]
    private int m_CoinBonusStamina;

    public int coinNum
    {
        get
        {
            return m_CoinNum;
        }
    }

    /// <summary>
    /// Adds to both the current and lifetime totals. Reaching 100 converts coins into one stamina
    /// point and returns true. For example, 98 + 3 = 101 leaves 1 coin. Only one 100 is taken per
    /// call.
    /// </summary>
    public bool AddCoin(int num = 1)
    {
        m_CoinNum += num;
        m_TotalCoinNum += num;
        SoundManager.PlaySE("SE_GMK_COIN");

        if (m_CoinNum >= COIN_MAX)
        {
            m_CoinNum -= COIN_MAX;
            RecoverStaminaSingle();
            return true;
        }
        return false;
    }

    public int GetTotalCoinNum()
    {
        return m_TotalCoinNum;
    }

    // クリアタイム(プレイヤー)
    [SerializeField]
    private float[] m_StageClearSec;
    /// <summary>
    /// Returns -1 for an ID outside the array. Init also uses -1 to mark unplayed stages.
    /// </summary>
    public float GetStageClearSec(int stageID)
    {
        int idx = stageID-1;
        if(idx < 0 || idx >= m_StageClearSec.Length)
        {
            return -1.0f;
        }

        return m_StageClearSec[idx];
    }

    public void SetStageClearSec(int stageID, float sec)
    {
        int idx = stageID - 1;
        if (idx < 0 || idx >= m_StageClearSec.Length)
        {
            return;
        }

        m_StageClearSec[idx] = sec;
    }

    /// <summary>
    /// Returns -1 unless every stage in the area passes IsStageClear. Each stage time is truncated
    /// to hundredths before summing and then scaled to milliseconds: 12.345 s becomes 1234, then
    /// 12340.
    /// </summary>
    public int GetAreaClearMilliSec(int areaID)
    {
        int stageNum;
        int numCompleteStage = GetTotalAreaStageClearNum(areaID, out stageNum);
        if(numCompleteStage < stageNum)
        {
            return -1;
        }

        int clearSec = 0;
        List<StageMast> stageContainer = MasterDBManager.GetStageMastFromAreaID(areaID);
        int numStage = stageContainer.Count;
        for (int i = 0; i < numStage; i++)
        {
            clearSec += Mathf.FloorToInt(GetStageClearSec(stageContainer[i].stageID)*100.0f);
        }

        return clearSec * 10;
    }

    // プレイカウント
    [SerializeField]
    private int[] m_StagePlayCount;
    public int GetStagePlayCount(int stageID)
    {
        int idx = stageID - 1;
        if (idx < 0 || idx >= m_StagePlayCount.Length)
        {
            return 0;
        }

        return m_StagePlayCount[idx];
    }

    public void AddStagePlayCount(int stageID)
    {
        int idx = stageID - 1;
        if (idx < 0 || idx >= m_StagePlayCount.Length)
        {
            return;
        }

        // Play counts stop at PLAY_COUNT_MAX.
        m_StagePlayCount[idx] = Mathf.Min(m_StagePlayCount[idx] + 1, PLAY_COUNT_MAX);
    }

    public int GetTotalStagePlayCount()
    {
        int num = 0;
        List<StageMast> container = MasterDBManager.GetStageMastContainer().item;
        int stageNum = container.Count;
        for (int i = 0; i < stageNum; i++)
        {
            num += GetStagePlayCount(container[i].stageID);
        }

        return num;
    }

    /// <summary>
    /// Each stage can score two points, one for clearing and one for meeting its target time. The
    /// out value is therefore twice the stage count.
    /// </summary>
    public int GetTotalAllStageCompleteNum(out int outAreaStageNum)
    {
        int num = 0;
        List<StageMast> cont = MasterDBManager.GetStageMastContainer().item;
        int stageNum = cont.Count;
        for (int i = 0; i < stageNum; i++)
        {
            if (IsStageClear(cont[i].stageID))
            {
                num++;
            }
            if (IsStageClearTarget(cont[i].stageID))
            {
                num++;
            }
        }
        outAreaStageNum = stageNum * 2;
        return num;
    }

    public int GetTotalAreaStageCompleteNum(int areaID, out int outAreaStageNum)
    {
        int num = 0;
        List<StageMast> cont = MasterDBManager.GetStageMastFromAreaID(areaID);
        int stageNum = cont.Count;
        for (int i = 0; i < stageNum; i++)
        {
            if(IsStageClear(cont[i].stageID))
            {
                num++;
            }
            if(IsStageClearTarget(cont[i].stageID))
            {
                num++;
            }
        }
        outAreaStageNum = stageNum * 2;
        return num;
    }

    /// <summary>
    /// Counts plain clears only. The out value is the area's stage count, which
    /// GetAreaClearMilliSec compares against.
    /// </summary>
    public int GetTotalAreaStageClearNum(int areaID, out int outAreaStageNum)
    {
        int num = 0;
        List<StageMast> cont = MasterDBManager.GetStageMastFromAreaID(areaID);
        int stageNum = cont.Count;
        for (int i = 0; i < stageNum; i++)
        {
            if (IsStageClear(cont[i].stageID))
            {
                num++;
            }
        }
        outAreaStageNum = stageNum;
        return num;
    }

    /// <summary>
    /// IDs outside the array count as cleared. A clear needs 0 &lt;= time &lt; SEC_MAX, so both -1
    /// (unplayed) and SEC_MAX (unlocked) fail.
    /// </summary>
    public bool IsStageClear(int stageID)
    {
        int idx = stageID - 1;
        if (idx < 0 || idx >= m_StageClearSec.Length)
        {
            return true;
        }

        return (m_StageClearSec[idx] >= 0) && (m_StageClearSec[idx] < SEC_MAX);

    }
    /// <summary>
    /// Meeting the target means a recorded time at or below the master table's targetSec for that
    /// stage.
    /// </summary>
    public bool IsStageClearTarget(int stageID)
    {
        int idx = stageID - 1;
        if (idx < 0 || idx >= m_StageClearSec.Length)
        {
            return true;
        }

        StageMast mast = MasterDBManager.GetStageMast(stageID);

        return (m_StageClearSec[idx] >= 0) && (m_StageClearSec[idx] <= mast.targetSec);
    }


    // 新しく開放されたワールド
    [SerializeField]
    private bool[] m_IsAreaNewOpen;
    /// <summary>
    /// IDs outside the array report true.
    /// </summary>
    public bool IsAreaNewOpen(int areaID)
    {
        int idx = areaID - 1;
        if (idx < 0 || idx >= m_IsAreaNewOpen.Length)
        {
            return true;
        }

        return m_IsAreaNewOpen[idx];
    }

    public void SetAreaNewOpen(int areaID)
    {
        int idx = areaID - 1;
        if (idx < 0 || idx >= m_IsAreaNewOpen.Length)
        {
            return;
        }

        m_IsAreaNewOpen[idx] = true;
    }
    
    /// <summary>
    /// Resets to a new game. Stamina starts full, area 1 is flagged open, and the first stage of
    /// every area is given SEC_MAX and one play, which still reads as not cleared. It relies on
    /// every area having at least one stage, because stageCont[0] is read.
    /// </summary>
    public void Init()
    {
        m_SoundVolume = 1.0f;
        m_IsGameCenterLogin = true;
        m_StageID = 1;
        m_StaminaRecoveryTicks = DateTime.Now.Ticks;
        m_CoinNum = 0;
        m_TotalCoinNum = 0;
        m_CoinBonusStamina = 0;

        int stageNum = MasterDBManager.GetStageMastContainer().item.Count;
        m_StageClearSec = new float[stageNum];
        m_StagePlayCount = new int[stageNum];
        for (int i = 0; i < stageNum; i++)
        {
            m_StageClearSec[i] = -1;
            m_StagePlayCount[i] = 0;
        }

        int stageAreaNum = MasterDBManager.GetStageAreaMastContainer().item.Count;
        m_IsAreaNewOpen = new bool[stageAreaNum];
        m_IsAreaNewOpen[0] = true;
        for (int i = 1; i < stageAreaNum; i++)
        {
            m_IsAreaNewOpen[i] = false;
        }

        List<StageAreaMast> areaCont = MasterDBManager.GetStageAreaMastContainer().item;
        int areaNum = areaCont.Count;
        for (int i = 0; i < areaNum; i++)
        {
            List<StageMast> stageCont = MasterDBManager.GetStageMastFromAreaID(areaCont[i].stageAreaID);

            int stageID = stageCont[0].stageID;
            SetStageClearSec(stageID, SaveData.SEC_MAX);
            AddStagePlayCount(stageID);
        }
    }

    /// <summary>
    /// Reallocates the stage arrays, sets every time to its stage's targetSec and every play count
    /// to 1, and resets the area flags as Init does. Settings, stamina and coins are left as they
    /// are.
    /// </summary>
    public void AllClear()
    {
        StageMastContainer container = MasterDBManager.GetStageMastContainer();
        int stageNum = container.item.Count;
        m_StageClearSec = new float[stageNum];
        m_StagePlayCount = new int[stageNum];
        for (int i = 0; i < stageNum; i++)
        {
            m_StageClearSec[i] = container.item[i].targetSec;
            m_StagePlayCount[i] = 1;
        }

        int stageAreaNum = MasterDBManager.GetStageAreaMastContainer().item.Count;
        m_IsAreaNewOpen = new bool[stageAreaNum];
        m_IsAreaNewOpen[0] = true;
        for (int i = 1; i < stageAreaNum; i++)
        {
            m_IsAreaNewOpen[i] = false;
        }
    }

    /// <summary>
    /// The arrays keep this instance's sizes and only the overlapping indices are copied. Stages
    /// added since the save keep their Init defaults, and extra entries in src are dropped.
    /// </summary>
    public void Set(SaveData src)
    {
        m_SoundVolume = src.soundVolume;
        m_IsGameCenterLogin = src.m_IsGameCenterLogin;
        m_StageID = src.m_StageID;
        m_StaminaRecoveryTicks = src.m_StaminaRecoveryTicks;
        m_CoinNum = src.coinNum;
        m_TotalCoinNum = src.m_TotalCoinNum;
        m_CoinBonusStamina = src.m_CoinBonusStamina;

        int srcNum = src.m_StageClearSec.Length;
        int stageNum = m_StageClearSec.Length;
        for (int i = 0; i < stageNum; i++)
        {
            if(i < srcNum)
            {
                m_StageClearSec[i] = src.m_StageClearSec[i];
                m_StagePlayCount[i] = src.m_StagePlayCount[i];
            }
        }

        srcNum = src.m_IsAreaNewOpen.Length;
        stageNum = m_IsAreaNewOpen.Length;
        for (int i = 0; i < stageNum; i++)
        {
            if (i < srcNum)
            {
                m_IsAreaNewOpen[i] = src.m_IsAreaNewOpen[i];
            }
        }
    }
}
