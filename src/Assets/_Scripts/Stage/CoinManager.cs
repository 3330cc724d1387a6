/// <summary>
/// コインを管理するシングルトン
/// </summary>
using UnityEngine;
using System.Collections.Generic;

public class CoinManager : Singleton<CoinManager>
{
    List<bool>  m_IsCoinUsed;

    //----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // This list is created once in Awake and is not cleared by Setup, so collected flags carry
        // over from one Setup call to the next.
        m_IsCoinUsed    = new List<bool>();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// リセット
    /// </summary>
    static public void Setup(GameObject root)
    {
        GetInstance().Setup_(root);
    }
    private void Setup_(GameObject root)
    {
        // コインのリスト
        GimmickCoin[] goCoins = root.GetComponentsInChildren<GimmickCoin>();

        // コインの数だけIDを増やす
        for (int i = 0; i < goCoins.Length; ++i)
        {
            // IDs follow the order GetComponentsInChildren returns, so the same hierarchy gives
            // the same IDs on every Setup.
            goCoins[i].coinID = i;
        }

        // キャパシティを増やしておく
        m_IsCoinUsed.Capacity   = goCoins.Length;

        // 足りない分は増やす
        for (int i = 0; i < goCoins.Length; ++i)
        {
            // The list only grows; for example, if it holds 3 flags and there are 5 coins, two
            // false entries are added and the existing 3 flags are kept.
            if (m_IsCoinUsed.Count <= i)
            {
                m_IsCoinUsed.Add(false);
            }
        }

        // 使用済みはコインリストから削除する
        for (int i = 0; i < goCoins.Length; ++i)
        {
            if (m_IsCoinUsed[i])
            {
                // Coins already flagged as used are destroyed, so a coin collected before a
                // re-setup does not come back.
                Destroy(goCoins[i].gameObject);
            }
        }
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 収集したコインのIDを設定
    /// </summary>
    static public void SetUsedCoinID(int idx)
    {
        GetInstance().SetUsedCoinID_(idx);
    }
    private void SetUsedCoinID_(int idx)
    {
        // インデックスの範囲がおかしいとき
        if (idx < 0 || m_IsCoinUsed.Count <= idx)
        {
            // An out-of-range index is ignored silently, including any ID given before Setup has
            // sized the list.
            return;
        }

        // 使用済みフラグを立てる
        m_IsCoinUsed[idx]  = true;
    }
}
