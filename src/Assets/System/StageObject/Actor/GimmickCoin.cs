/*
 * Implements a collectible coin. The trigger handler registered in OnStart reacts once to a
 * PlayerObject. It stops any GimmickCoinMove on the object and any GimmickCoinRoll above it,
 * starts the coin animation, adds one coin to the save data and refreshes the stage UI.
 * OnFixedUpdate then destroys the object once the timer started with Init(2) reports done.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class GimmickCoin : GimmickBase
{
	/// <summary>
	/// The value is -1 until pickup and 1 afterward; any value of 0 or more makes later triggers
	/// return at once.
	/// </summary>
	int m_State = -1;
    int m_CoinID = -1;

	[SerializeField]
	private GameObject m_Coin;

	CommonTimer m_Timer = null;

    public int coinID
    {
        get { return m_CoinID; }
        set { m_CoinID = value; }
    }

	public override void OnStart()
	{
		// The animation stays off until the coin is picked up.
		m_Coin.GetComponent<Animator> ().enabled = false;

		m_GimmickFuncTriggerEnter = OnTrigEnter;

		m_Timer = new CommonTimer ();
	}

	public override void OnFixedUpdate()
	{
		if (m_State == 1) {
			if (m_Timer.Update()) {
				// 破壊
				Destroy (gameObject);
			}
		}
	}

    void OnTrigEnter(Collider2D c)
    {
        if (m_State >= 0)
        {
            return;
        }

        PlayerObject player = c.gameObject.GetComponent<PlayerObject>();
        if (player == null)
        {
            return;
        }

        GimmickCoinMove gimmickCoinMove = gameObject.GetComponent<GimmickCoinMove>();
        if (gimmickCoinMove != null)
        {
            gimmickCoinMove.enabled = false;
        }

        GimmickCoinRoll gimmickCoinRoll = gameObject.GetComponentInParent<GimmickCoinRoll>();   // 動く床から生かすならGetComponentInParent
        if (gimmickCoinRoll != null)
        {
            gimmickCoinRoll.enabled = false;
        }


        // Rotation is reset so the pickup animation plays upright even if the coin was being spun.
        m_Coin.transform.rotation = Quaternion.identity;

        m_Coin.GetComponent<Animator>().enabled = true;

        SaveData saveData = SaveDataManager.GetSaveData();
        // A true result from AddCoin also plays the recovery animation, and the coin text is
        // refreshed in either case.
        if (saveData.AddCoin(1))
        {
            StageMain.UpdateCoinRecoverAnim();
        }

        StageMain.UpdateCoinText();

        CoinManager.SetUsedCoinID(m_CoinID);

        m_State = 1;

        m_Timer.Init(2);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(m_Coin.transform.position, 0.5f);
    }
}//~ end of GimmickCoin
