using UnityEngine;
using System.Collections;

/// <summary>
/// 画面上に見えているスーちゃん.
/// </summary>
public class PlayerObject : MonoBehaviour {
	public enum FaceID {
		Default = 0,
		Amazing,
		Cry,
		Max,
	};

	/// <summary>
	/// リスポーンまでの遅延時間.
	/// </summary>
	public const float RESPAWN_DELAY_TIME = 2.0f;

	/// <summary>
	/// 顔が戻るまでの時間.
	/// </summary>
	private const float FACE_RETURN_TIME = 0.5f;

	/// <summary>
	/// 無敵時間.
	/// </summary>
	private const float INVINCIBLE_TIME = 1.0f;

	/// <summary>
	/// 加算するコインの数.
	/// </summary>
	private const float ADD_COIN_NUM = 10.0f;

	/// <summary>
	/// 顔のスプライト.
	/// </summary>
	[SerializeField]
	private Sprite[] m_FaceSpriteBuf;

	/// <summary>
	/// 顔のスプライトのマテリアル.
	/// </summary>
	[SerializeField]
	private Material m_FaceSpriteMat;

	/// <summary>
	/// ビュー.
	/// </summary>
	[SerializeField]
	private GameObject m_View;

	/// <summary>
	/// スーちゃんのエフェクト.
	/// </summary>
	[SerializeField]
	private GameObject m_PrefEffect;

	/// <summary>
	/// スーちゃんのシールド.
	/// </summary>
	[SerializeField]
	private GameObject m_PrefShide;

	/// <summary>
	/// コイン.
	/// </summary>
	[SerializeField]
	private GameObject m_PrefCoin;

	/// <summary>
	/// ビュースケールのベロシティ.
	/// </summary>
	private float m_ViewScaleVel;

	/// <summary>
	/// ビューの大きさ.
	/// </summary>
	private float m_ViewScale = 1.0f;

	/// <summary>
	/// 剛体.
	/// </summary>
	private Rigidbody2D m_Body;

	/// <summary>
	/// スポーンポイント.
	/// </summary>
	private Vector3 m_SpawnPoint;

	/// <summary>
	/// リスポーンの遅延時間.
	/// </summary>
	private float m_RespawnDelayTime;

	/// <summary>
	/// リスポーンフラグ.
	/// </summary>
	private bool m_IsRespawn;
	
	/// <summary>
	/// 顔のバッファ.
	/// </summary>
	/// <returns>The face buffer.</returns>
	private GameObject[] m_FaceBuf;
	
	/// <summary>
	/// 顔のモードが戻るまでの時間.
	/// </summary>
	private float m_FaceReturnTime;
	
	/// <summary>
	/// 現在の顔.
	/// </summary>
	/// <returns>The state.</returns>
	private FaceID m_CurrentFaceID = FaceID.Default;

	/// <summary>
	/// エフェクトのリファレンス.
	/// </summary>
	/// <returns>The effect.</returns>
	private TrailRenderer m_EffectTrail;

	/// <summary>
	/// パーティクルのリファレンス.
	/// </summary>
	/// <returns>The particle.</returns>
	private ParticleSystem m_EffectParticle;

	/// <summary>
	/// リセットエフェクトするか.
	/// </summary>
	/// <returns>The effect reset.</returns>
	private bool m_IsResetEffect;

	/// <summary>
	/// ゴールしたか.
	/// </summary>
	private bool m_IsGoal = false;

	/// <summary>
	/// タイトルか.
	/// </summary>
	private bool m_IsTitle = false;

	/// <summary>
	/// バウンドしたか.
	/// </summary>
	/// <returns>The bound.</returns>
	private bool m_IsBound = false;

	/// <summary>
	/// スーちゃんのシールド.
	/// </summary>
	/// <returns>The shield.</returns>
	private GameObject m_Shield;

	/// <summary>
	/// 無敵時間.
	/// </summary>
	/// <returns>The invincible time.</returns>
	private float m_InvincibleTime = 0.0f;

	/// <summary>
	/// 繋がってるスーちゃんの紐エフェクト.
	/// </summary>
	private PlayerStringEffectControl m_String;

	/// <summary>
	/// 加算されたコインの数.
	/// </summary>
	private int m_AddCoinCnt = 0;

	/// <summary>
	/// 剛体.
	/// </summary>
	/// <value>The body.</value>
	public Rigidbody2D body {
		get {
			return m_Body;
		}
	}

	/// <summary>
	/// 無敵時間化どうか.
	/// </summary>
	/// <value><c>true</c> if is invincible; otherwise, <c>false</c>.</value>
	public bool isInvincible {
		get {
			return m_InvincibleTime > 0.0f;
		}
	}	

	void Awake () {
		m_Shield = Util.Instantiate(m_PrefShide, transform);
		m_String = m_Shield.GetComponent<PlayerStringEffectControl>();
	}

	// Use this for initialization
	void Start () {
		m_Body = GetComponent<Rigidbody2D>();
		m_SpawnPoint = m_Body.position;

		// スプライトを登録する
		m_FaceBuf = new GameObject[m_FaceSpriteBuf.Length];
		for (int i = 0; i < m_FaceSpriteBuf.Length; i++) {
			m_FaceBuf[i] = new GameObject("SuzunyankoFace");
			m_FaceBuf[i].transform.SetParent(m_View.transform, false);
			m_FaceBuf[i].transform.localPosition = new Vector3(0.0f, 0.24f, 0.0f);
			float face_scale = 0.30f;
			m_FaceBuf[i].transform.localScale = new Vector3(face_scale, face_scale, face_scale);
			var sprite_renderer = m_FaceBuf[i].AddComponent<SpriteRenderer>();
			sprite_renderer.sortingOrder = 11;
			sprite_renderer.sprite = m_FaceSpriteBuf[i];
			sprite_renderer.sharedMaterial = m_FaceSpriteMat;
		}

		// スーちゃんエフェクトを取得.
		GameObject effect_obj = Util.Instantiate(m_PrefEffect, transform);
		m_EffectTrail = effect_obj.GetComponent<TrailRenderer>();
		m_EffectParticle = effect_obj.GetComponent<ParticleSystem>();

		ChangeFace(FaceID.Default);
	}

	void FixedUpdate () {
		// ポーズしていて、タイトルでなければ更新しない.
		if(!m_IsTitle && StageMain.IsPause()) { return; }
		// 無敵時間更新.
		if (m_InvincibleTime > 0.0f) { m_InvincibleTime -= GameTime.fixedDeltaTime; }
		// リスポーン処理.
		if (m_IsRespawn) {
			m_RespawnDelayTime -= GameTime.fixedDeltaTime;
			if (m_RespawnDelayTime <= 0.0f) {
				if (!m_IsTitle) {
					SoundManager.StopSE();
					StageMain.AwakeAllGimmick();
					StageMain.ResetAllGimmick();
					StageMain.StartScoreTimer();
					SetInvincibleTime(INVINCIBLE_TIME, true); // 登場演出.
				}
				SoundManager.PlaySE("SE_PLAYER_RESPAWN");
				m_IsRespawn = false;
				m_IsResetEffect = true;
				ChangeViewScaleFromSize(0.01f, true);
				m_Body.position = m_SpawnPoint;
				m_Body.velocity = Vector2.zero;
				m_Body.AddForce(new Vector2(0.0f, 5.0f), ForceMode2D.Impulse); // リスポーンしたときに少し上に跳ねて小さく見えないように
				m_Body.angularVelocity = 0.0f;
				m_Body.rotation = 0.0f;
			}
		}
		// 表情が戻るように.
		if ((m_CurrentFaceID != FaceID.Default) && (m_FaceReturnTime > 0.0f)) {
			m_FaceReturnTime -= GameTime.fixedDeltaTime;
			if (m_FaceReturnTime <= 0.0f) {
				ChangeFace(FaceID.Default);
			}
		}
		// ビューのスケール変更.
		UpdateViewScale();

		// ひもエフェクト.
		m_String.SetVelocity (m_Body);
	}

	void LateUpdate () {
		// エフェクトを消す.
		if (m_IsResetEffect) {
			PlayEffect();
			m_IsResetEffect = false;
		}
	}

	/// <summary>
	/// 衝突したときにビューのスケールを変更する.
	/// </summary>
	void OnCollisionEnter2D (Collision2D coll) {
		ChangeViewScale(coll.relativeVelocity.magnitude, true);
	}

	/// <summary>
	/// ビュースケールの更新.
	/// </summary>
	private void UpdateViewScale () {
		if (m_IsBound) {
			m_ViewScaleVel *= 0.8f;
			m_ViewScaleVel += (1.0f-m_ViewScale)*0.3f;
			m_ViewScale += m_ViewScaleVel;
		}

		m_View.transform.localScale = new Vector3(m_ViewScale, m_ViewScale, 1.0f);
	}
	
	/// <summary>
	/// 点滅.
	/// </summary>
	/// <returns>The view.</returns>
	private IEnumerator FlashView (float time) {
		bool active = true;
		int frame = (int)(time * 60.0f);
		while(frame > 0) {
			active = ((frame%10) == 0) ? !active : active;
			SetViewActive(active);
			yield return null;
			frame--;
		}
		SetViewActive(true);
	}

	/// <summary>
	/// ビューのスケールを変更させる.
	/// </summary>
	/// <param name="spd">Spd.</param>
	public void ChangeViewScale (float spd, bool is_bound) {
		spd = Mathf.Min(spd*0.1f, 1.0f);
		m_IsBound = is_bound;
		m_ViewScale += spd*0.25f;
		m_ViewScale = Mathf.Clamp(m_ViewScale, 0.01f, 1.25f);
	}

	public void ChangeViewScaleFromSize (float size, bool is_bound) {
		m_IsBound = is_bound;
		m_ViewScale = Mathf.Clamp(size, 0.01f, 1.25f);
	}

	/// <summary>
	/// 顔を変化させる.
	/// </summary>
	/// <param name="id">ID.</param>
	/// <param name="change_time">CT.</param>
	public void ChangeFace (FaceID id, float change_time = FACE_RETURN_TIME) {
		if ((id < 0) || (id >= FaceID.Max)) {
			Debug.LogErrorFormat("ID : {0} is not exist", id);
			return;
		}
		
		// スプライトのスイッチ.
		for (int i = 0; i < m_FaceBuf.Length; i++) {
			if (i == (int)id) {
				m_FaceBuf[i].SetActive(true);
			} else {
				m_FaceBuf[i].SetActive(false);
			}
		}

		m_CurrentFaceID = id;
		m_FaceReturnTime = change_time;
	}

	/// <summary>
	/// リスポーンさせる.
	/// </summary>
	public void Respawn (float sec = RESPAWN_DELAY_TIME) {
		// 無敵時間中はリスポーンさせない.
		if (m_InvincibleTime > 0.0f) { return; }
		// ゴールしていたら処理を行わない.
		if (m_IsGoal) { return; }
		// リスポーン中でなければリスポーンさせる.
		if (!m_IsRespawn) {
			m_IsRespawn = true;
			m_RespawnDelayTime = sec;
			ChangeViewScaleFromSize(1.25f, true);

			// エフェクト終了.
			StopEffect();

			// タイトルでなければ
			if (!m_IsTitle) {
				// ステージ停止カメラ震える.
				StageMain.ShakeCamera(0.5f);

				// ギミック停止.
				StageMain.SleepAllGimmick();

				// スコア停止.
				StageMain.StopScoreTimer();

				// 時間加算.
				StageMain.AddPenaltySec();
			}
		}
	}

	/// <summary>
	/// リスポーンしているか（リスポーン演出中か）
	/// </summary>
	/// <returns></returns>
	public bool IsRespawn() {
		return m_RespawnDelayTime > 0.0f;
	}
	
	/// <summary>
	/// ゴールにする.
	/// </summary>
	public void SetGoal () {
		m_IsGoal = true;
	}

	/// <summary>
	/// タイトルにする.
	/// </summary>
	public void SetTitle () {
		m_IsTitle = true;
	}


	/// <summary>
	/// エフェクトを止める.
	/// </summary>
	public void StopEffect () {
		if (m_EffectParticle != null) { m_EffectParticle.Stop(); }
	}

	/// <summary>
	/// エフェクトを再生.
	/// </summary>
	public void PlayEffect () {
		if (m_EffectTrail != null) { m_EffectTrail.Clear(); }
		if (m_EffectParticle != null) { m_EffectParticle.Clear(); m_EffectParticle.Play(); }
	}

	/// <summary>
	/// スーちゃんのアクティブ制御.
	/// </summary>
	public void SetViewActive (bool active) {
		m_View.SetActive(active);
		m_Shield.SetActive(active);
	}

	/// <summary>
	/// 無敵時間の設定.
	/// </summary>
	/// <param name="invincible_time">Invincible time.</param>
	/// <param name="is_flash">Is flash.</param>
	public void SetInvincibleTime (float invincible_time, bool is_flash) {
		m_InvincibleTime = invincible_time;
		string method_name = "FlashView";
		StopCoroutine(method_name);
		if (is_flash) {
			StartCoroutine(method_name, m_InvincibleTime);
		}
	}

	/// <summary>
	/// スポーンポイントを確保.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetSpawnPoint (Vector3 pos) {
		m_SpawnPoint = pos;
	}

	/// <summary>
	/// スポーンポイントを取得.
	/// </summary>
	public Vector3 GetSpawnPoint () {
		return m_SpawnPoint;
	}
	
	/// <summary>
	/// コインを生成
	/// </summary>
	public void CreateCoin (Vector2 force) {

		if (!m_IsGoal) {
			return;
		}
		Rigidbody2D body = Util.Instantiate(m_PrefCoin, transform.position, transform.rotation).GetComponent<Rigidbody2D>();
		body.AddForce(force, ForceMode2D.Impulse);

		if(m_AddCoinCnt < ADD_COIN_NUM){
			SaveData save = SaveDataManager.GetSaveData ();
			save.AddCoin (1);
            StageMain.UpdateCoinText();
			m_AddCoinCnt++;
		}
	}
}
