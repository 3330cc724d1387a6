/*
 * Builds the stage-select header from a prefab and keeps its texts, stamina hearts and ad button
 * in step with the save data. Create must run first: it fills the cached Text fields and counts,
 * and it leaves the header closed. Update calls UpdateStamina every frame. That method redraws the
 * recovery countdown and compares the save data's stamina and coin stamina with the cached counts,
 * so hearts, the ad button and the stock text change only when a value changes. Open and Close
 * switch the header on or off and guard against repeat calls with m_IsOpen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StageSelectMainHeader : MonoBehaviour
{
	public GameObject prefUIHeader;
	public GameObject prefUIHeart;
	
	private UISetupObject m_UIHeader;
	private Text m_TotalCompNumText;
	private Text m_StaminaText;
	private Text m_CoinText;
	private Button m_ConfirmAdsButton;
	private GameObject m_EffectAdsButton;
	private bool m_IsOpen;

	private Transform m_StaminaParent;
	private Text m_CoinStaminaText;
	private int m_StaminaNum;
	private int m_CoinStaminaNum;

	public UISetupObject GetUISetupObject() {
		return this.m_UIHeader;
	}

	public void Create(UnityAction<string> onClick)
	{
		this.m_UIHeader = Util.Instantiate(this.prefUIHeader, this.transform).GetComponent<UISetupObject>();
		this.m_UIHeader.SetOnClickButton(onClick);
		this.m_TotalCompNumText = this.m_UIHeader.Find("clearnumber/text001").GetComponent<Text>();
		this.m_StaminaText = this.m_UIHeader.Find("stamina/time").GetComponent<Text>();


		// The ad button is optional in the prefab. Both it and its "ef" effect start enabled only
		// when stamina is zero or less.
		if (this.m_UIHeader.Find("ad_btn") != null)
		{
			this.m_ConfirmAdsButton = this.m_UIHeader.Find("ad_btn").GetComponent<Button>();
			this.m_EffectAdsButton = this.m_ConfirmAdsButton.transform.Find("ef").gameObject;

			var saveData = SaveDataManager.GetSaveData();
			if (this.m_ConfirmAdsButton != null)
			{
				this.m_ConfirmAdsButton.interactable = saveData.GetStamina() <= 0;
			}
			if (this.m_EffectAdsButton != null)
			{
				this.m_EffectAdsButton.SetActive(saveData.GetStamina() <= 0);
			}
		}
		{
			var saveData = SaveDataManager.GetSaveData();
			int num = saveData.GetStamina();
			// One heart is placed under "stamina/null" for each stamina point. m_StaminaNum and
			// m_StaminaParent are cached so UpdateStamina can add or remove hearts later.
			var staminaParent = this.m_UIHeader.Find("stamina/null").transform;
			for (int i = 0; i < num; ++i)
			{
				Util.Instantiate(this.prefUIHeart, staminaParent);
			}
			m_StaminaNum = num;
			m_StaminaParent = staminaParent;

			int stamina = saveData.GetCoinStamina();
			m_CoinStaminaNum = stamina;
			{
				var staminaStock = this.m_UIHeader.Find("stamina/stock/text");
				if (staminaStock != null) {
					m_CoinStaminaText = staminaStock.GetComponent<Text>();
					m_CoinStaminaText.text = stamina.ToString();
					// The stock group, the text's parent, is shown only while coin stamina is
					// above zero.
					m_CoinStaminaText.transform.parent.gameObject.SetActive(stamina > 0);
				}
			}
		}
		
		if (true)
		{
			var saveData = SaveDataManager.GetSaveData();
			var coinText = this.m_UIHeader.Find("coin/text001");
			if (coinText != null) {
				m_CoinText = coinText.GetComponent<Text>();
				m_CoinText.text = saveData.coinNum.ToString();
			}
		}

		// m_IsOpen is forced true so the guard in Close lets it run and hide the header.
		this.m_IsOpen = true;
		this.Close();  // Startアニメーションを再生するために閉じとく
		
		this.SetTotalCompNum();
	}

	void Update()
	{
		this.UpdateStamina();
	}
	
	/// <summary>
	/// The "header_in" state is played only if the Animator has it on layer 0, so prefabs without
	/// it just appear.
	/// </summary>
	public void Open()
	{
		if (this.m_IsOpen)
		{
			return;
		}
		this.m_IsOpen = true;
		this.m_UIHeader.gameObject.SetActive(true);
		var animator = this.m_UIHeader.GetUIObject().GetComponent<Animator>();
		if (animator != null && animator.HasState(0, Animator.StringToHash("header_in"))) {
			this.m_UIHeader.GetUIObject().GetComponent<Animator>().Play("header_in");
		}
	}
	
	public void Close()
	{
		if (!this.m_IsOpen)
		{
			return;
		}
		this.m_IsOpen = false;
		this.m_UIHeader.gameObject.SetActive(false);
	}

	public void SetTotalCompNum()
	{
		var	saveData = SaveDataManager.GetSaveData();
		int maxCompNum;
		int totalCompNum = saveData.GetTotalAllStageCompleteNum(out maxCompNum);
		this.m_TotalCompNumText.text = totalCompNum.ToString();
	}

	public bool UseStamina()
	{
		var saveData = SaveDataManager.GetSaveData();
		return saveData.UseStamina();
	}

	private void UpdateStamina()
	{
		var saveData = SaveDataManager.GetSaveData();
		var time = saveData.GetStaminaRecoveryTime();
		// The countdown is hidden at full stamina. Otherwise it shows minutes and seconds until
		// the next point.
		if (saveData.GetStamina() >= SaveData.STAMINA_MAX) {
			this.m_StaminaText.gameObject.SetActive(false);
		} else {
			this.m_StaminaText.gameObject.SetActive(true);
			// Only the minutes within one recovery step are shown. For example, if
			// STAMINA_RECOVERY_MINUTE were 10, 27.4 total minutes floors to 27 and shows 7. rSec
			// is the seconds part, 0 to 59.
			int rMin = Mathf.FloorToInt((float)time.TotalMinutes) % SaveData.STAMINA_RECOVERY_MINUTE;
			int rSec = time.Seconds;
			this.m_StaminaText.text = string.Format(TextManager.GetText(TextTag.STAGE_SELECT_STAMINA_RESUT_TIME_COUNT),
				rMin, rSec);
		}

		int stamina = saveData.GetStamina();
		if (stamina != m_StaminaNum) {
			// On a drop, only the last heart is animated (its Animator is enabled) and it is
			// destroyed after one second.
			if (stamina < m_StaminaNum) {
				var child = m_StaminaParent.GetChild(m_StaminaParent.childCount - 1);
				if (child != null) {
					child.gameObject.GetComponent<Animator>().enabled = true;
					StartCoroutine(Util.DelayMethod(1.0f, () => { Util.SafeDestroy(child.gameObject); }));
				}
			} else if (stamina > m_StaminaNum){
				// On a rise, all hearts are rebuilt. Destroy takes effect at the end of the frame,
				// so the new hearts replace the old ones.
				foreach (Transform child in m_StaminaParent) {
					GameObject.Destroy(child.gameObject);
				}
				for (int i=0; i<stamina; ++i) {
					Util.Instantiate(this.prefUIHeart, m_StaminaParent);
				}
			}

			if (this.m_EffectAdsButton != null)
			{
				// The effect animates in when stamina reaches zero and out when it recovers from
				// zero. The cached m_StaminaNum is still the old value here.
				if (m_StaminaNum > 0 && stamina <= 0) {
					var animator = this.m_EffectAdsButton.GetComponent<Animator>();
					this.m_EffectAdsButton.SetActive(true);
					animator.Play("ad_btn_in");
				} else if (m_StaminaNum <= 0 && stamina > 0) {
					var animator = this.m_EffectAdsButton.GetComponent<Animator>();
					animator.Play("ad_btn_out");
				}
			}
			if (this.m_ConfirmAdsButton != null)
			{
				this.m_ConfirmAdsButton.interactable = stamina <= 0;
			}
			m_StaminaNum = stamina;
		}

		int coinStamina = saveData.GetCoinStamina();
		// Skipped if the prefab had no stock text.
		if (m_CoinStaminaText != null && coinStamina != m_CoinStaminaNum) {
			m_CoinStaminaText.text = coinStamina.ToString();
			m_CoinStaminaNum = coinStamina;
			m_CoinStaminaText.transform.parent.gameObject.SetActive(coinStamina > 0);
		}
	}

	public void UpdateCoinText()
	{
		if (this.m_CoinText == null)
		{
			return;
		}
		var	saveData = SaveDataManager.GetSaveData();
		this.m_CoinText.text = saveData.coinNum.ToString();
	}
}
