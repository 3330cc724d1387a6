/*
 * Runs the title scene. A one-time jingle plays, and when it ends, Update switches to the looping
 * title BGM. Start wires the UI buttons to OnClick, loads the stage ID, and spawns one player
 * inside four walls placed on the camera's edges. Holding a touch for five seconds spawns one
 * burst of 20 more players. Game Center buttons go through a coroutine that logs in, waits, and
 * opens the view only on success.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class TitleMain : MonoBehaviour
{
	public Camera cam;
	public EventSystem eventSystem;
	public UISetupObject uiTitle;
	public GameObject uiOption;
	public Sprite spriteTitleLogoEn;
	public GameObject prefPlayer;
	public GameObject prefPlayerWaveGen;
	public GameObject prefTitleWall;
	public GameObject prefGravity;

	private PlayerWaveGenerator m_PlayerWaveGen;
	private float m_GenWaitSec;
	private int m_GenCnt = 1;
	private bool m_IsOpenOption;
	private bool m_IsJingleEnd;
	private GameObject m_ImageBGMOff;

	void Start () {
		// loop is false so IsPlayingBGM turns false when the jingle ends, which Update uses as its
		// cue.
		SoundManager.PlayBGM("BGM_TITLE_JINGLE", false);

		this.uiTitle.SetOnClickButton(OnClick);
		if (Application.systemLanguage != SystemLanguage.Japanese) {
			this.uiTitle.Find("bg/title_logo").GetComponent<Image>().sprite = this.spriteTitleLogoEn;
		}
		this.uiOption.SetActive(false);
		this.m_ImageBGMOff = this.uiTitle.Find("button_bgm/off");
		// Volume is treated as on (1) or off (0). The "off" image shows when it is 0.
		this.SetVolume(SoundManager.GetVolume() > 0f);

		// ステージID更新
		StageMain.stageID = SaveDataManager.GetSaveData().stageID;

		this.m_PlayerWaveGen = Util.Instantiate(this.prefPlayerWaveGen, transform).GetComponent<PlayerWaveGenerator>();

		var gravity = Util.Instantiate(this.prefGravity, transform).GetComponent<GimmickChangeGravity>();
		gravity.SetEnableChangeGravity(true);

		this.CreatePlayer();
		// orthographicSize is half the view height, and multiplied by aspect it is half the width.
		// The side walls are turned 90 degrees.
		this.CreateWall(-cam.orthographicSize * cam.aspect, 0, 90);
		this.CreateWall(+cam.orthographicSize * cam.aspect, 0, 90);
		this.CreateWall(0, -cam.orthographicSize, 0);
		this.CreateWall(0, +cam.orthographicSize, 0);

		var saveData = SaveDataManager.GetSaveData();
		if (saveData.isGameCenterLogin) {
			GameCenterUtil.Init(null);
		}

	}

	void CreatePlayer(float x = 0, float y = 0, float rz = 0)
	{
		var player = Util.Instantiate(this.prefPlayer, new Vector3(x, y), Quaternion.Euler(0, 0, rz), transform).GetComponent<PlayerObject>();
		player.SetTitle();
		player.Respawn(0);
	}

	void CreateWall(float x, float y, float rz)
	{
		var wall = Util.Instantiate(this.prefTitleWall, transform);
		wall.transform.position = new Vector3(x, y, 0);
		wall.transform.rotation = Quaternion.Euler(0, 0, rz);
	}

	void Update () {
		if (GameInput.GetKeyDownAndroidBack())
		{
			Application.Quit();
		}

		// StopBGM(0) stops at once, so the title BGM starts right away instead of waiting for a
		// fade.
		if (!this.m_IsJingleEnd && !SoundManager.IsPlayingBGM())
		{
			this.m_IsJingleEnd = true;
			SoundManager.StopBGM(0);
			SoundManager.PlayBGM("BGM_TITLE");
		}

		if (this.m_IsOpenOption)
		{
			if (GameInput.GetTouchDown())
			{
				SoundManager.PlaySE("SE_COMMON_DECIDE");
				this.m_IsOpenOption = false;
				this.uiOption.GetComponentInChildren<Animator>().Play("title_windowstay_out");
				StartCoroutine(Util.DelayMethod(1f, () =>
				{
					// The one-second hide is skipped if the option window was opened again during
					// the delay.
					if (this.uiOption != null && !this.m_IsOpenOption)
					{
						this.uiOption.gameObject.SetActive (false);
					}
				}));
			}
		}

		this.m_PlayerWaveGen.Exec(cam);
		// m_GenCnt starts at 1, so the 20-player burst happens only once per scene.
		if (m_GenCnt > 0)
		{
			if (GameInput.GetTouchHold()) {
				m_GenWaitSec += GameTime.deltaTime;
				if (m_GenWaitSec >= 5.0f) {
					m_GenCnt--;
					m_GenWaitSec = 0;
					for (int i=0; i<20; ++i)
					{
						float x = cam.orthographicSize * cam.aspect;
						x = UnityEngine.Random.Range(-x, x);
						float rz = UnityEngine.Random.Range(-45.0f, 45.0f);
						this.CreatePlayer(x, 0, rz);
					}
					SoundManager.PlaySEOneShot("SE_TITLE_RESPAWN");
				}
			} else {
				// Letting go resets the hold timer, so the five seconds must be held in one go.
				m_GenWaitSec = 0;
			}
		}
	}

	void OnGUI()
	{
	}

	void OnClick(string value)
	{
		if (value == "start")
		{
			SoundManager.PlaySE("SE_TAP001");

			StartCoroutine(Util.DelayMethod(1f, () =>
			{
				GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.StageSelect);
				GameSceneManager.SetLoadSceneAsyncFadeIn(false);
			}));

			// Input is turned off at once, so the scene switch queued one second later can't be
			// triggered twice.
			this.eventSystem.enabled = false;
		}
		else if (value == "option")
		{
			SoundManager.PlaySE("SE_COMMON_DECIDE");
			this.uiOption.SetActive(true);
			this.uiOption.GetComponentInChildren<Animator>().Play("title_window_in");

			this.m_IsOpenOption = true;
		}
		else if (value == "bgm")
		{
			SoundManager.PlaySE("SE_COMMON_DECIDE");
			// Flips the volume: if it is 0 or less, true is passed and the volume becomes 1.
			this.SetVolume(SoundManager.GetVolume() <= 0f);
		}
		if (value == "leaderboard")
		{
			StartCoroutine(this.ShowGameCenterUI(this.ShowLeaderboardUI));
		}
		if (value == "achievement")
		{
			StartCoroutine(this.ShowGameCenterUI(this.ShowAchievement));
		}
	}

	void SetVolume(bool tf)
	{
		float v = tf ? 1f : 0f;
		SoundManager.SetVolume(v);
		this.m_ImageBGMOff.gameObject.SetActive(!tf);
	}

	/// <summary>
	/// Turns input off while logging in. The loop waits for the login callback for up to 10 seconds
	/// of GameTime. Input is always turned back on, but openFunc runs only after a successful
	/// login; a timeout counts as a failure.
	/// </summary>
	IEnumerator ShowGameCenterUI(UnityAction openFunc)
	{
		this.eventSystem.enabled = false;
		SoundManager.PlaySE("SE_COMMON_DECIDE");

		bool isLoginEnd = false;
		bool isLoginSuccess = false;
		GameCenterUtil.Init((bool tf) => {
			isLoginEnd = true;
			isLoginSuccess = tf;
		});

		const float WAIT_SEC = 10f;
		float t = 0;
		while (!isLoginEnd) {
			t += GameTime.deltaTime;
			if (t >= WAIT_SEC) {
				break;
			}
			yield return null;
		}

		this.eventSystem.enabled = true;
		if (isLoginSuccess) {
			openFunc();
		}
	}

	void ShowLeaderboardUI()
	{
		GameCenterUtil.CheckAllLeaderboard();
		GameCenterUtil.ShowLeaderboardUI();
	}
	void ShowAchievement()
	{
		GameCenterUtil.ShowAchievementsUI();
	}
}
