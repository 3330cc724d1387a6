/*
 * Runs one stage scene. Start loads the stage JSON chosen by the static stageID and builds the
 * background, player, camera, HUD, pause and result windows and a live copy of the gimmicks. It
 * then hands control to a mode machine that Update ticks every frame unless paused. The modes run
 * Ready, an optional opening story and tutorial, a three-leg intro camera move, Main play with a
 * score timer, a Goal celebration, and Result, which saves the time and unlocks the next stage,
 * with an optional closing story after it. The modes share m_Timer, so each Init that uses it
 * re-initialises it. Static helpers let other scene objects reach the singleton instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SocialConnector;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using System;
using UnityEngine.Events;


/// <summary>
/// Held as a singleton; every static helper below that reaches instance data first checks that the
/// current scene type is Stage, and otherwise returns a neutral value.
/// </summary>
public class StageMain : Singleton<StageMain>
{	
	/// <summary>
	/// Orthographic size used while looking at the goal and at the spawn point, and the starting
	/// size of the Result zoom.
	/// </summary>
	private const float DEFAULT_CAM_ORTHO_SIZE = 12f;
	/// <summary>
	/// Seconds at the start of each intro camera leg spent interpolating; for the rest of the leg
	/// the camera holds at the leg's target.
	/// </summary>
	private const float START_CAM_MOVE_TIME = 1f;
	/// <summary>
	/// Seconds added to the score timer by AddPenaltySec, fed in gradually by ActExec_MainExec
	/// rather than all at once.
	/// </summary>
	private const float SCORE_TIMER_PENALTY_SEC = 5f;
	/// <summary>
	/// Seconds over which a penalty is fed into the score timer; m_ScoreTimerAddSecT runs from 0 up
	/// to this value.
	/// </summary>
	private const float SCORE_TIMER_PENALTY_SEC_LERP = 1f;
	/// <summary>
	/// Minimum seconds after a story page appears before a tap can advance to the next page.
	/// </summary>
	private const float MOVE_NEXT_STORY_TIME = 1f;

	// stageの番号入れる所
	public static int stageID = 0;
	
// Inspector -------------------------------
	public Canvas canvas;
	/// <summary>
	/// Disabled while a delayed scene load or a share is pending, so no further clicks get through;
	/// Update's back-key handling also requires it enabled.
	/// </summary>
	public EventSystem eventSystem;
	/// <summary>
	/// Must carry a StageCamera component; Start reads it from this object.
	/// </summary>
	public GameObject objStageCam;

	public GameObject prefStageBG;
	public GameObject prefPlayer;
	public GameObject prefPlayerWaveGen;

	public GameObject prefUIGame;
	public GameObject prefUIPause;
	public GameObject prefUIPauseHeader;
	public GameObject prefUIResult;
	public GameObject prefUIResultHeader;
	/// <summary>
	/// Swapped into the result window's "clear" image when the system language is not Japanese.
	/// </summary>
	public Sprite spriteUIResultClearEN;
	public GameObject prefUIGameStart;
	public GameObject prefConfirmAds;
	public GameObject prefChangeGravity;
	public GameObject prefGimmickEffMgr;
	public GameObject prefStoryManager;
	public GameObject prefTutorial;

	/// <summary>
	/// Assigned to the result window's "twitter" button image in Start.
	/// </summary>
	public Sprite spriteAndriodShareBtn;
	
	// private -------------------------------
	StageCamera m_StageCamera;
	StageBG m_StageBG;
	PlayerObject m_Player;
	PlayerWaveGenerator m_PlayerWaveGen;
	/// <summary>
	/// Found among this object's children after the stage JSON has been loaded; spawn and goal also
	/// serve as the intro camera's end points.
	/// </summary>
	PlayerSpawnPoint m_PlayerSpawn;
	PlayerGoalPoint m_PlayerGoal;
	/// <summary>
	/// Wraps every Rigidbody2D under this object, player included; rebuilt by SetupGimmick and
	/// paused or resumed together with the gimmicks.
	/// </summary>
	Rigidbody2DPause m_BodyPause;
	
	/// <summary>
	/// Drives the Mode flow; ActExec receives each mode's Init, Check, Exec and Exit calls.
	/// </summary>
	ActMode<Mode> m_ActMode;
	/// <summary>
	/// Shared by all modes for their own waits and animations, so a mode must not rely on a value
	/// left by the previous one.
	/// </summary>
	CommonTimer m_Timer;
	/// <summary>
	/// The play time shown on the HUD and saved as the clear time; initialised with
	/// SaveData.SEC_MAX in ActExec_MainInit.
	/// </summary>
	CommonTimer m_ScoreTimer;

	/// <summary>
	/// Penalty seconds still waiting to be added to the score timer.
	/// </summary>
	float m_ScoreTimerAddSec = default(float);
	/// <summary>
	/// Feeding progress for the pending penalty; once it reaches SCORE_TIMER_PENALTY_SEC_LERP,
	/// feeding stops until AddPenaltySec resets it to 0.
	/// </summary>
	float m_ScoreTimerAddSecT = default(float);

	UISetupObject m_UIGame;
	UISetupObject m_UIPause;
	StageSelectMainHeader m_UIPauseHeader;
	StageSelectMainHeader m_UIResultHeader;
	UISetupObject m_UIResult;
	UISetupObject m_UIGameStart;

	Button m_UIGameButton;
	Text m_ScoreTimerText;
	Text m_CoinText;
	Animator m_CoinStaminaRecoverAnim;
	
	/// <summary>
	/// Template gimmick tree loaded from the JSON and kept inactive; SetupGimmick clones it into
	/// m_GimmickRootInst, which holds the gimmicks actually played.
	/// </summary>
	Transform m_GimmickRoot;
	GameObject m_GimmickRootInst;
	/// <summary>
	/// Every GimmickBase found in the live copy, including inactive ones; the targets of
	/// SleepAllGimmick and AwakeAllGimmick.
	/// </summary>
	List<GimmickBase> m_GimmickList;
	/// <summary>
	/// The last midpoint reported through SetCurrentMidPoint; a different midpoint replacing it
	/// first gets RevertTex.
	/// </summary>
	GimmickMidPoint m_MidPointCurr;
	
	/// <summary>
	/// m_StageCenterPos and m_CameraMaxSize hold the whole-stage view used by the middle intro leg.
	/// </summary>
	Vector3 m_CameraStartPos;
	Vector3 m_StageCenterPos;
	/// <summary>
	/// Set to the default size in Start and to 9.6 in ActExec_ResultInit, where it becomes the
	/// Result zoom target.
	/// </summary>
	float m_CameraStartSize;
	float m_CameraMaxSize;
	
	/// <summary>
	/// Set once by SetGoal and never cleared here; it makes SetGoal a one-time action and blocks
	/// pausing after the goal.
	/// </summary>
	bool m_IsGoal = default(bool);
	bool m_IsPause = default(bool);
	/// <summary>
	/// Set and cleared by StopScoreTimer and StartScoreTimer; while set, the score timer does not
	/// advance but penalties are still fed in.
	/// </summary>
	bool m_IsScoreTimerStop = default(bool);

	//スタート時のカメラ移動速度変更用?
	readonly float[]		m_StartCameraTimeTable = new float[]
	{
		1.0f, 1.6f, 1.0f
	};

	/// <summary>
	/// Goal mode sub-step: 0 until the one-second mark has been handled, 1 afterwards.
	/// </summary>
	int						m_SubState = default(int);

	public bool isPause
	{
		get{ return m_IsPause; }
	}

	/// <summary>
	/// Gravity switch gimmick owned by this scene; reset to Down when Main starts and when it ends.
	/// </summary>
	GimmickChangeGravity	m_Gravity;
	Rigidbody2D				m_PlayerBody;

	GameTutorialManager		m_Tutorial;

	/// <summary>
	/// Which intro camera leg is running; advances Goal, Stage, Player each time StartCamera is
	/// re-entered.
	/// </summary>
	CameraTarget			m_StartCameraTarget = CameraTarget.Goal;

	/// <summary>
	/// Full path of image.png under the persistent data folder, handed to the share call one second
	/// after the screenshot request.
	/// </summary>
	string imagePath {
		get { return Application.persistentDataPath + "/image.png"; }
	}

	/// <summary>
	/// Area of the current stage from StageMast; stays 0 when no master row exists. It selects the
	/// story entries for the area.
	/// </summary>
	int m_AreaID = 0;

	/// <summary>
	/// Set when the result "return" button finds a closing story; ActExec_ResultCheck then switches
	/// to StoryAreaLast.
	/// </summary>
	bool m_StoryReqFlag = false;

	/// <summary>
	/// One controller per story mode; created in that mode's Init.
	/// </summary>
	StoryController m_StoryController;

	/// <summary>
	/// Slow-start curve: squares t, then applies smoothstep 3t²−2t³. For t=0.5: 0.25, then
	/// 0.1875−0.03125 = 0.15625.
	/// </summary>
	float ConvT(float t)
	{
		t *= t;
		t = 3 * t * t - 2 * t * t * t;
		return t;
	}
	
	/// <summary>
	/// Fast-start curve: eases out with 1−(1−t)², then applies smoothstep. For t=0.5: 0.75, then
	/// 1.6875−0.84375 = 0.84375.
	/// </summary>
	float ConvT2(float t)
	{
		t = 1.0f - Mathf.Pow(1.0f - t, 2);
		t = 3 * t * t - 2 * t * t * t;
		return t;
	}
	
	/// <summary>
	/// Order matters: the stage must be loaded before the Gimmick, spawn and goal children are
	/// looked up, the HUD must exist before UpdateCoinText can find m_CoinText, and the mode
	/// machine is created last so its first callbacks find everything built.
	/// </summary>
	void Start()
	{
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		SoundManager.StopSE();
		SoundManager.StopBGM(0.0f);

		Util.Instantiate(prefGimmickEffMgr);
		
		string path = string.Format("Stage/stage_{0:0000}", stageID);
		Debug.Log("Load: " + path);
		TextAsset textJson = Resources.Load<TextAsset>(path);
		Rect rect;
		// rect receives the stage bounds from the loader and is passed on to CalcCameraOrthoSize.
		StageSetGenerator.Load(JsonUtility.FromJson<StageSetData>(textJson.text), this.transform, out rect);
		
		m_GimmickRoot = this.transform.Find("Gimmick");
		if (m_GimmickRoot != null)
		{
			// The template stays inactive so only the clone made by SetupGimmick takes part in
			// play.
			m_GimmickRoot.gameObject.SetActive(false);
		}
		
		m_StageBG = Util.Instantiate(prefStageBG, this.transform).GetComponent<StageBG>();
		m_StageBG.Create(stageID);

		m_PlayerSpawn = this.gameObject.GetComponentInChildren<PlayerSpawnPoint>();
		
		m_Player = Util.Instantiate(
			prefPlayer, m_PlayerSpawn.transform.position, Quaternion.identity, this.transform
		).GetComponent<PlayerObject>();
		m_PlayerBody = m_Player.GetComponent<Rigidbody2D>();
		
		m_PlayerWaveGen = Util.Instantiate(prefPlayerWaveGen, this.transform).
			GetComponent<PlayerWaveGenerator>();
		
		m_UIGame = Util.Instantiate(prefUIGame, canvas.transform).GetComponent<UISetupObject>();
		m_UIGame.SetOnClickButton(OnClickGame);
		m_UIGameButton = m_UIGame.GetUIObject().GetComponentInChildren<Button>();
		// Stays disabled through the intro; ActExec_MainInit enables it and ActExec_MainExit
		// disables it again.
		m_UIGameButton.interactable = false;
		m_ScoreTimerText = m_UIGame.GetUIObject().GetComponentInChildren<Text>();
		m_ScoreTimerText.text = GetTimerText(0.0f);
		m_CoinText = m_UIGame.Find("coin/text001").GetComponent<Text>();
		UpdateCoinText();
		m_CoinStaminaRecoverAnim = m_UIGame.Find("coin/stamina").GetComponent<Animator>();
		// Hidden until UpdateCoinRecoverAnim toggles it.
		m_CoinStaminaRecoverAnim.gameObject.SetActive(false);
		m_UIGame.gameObject.SetActive(false);
		
		m_UIPause = Util.Instantiate(prefUIPause, canvas.transform).GetComponent<UISetupObject>();
		m_UIPause.SetOnClickButton(OnClickPause);
		m_UIPause.gameObject.SetActive(false);
		
		m_UIPauseHeader =
			Util.Instantiate(prefUIPauseHeader, canvas.transform).GetComponent<StageSelectMainHeader>();
		// Created with no callback, opened and then hidden; OnClickGame shows it with the pause
		// window.
		m_UIPauseHeader.Create(null);
		m_UIPauseHeader.Open();
		m_UIPauseHeader.gameObject.SetActive(false);
		
		m_UIResult = Util.Instantiate(prefUIResult, canvas.transform).GetComponent<UISetupObject>();
		m_UIResult.gameObject.SetActive(false);
		
		Image twitter = Util.Find(m_UIResult.transform, "twitter").GetComponent<Image>();
		twitter.sprite = spriteAndriodShareBtn;
		
		m_PlayerGoal = this.gameObject.GetComponentInChildren<PlayerGoalPoint>();
		// The goal reports contact through SetGoal, which in turn lets ActExec_MainCheck switch to
		// Goal.
		m_PlayerGoal.SetGoalFunc(SetGoal);
		
		m_StageCamera = objStageCam.GetComponent<StageCamera>();
		m_StageCamera.SetTarget(m_Player.transform);
		
		// Both reads below come right after this call: m_StageCenterPos takes the camera position
		// and m_CameraMaxSize its size before SetOrthoSize overwrites it, so together they store
		// the whole-stage view.
		StageSetGenerator.CalcCameraOrthoSize(m_StageCamera.GetCamera(), ref rect);
		m_CameraStartPos = m_PlayerGoal.transform.position;
		m_StageCenterPos = m_StageCamera.transform.position;
		// The intro starts framed on the goal, matching the first camera leg.
		m_StageCamera.MovePosition(m_CameraStartPos);
		//ゲーム最大スケール		
		m_CameraStartSize = DEFAULT_CAM_ORTHO_SIZE;
		m_CameraMaxSize = m_StageCamera.GetCamera().orthographicSize;
		m_StageCamera.SetOrthoSize(DEFAULT_CAM_ORTHO_SIZE);

		m_Tutorial = Util.Instantiate(prefTutorial).GetComponent<GameTutorialManager>();
		m_Tutorial.SetTargetCanvas(canvas);

		m_Timer = new CommonTimer();
		m_ScoreTimer = new CommonTimer();
		
		m_Gravity = Util.Instantiate(prefChangeGravity).GetComponent<GimmickChangeGravity>();
		// Only stage 1 hides the gravity indicator.
		m_Gravity.SetUIGravity(Util.Find(m_UIGame.transform, "gravity").gameObject);
		//StageID.1のみ非表示
		if (stageID == 1)
		{
			var deleteOBJ = Util.Find(m_UIGame.transform, "gravity");
			if (deleteOBJ != null)
			{
				deleteOBJ.gameObject.SetActive(false);
			}
		}
		
		// Without a story manager, HasStory returns false and both story modes are skipped.
		if (prefStoryManager != null)
		{
			Instantiate(prefStoryManager);
		}
		
		// SetupGimmick ends by waking everything, so the sleep call right after freezes the
		// gimmicks until ActExec_MainInit wakes them.
		SetupGimmick();
		SleepAllGimmick();
		
		// The player appears only when Main starts.
		m_Player.gameObject.SetActive(false);
		
		m_ActMode = new ActMode<Mode>(ActExec);
		m_ActMode.Init(Mode.Ready);

		GameSceneManager.SetLoadSceneAsyncFadeIn(true);

		m_StartCameraTarget = CameraTarget.Goal;

		StageMast _stageMast = MasterDBManager.GetStageMast( stageID );
		if(_stageMast != null){
			m_AreaID = _stageMast.stageAreaID;
		}

		m_StoryReqFlag = false;
	}
	
	/// <summary>
	/// While paused, the mode machine, wave generator and background all stop. The Android back key
	/// toggles pause in Main through the same handlers as the buttons, but only while eventSystem
	/// is enabled, so it is ignored once a scene change is pending.
	/// </summary>
	void Update()
	{
		if (!m_IsPause)
		{
			m_ActMode.Exec();
			// Relies on the Mode order: Main, Goal and Result all compare at least Main, so waves
			// keep being generated after the goal.
			if (m_ActMode.GetMode() >= Mode.Main)
			{
				m_PlayerWaveGen.Exec(m_StageCamera.GetCamera());
			}
			
			m_StageBG.UpdatePosition(m_StageCamera.transform.position, m_StageCamera.GetCamera().orthographicSize);
		}
		
		if (m_ActMode.GetMode() == Mode.Main)
		{
			if (GameInput.GetKeyDownAndroidBack() == true && eventSystem.enabled == true)
			{
				if (m_IsPause == false)
				{
					OnClickGame(string.Empty);
				}
				else
				{
					OnClickPause("resume");
				}
			}
		}
	}

	/// <summary>
	/// Order must match m_StartCameraTimeTable, which is indexed by the enum value.
	/// </summary>
	enum CameraTarget
	{
		Goal,
		Stage,
		Player
	}

	/// <summary>
	/// Declaration order is significant because Update compares modes with &gt;=.
	/// </summary>
	enum Mode
	{
		Ready,
		StoryAreaStart,
		StoryAreaLast,
		Tutorial,
		StartCamera,
		Main,
		Goal,
		Result
	}
	
	void ActExec(Mode mode, ActMode.eActID act)
	{
		switch (mode)
		{
		case Mode.Ready:
			ActExec_Ready(act);
			break;
		case Mode.StoryAreaStart:
			ActExec_StoryAreaStart(act);
			break;
		case Mode.StoryAreaLast:
			ActExec_StoryAreaLast(act);
			break;
		case Mode.Tutorial:
			ActExec_Tutorial(act);
			break;
		case Mode.StartCamera:
			ActExec_StartCamera(act);
			break;
		case Mode.Main:
			ActExec_Main(act);
			break;
		case Mode.Goal:
			ActExec_Goal(act);
			break;
		case Mode.Result:
			ActExec_Result(act);
			break;
		}
	}

	void ActExec_ReadyInit()
	{
		m_Timer.Init(0.25f);
	}

	/// <summary>
	/// Precedence: the opening story (timing 0) first, then the tutorial, then the intro camera.
	/// </summary>
	void ActExec_ReadyCheck(){
		if(HasStory(0)){
			m_ActMode.ChangeReq(Mode.StoryAreaStart);
		} else if(HasTutorial()) {
			m_ActMode.ChangeReq(Mode.Tutorial);
		} else {
			m_ActMode.ChangeReq(Mode.StartCamera);
		}
	}
	
	void ActExec_Ready(ActMode.eActID act)
	{
		switch (act)
		{
		case ActMode.eActID.Init:
			ActExec_ReadyInit();
			break;
		case ActMode.eActID.Check:
			ActExec_ReadyCheck();
			break;
		}
	}

	/// <summary>
	/// Loads the opening story (timing 0) for this area, starts the story BGM and blocks taps for
	/// MOVE_NEXT_STORY_TIME. The tap sound is delayed half a second.
	/// </summary>
	void ActExec_StoryAreaStartInit()
	{
		m_Timer.Init(MOVE_NEXT_STORY_TIME);
		
		m_StoryReqFlag = false;
		
		// 音楽開始
		SoundManager.PlayBGM("BGM_GAME_STORY",true);
		
		// ストーリー取得
		StoryMast _storyMast = StoryManager.GetStoryMast(m_AreaID, 0);
		
		m_StoryController = new StoryController((StoryID)_storyMast.storyID, canvas.transform);
		
		// 遅延させて音を流す
		StartCoroutine( Util.DelayMethod( 0.5f, delegate {
			SoundManager.PlaySE("SE_STORY_TAP");
		} ) );
	}
	
	/// <summary>
	/// Leaves only when both the text and its animation have finished, then follows the same
	/// tutorial-or-camera precedence as Ready.
	/// </summary>
	void ActExec_StoryAreaStartCheck(){

		if(m_StoryController.IsStoryEnd() &&
		   m_StoryController.IsAnimaEnd()){
			if(HasTutorial()) {
				m_ActMode.ChangeReq(Mode.Tutorial);
			} else {
				m_ActMode.ChangeReq(Mode.StartCamera);
			}
		}
		
	}
	
	/// <summary>
	/// Taps are ignored until m_Timer elapses, and each accepted tap restarts it, so pages cannot
	/// be skipped faster than one per MOVE_NEXT_STORY_TIME.
	/// </summary>
	void ActExec_StoryAreaStartExec(){

		if(m_Timer.Update() == false){
			return;
		}

		if(m_StoryController.IsStoryEnd()){
			return;
		}

		if(GameInput.GetTouchDown()){
			m_StoryController.MoveNext();
			SoundManager.PlaySE("SE_STORY_TAP");
			
			m_Timer.Init(MOVE_NEXT_STORY_TIME);
		}
	}

	/// <summary>
	/// Sets the fade colour to black, fades the story BGM out and releases the story controller.
	/// </summary>
	void ActExec_StoryAreaStartExit(){
		// Fade黒色
		GameFade.SetFadeColor(Color.black);

		// 音楽止める
		SoundManager.StopBGM(SoundBGMPlayer.FADE_SEC);
		
		m_StoryController.Dispose();
	}
	
	void ActExec_StoryAreaStart(ActMode.eActID act){
		switch(act){
		case ActMode.eActID.Init:
			ActExec_StoryAreaStartInit();
			break;
		case ActMode.eActID.Check:
			ActExec_StoryAreaStartCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_StoryAreaStartExec();
			break;
		case ActMode.eActID.Exit:
			ActExec_StoryAreaStartExit();
			break;
		}
	}

	/// <summary>
	/// Same as the opening story but loads the closing story (timing 1) and hides the result window
	/// while it plays.
	/// </summary>
	void ActExec_StoryAreaLastInit()
	{
		m_Timer.Init(MOVE_NEXT_STORY_TIME);

		m_StoryReqFlag = false;

		// 音楽開始
		SoundManager.PlayBGM("BGM_GAME_STORY",true);

		// ストーリー取得
		StoryMast _storyMast = StoryManager.GetStoryMast(m_AreaID, 1);

		m_StoryController = new StoryController((StoryID)_storyMast.storyID, canvas.transform);

		// 遅延させて音を流す
		StartCoroutine( Util.DelayMethod( 0.5f, delegate {
			SoundManager.PlaySE("SE_STORY_TAP");
		} ) );

		// UI非表示
		m_UIResult.gameObject.SetActive(false);
	}

	/// <summary>
	/// After the closing story the scene goes to stage select.
	/// </summary>
	void ActExec_StoryAreaLastCheck()
	{
		if(m_StoryController.IsStoryEnd() &&
		   m_StoryController.IsAnimaEnd()){
			GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.StageSelect);
			GameSceneManager.SetLoadSceneAsyncFadeIn(false);
		}
	}

	/// <summary>
	/// Same tap gating as the opening story, with the end-of-story test placed inside the tap
	/// check.
	/// </summary>
	void ActExec_StoryAreaLastExec()
	{
		if(m_Timer.Update() == false){
			return;
		}

		if(GameInput.GetTouchDown()){

			if(m_StoryController.IsStoryEnd()){
				return;
			}

			m_StoryController.MoveNext();
			SoundManager.PlaySE("SE_STORY_TAP");
			
			m_Timer.Init(MOVE_NEXT_STORY_TIME);
		}
	}

	void ActExec_StoryAreaLastExit()
	{
		m_StoryController.Dispose();
	}

	void ActExec_StoryAreaLast(ActMode.eActID act)
	{
		switch(act){
		case ActMode.eActID.Init:
			ActExec_StoryAreaLastInit();
			break;
		case ActMode.eActID.Check:
			ActExec_StoryAreaLastCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_StoryAreaLastExec();
			break;
		case ActMode.eActID.Exit:
			break;
		}
	}

	/// <summary>
	/// A two-second wait before a tap can dismiss the tutorial for this stage.
	/// </summary>
	void ActExec_TutorialInit()
	{
		m_Timer.Init( 2.0f );
		m_Tutorial.CreateTutorial( m_Tutorial.GetCurrentStageTutorialID() );
	}

	void ActExec_TutorialCheck()
	{
		// m_Timer.Update returns true once the timer has run out; because of &&, touches are only
		// looked at after that.
		if(m_Timer.Update() == true && GameInput.GetTouchDown() == true)
		{
			m_ActMode.ChangeReq( Mode.StartCamera );
		}
	}

	void ActExec_TutorialExit()
	{
		m_Tutorial.DestroyTutorial();
	}

	void ActExec_Tutorial( ActMode.eActID act )
	{
		switch( act )
		{
		case ActMode.eActID.Init:
			ActExec_TutorialInit();
			break;
		case ActMode.eActID.Check:
			ActExec_TutorialCheck();
			break;
		case ActMode.eActID.Exec:
			break;
		case ActMode.eActID.Exit:
			ActExec_TutorialExit();
			break;
		}
	}

	/// <summary>
	/// Leg duration comes from the table; the Stage and Player legs add one second, e.g. Stage
	/// 1.6+1 = 2.6 seconds, of which START_CAM_MOVE_TIME moves and the rest holds. The Goal leg
	/// also shows the HUD, enables gravity switching from the master (nonzero useChangeGravity, or
	/// always when no master row exists) and opens the start window with the target time and stage
	/// name.
	/// </summary>
	void ActExec_StartCameraInit()
	{
		float sec = m_StartCameraTimeTable[(int)m_StartCameraTarget];
		
		// Following is stopped so Exec can place the camera directly; the Player leg's Exit turns
		// it back on.
		m_StageCamera.StopFollowTarget();
		
		switch (m_StartCameraTarget)
		{
		case CameraTarget.Goal:
			SoundManager.PlaySE("SE_STAGE_INTRO");
			m_UIGame.gameObject.SetActive(true);
			m_UIGame.GetUIObject().GetComponent<Animator>().enabled = true;
			
			StageMast _mast = MasterDBManager.GetStageMast(stageID);
			if (_mast != null)
			{
				bool bGrav = !(_mast.useChangeGravity == 0);
				m_Gravity.SetEnableChangeGravity(bGrav);
			}
			else
			{
				m_Gravity.SetEnableChangeGravity(true);
			}

			m_UIGameStart = Util.Instantiate(prefUIGameStart, canvas.transform).GetComponent<UISetupObject>();
			if (_mast != null)
			{
				m_UIGameStart.Find("window/cleartime/text").GetComponent<Text>().
					text = GetTimerText(_mast.targetSec);
			}
			m_UIGameStart.Find("window/stagename/number").GetComponent<Text>().
				text = string.Format(TextManager.GetText(TextTag.COMMON_STAGE_NAME), stageID);

			break;
		case CameraTarget.Stage:
			sec++;
			break;
		case CameraTarget.Player:
			sec++;
			break;
		}
		
		m_Timer.Init(sec);
	}
	
	/// <summary>
	/// When a leg's timer ends, the next target is chosen and StartCamera is requested again so
	/// that leg starts with its own Init; after the Player leg play begins.
	/// </summary>
	void ActExec_StartCameraCheck()
	{
		if (m_Timer.IsEnd() == true)
		{
			switch (m_StartCameraTarget)
			{
			case CameraTarget.Goal:
				m_StartCameraTarget = CameraTarget.Stage;
				m_ActMode.ChangeReq(Mode.StartCamera);
				break;
			case CameraTarget.Stage:
				m_StartCameraTarget = CameraTarget.Player;
				m_ActMode.ChangeReq(Mode.StartCamera);
				break;
			case CameraTarget.Player:
				m_ActMode.ChangeReq(Mode.Main);
				break;
			}
		}
	}
	
	/// <summary>
	/// Each leg lerps position and size from its From values to its To values: Goal stays at the
	/// goal, Stage pulls out to the whole-stage view, Player zooms in on the spawn point.
	/// </summary>
	void ActExec_StartCameraExec()
	{
		Vector3 posFrom = new Vector3();
		Vector3 posTo = new Vector3();
		float sizeFrom = 0.0f;
		float sizeTo = 0.0f;
		
		switch (m_StartCameraTarget)
		{
		case CameraTarget.Goal:
			posFrom = m_PlayerGoal.transform.position;
			posTo = posFrom;
			sizeFrom = DEFAULT_CAM_ORTHO_SIZE;
			sizeTo = DEFAULT_CAM_ORTHO_SIZE;
			break;
		case CameraTarget.Stage:
			posFrom = m_PlayerGoal.transform.position;
			posTo = m_StageCenterPos;
			sizeFrom = DEFAULT_CAM_ORTHO_SIZE;
			sizeTo = m_CameraMaxSize;
			break;
		case CameraTarget.Player:
			posFrom = m_StageCenterPos;
			posTo = m_PlayerSpawn.transform.position;
			sizeFrom = m_CameraMaxSize;
			sizeTo = DEFAULT_CAM_ORTHO_SIZE;
			break;
		}
		
		m_Timer.Update();

		if (m_Timer.GetSec() <= START_CAM_MOVE_TIME)
		{
			// 必ず0除算を行ってはいけない
			if (m_Timer.GetMax() - START_CAM_MOVE_TIME <= 0.0f)
			{
				return;
			}
			
			// Example: 0.5 seconds into the Stage leg, t = ConvT(0.5) = 0.15625, so the camera is
			// about 16% of the way from the goal to the stage centre.
			float t = ConvT(m_Timer.GetSec() / START_CAM_MOVE_TIME);
			t = Mathf.Clamp01(t);
			
			Vector3 pos = Vector3.Lerp(posFrom, posTo, t);
			m_StageCamera.MovePosition(pos);
			
			float size = Mathf.Lerp(sizeFrom, sizeTo, t);
			m_StageCamera.SetOrthoSize(size);
		}
		else
		{
			m_StageCamera.MovePosition(posTo);
			m_StageCamera.SetOrthoSize(sizeTo);
		}
	}
	
	void ActExec_StartCameraExit()
	{
		if (m_StartCameraTarget == CameraTarget.Player)
		{
			m_StageCamera.StartFollowTarget();
		}
		
		// Unity's null check treats a destroyed object as null, so only the first leg's Exit
		// destroys the start window.
		if (m_UIGameStart != null)
		{
			Destroy(m_UIGameStart.gameObject);
		}
	}
	
	void ActExec_StartCamera(ActMode.eActID act)
	{
		switch (act)
		{
		case ActMode.eActID.Init:
			ActExec_StartCameraInit();
			break;
		case ActMode.eActID.Check:
			ActExec_StartCameraCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_StartCameraExec();
			break;
		case ActMode.eActID.Exit:
			ActExec_StartCameraExit();
			break;
		}
	}
	
	/// <summary>
	/// Chooses the BGM by area with (areaID−1)%5, e.g. area 7 gives index 1, "BGM_GAME002", and
	/// index 0 when no master row exists. It then wakes the gimmicks, shows the player growing from
	/// a tiny scale with an upward impulse of 5, enables pausing and starts the score timer.
	/// </summary>
	void ActExec_MainInit()
	{
		int _bgmType = 0;
		
		StageMast _mast = MasterDBManager.GetStageMast(stageID);
		if (_mast != null)
		{
			// 5種類だけ再生する
			_bgmType = (_mast.stageAreaID - 1) % 5;
		}
		
		string[] _bgmNameList = new string[]
		{
			"BGM_GAME001", "BGM_GAME002", "BGM_GAME003", "BGM_GAME004", "BGM_GAME005"
		};
		
		SoundManager.PlayBGM(_bgmNameList[_bgmType], true);
		
		AwakeAllGimmick();
		m_Player.gameObject.SetActive(true);

		SoundManager.PlaySE("SE_PLAYER_RESPAWN");
		m_Player.ChangeViewScaleFromSize(0.01f, true);
		m_PlayerBody.AddForce(new Vector2(0, 5), ForceMode2D.Impulse);
		
		m_UIGameButton.interactable = true;
		
		m_ScoreTimer.Init(SaveData.SEC_MAX);

		//重力を戻す
		m_Gravity.ChangeGravity(GimmickChangeGravity.eGravityDirection.Down);
	}
	
	void ActExec_MainCheck()
	{
		// m_IsGoal is set by SetGoal through the goal point's callback.
		if (m_IsGoal == true)
		{
			m_ActMode.ChangeReq(Mode.Goal);
		}
	}
	
	/// <summary>
	/// Feeds a pending penalty in over about one second. With 5 pending and 0.1 s frames: T=0.1
	/// adds 0.5 (4.5 left), T=0.2 adds 0.9 (3.6 left), and so on; at T=1 the lerp returns the whole
	/// remainder, so exactly 5 seconds arrive.
	/// </summary>
	void ActExec_MainExec()
	{
		if (m_ScoreTimerAddSecT < SCORE_TIMER_PENALTY_SEC_LERP)
		{
			m_ScoreTimerAddSecT += GameTime.deltaTime;
			
			if (m_ScoreTimerAddSecT > SCORE_TIMER_PENALTY_SEC_LERP)
			{
				m_ScoreTimerAddSecT = SCORE_TIMER_PENALTY_SEC_LERP;
			}
			
			float add = Mathf.Lerp(0, m_ScoreTimerAddSec, m_ScoreTimerAddSecT);
			m_ScoreTimer.AddSec(add);
			m_ScoreTimerAddSec -= add;
		}
		
		if (!m_IsScoreTimerStop)
		{
			m_ScoreTimer.Update();
		}
		
		// false keeps the HUD showing digits even at or above SEC_MAX.
		m_ScoreTimerText.text = GetTimerText(m_ScoreTimer.GetSec(), false);
	}

	//Main終了時処理
	void ActExec_MainExit()
	{
		//重力を戻す
		m_Gravity.ChangeGravity(GimmickChangeGravity.eGravityDirection.Down);
		m_UIGameButton.interactable = false;
	}
	
	void ActExec_Main(ActMode.eActID act)
	{
		switch (act)
		{
		case ActMode.eActID.Init:
			ActExec_MainInit();
			break;
		case ActMode.eActID.Check:
			ActExec_MainCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_MainExec();
			break;
		case ActMode.eActID.Exit:
			ActExec_MainExit();
			break;
		}
	}
	
	/// <summary>
	/// Values are chosen by Save and decide the best-time mark and animation in ActExec_ResultInit.
	/// </summary>
	enum ClearState
	{
		AlreadyAchievedTargetTime = 0		,		// 目標時間達成済み
		AchieveTargetTimeFirstTime = 1		,		// 目標タイム達成(初回)
		NotAchieveTargetTime = 2				,		// 目標未達成
		NotAchieveTargetTimeAndFirstPlay = 3		// 目標未達成(初回)
	}
	
	/// <summary>
	/// Save runs first, so the best time shown already includes this run, and its isNextOK decides
	/// whether "next" is usable. The stage-select button takes the next button's animator when
	/// there is no next stage.
	/// </summary>
	void ActExec_ResultInit()
	{
		bool isNextOK;
		ClearState _state = Save(out isNextOK);

		GameCenterUtil.CheckAllAchievement();

		SoundManager.PlayBGM("BGM_RESULT", true);
		
		m_Timer.Init(1.0f);
		
		m_UIResult.gameObject.SetActive(true);
		m_UIResult.SetOnClickButton(OnClickResult);
		
		StageMast _mast = MasterDBManager.GetStageMast(stageID);
		SaveData _saveData = SaveDataManager.GetSaveData();
		
		if(Application.systemLanguage != SystemLanguage.Japanese){			
			m_UIResult.Find("clear").GetComponent<Image>().sprite = spriteUIResultClearEN;
		}
		
		if (_mast != null)
		{
			Animator _timeAnim = m_UIResult.Find("besttime").GetComponent<Animator>();
			
			m_UIResult.Find("cleartime/text").GetComponent<Text>().text = GetTimerText(_mast.targetSec, true);
			m_UIResult.Find("besttime/time").GetComponent<Text>().text = GetTimerText(_saveData.GetStageClearSec(stageID), true);
			// This run's time is copied from the HUD text rather than formatted again.
			m_UIResult.Find("time/time").GetComponent<Text>().text = m_ScoreTimerText.text;

			// 目標タイムを達成したか
			switch (_state)
			{
				// 初めから目標を達成していた
			case ClearState.AlreadyAchievedTargetTime:
				m_UIResult.Find("besttime/mark/002").SetActive(true);
				_timeAnim.Play("result_mark_clear");
				break;
				// 初回クリア
			case ClearState.NotAchieveTargetTimeAndFirstPlay:
				m_UIResult.Find("besttime/mark/002").SetActive(false);
				_timeAnim.Play("result_mark_in");
				break;
				// 今回のタイムが目標タイムよりも遅かった
			case ClearState.NotAchieveTargetTime:
				m_UIResult.Find("besttime/mark/002").SetActive(false);
				_timeAnim.Play("result_mark_clear");
				break;
				// 今回目標タイムを達成した
			case ClearState.AchieveTargetTimeFirstTime:
				m_UIResult.Find("besttime/mark/002").SetActive(true);
				_timeAnim.Play("result_mark_in");
				break;
			}
			
			m_UIResult.Find("stagename/number").GetComponent<Text>().
				text = string.Format(TextManager.GetText(TextTag.COMMON_STAGE_NAME), stageID);
		}
		
		m_UIResult.Find("next").GetComponent<Button>().interactable = isNextOK;
		if (isNextOK == false)
		{
			//次のステージがない場合戻るのアニメーションを入れ替え
			m_UIResult.Find("stageselect").GetComponent<Animator>().runtimeAnimatorController =
				m_UIResult.Find("next").GetComponent<Animator>().runtimeAnimatorController;
		}
		
		m_UIResultHeader =
			Util.Instantiate(prefUIResultHeader, canvas.transform).GetComponent<StageSelectMainHeader>();
		// The header gets the ads callback, and UpdateCoinText refreshes it while the result is
		// shown.
		m_UIResultHeader.Create(OnClickHeaderAds);
		m_UIResultHeader.Open();
		
		m_CameraStartSize = 9.6f;
	}

	void ActExec_ResultCheck()
	{
		// Set by the result "return" button when a closing story exists for this stage.
		if(m_StoryReqFlag){
			m_ActMode.ChangeReq(Mode.StoryAreaLast);
		}
	}
	
	/// <summary>
	/// Over the one-second timer, moves the camera target offset to y −2.5 and zooms from 12 to
	/// 9.6. At half time the rate is ConvT2(0.5) = 0.84375: offset −2.109, size 12−0.84375×2.4 =
	/// 9.975.
	/// </summary>
	void ActExec_ResultExec()
	{
		m_Timer.Update();

		float size;
		float rate = ConvT2(m_Timer.GetNrmSec());
		
		float offy = Mathf.Lerp(0, -2.5f, rate);
		m_StageCamera.SetTargetOffset(new Vector3(0.0f, offy, 0.0f));
		
		size = Mathf.Lerp( DEFAULT_CAM_ORTHO_SIZE, m_CameraStartSize, rate );
		m_StageCamera.SetOrthoSize(size);
	}

	void ActExec_Result(ActMode.eActID act)
	{
		switch (act)
		{
		case ActMode.eActID.Init:
			ActExec_ResultInit();
			break;
		case ActMode.eActID.Check:
			ActExec_ResultCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_ResultExec();
			break;
		}
	}

	/// <summary>
	/// Three seconds of celebration: a white fade, the BGM stopped, the goal sound, and the
	/// gimmicks frozen.
	/// </summary>
	void ActExec_GoalInit()
	{
		m_Timer.Init(3.0f);

		GameFade.SetFadeColor(Color.white);
		GameFade.In(0.5f);

		SoundManager.StopBGM(0.1f);
		SoundManager.PlaySE("SE_STAGE_GOAL");

		m_SubState = 0;
		SleepAllGimmick();
	}

	void ActExec_GoalCheck()
	{
		// The timer is advanced here; GoalExec only reads it.
		if (m_Timer.Update()) {
			m_ActMode.ChangeReq( Mode.Result );
		}
	}

	/// <summary>
	/// Runs once, at the one-second mark: wakes the gimmicks again and plays the HUD time-out
	/// animation.
	/// </summary>
	void ActExec_GoalExec()
	{
		if (m_SubState > 0) {
			return;
		}

		if (m_Timer.GetSec() >= 1.0f) {
			m_SubState = 1;
			AwakeAllGimmick();
			m_UIGame.GetUIObject().GetComponent<Animator>().Play("game_time_out");
		}
	}

	void ActExec_GoalExit()
	{
		// Restores black as the fade colour for later scene changes.
		GameFade.SetFadeColor(Color.black);
	}
	
	void ActExec_Goal(ActMode.eActID act)
	{
		switch (act)
		{
		case ActMode.eActID.Init:
			ActExec_GoalInit();
			break;
		case ActMode.eActID.Check:
			ActExec_GoalCheck();
			break;
		case ActMode.eActID.Exec:
			ActExec_GoalExec();
			break;
		case ActMode.eActID.Exit:
			ActExec_GoalExit();
			break;
		}
	}
	
	/// <summary>
	/// Goal callback. After the first call it does nothing. It brakes the player with drag, shows
	/// the egg and pushes each egg body with four times the player's velocity, then ties the player
	/// to the goal with a zero-length spring (damping 0.5, 2 Hz) anchored at (0, 0.5) in the
	/// player's local space.
	/// </summary>
	public void SetGoal()
	{
		if (m_IsGoal == true)
		{
			return;
		}
		
		m_IsGoal = true;
		m_Player.SetGoal();

		m_Player.ChangeViewScaleFromSize(1.25f, true);
		m_StageCamera.Shake(1.0f);
		
		Rigidbody2D player = m_PlayerBody;
		Rigidbody2D goalPoint = m_PlayerGoal.GetComponent<Rigidbody2D>();
		
		// プレイヤーにブレーキかける
		player.drag = 1.0f;
		
		// タマゴ生成
		Transform egg = m_PlayerGoal.transform.Find("goal/003");
		egg.gameObject.SetActive(true);
		
		// タマゴの物理演算(=kinemtatics)がONになると、動きに合わせて少し飛ぶ
		Rigidbody2D[] eggBody = egg.GetComponentsInChildren<Rigidbody2D>();
		for (int i = 0, max = eggBody.Length; i < max; ++i)
		{
			eggBody[i].AddForce(player.velocity * 4, ForceMode2D.Impulse);
		}
		
		// 犬小屋にばねジョイントつける
		SpringJoint2D joint = goalPoint.gameObject.AddComponent<SpringJoint2D>();
		joint.autoConfigureDistance = false;
		joint.autoConfigureConnectedAnchor = false;
		joint.distance = 0.0f;
		joint.dampingRatio = 0.5f;
		joint.frequency = 2.0f;
		joint.connectedBody = player;
		joint.connectedAnchor = new Vector2(0, 0.5f);
	}
	
	// クリア時間text用
	public static string GetTimerText(float sec, bool isNoRecordDisp = true)
	{
		// 3599秒以上なら記録なし表記
		if (isNoRecordDisp && sec >= SaveData.SEC_MAX)
		{
			string _notiText = TextManager.GetText( TextTag.COMMON_NO_TIME );
			
			return string.Format(TextManager.GetText( TextTag.COMMON_TIME_COUNT ), _notiText, _notiText, _notiText);
		}
		
		int minSec = Mathf.FloorToInt(sec / 60.0f);
		int sec1 = Mathf.FloorToInt(sec) - minSec * 60;
		int milliSec = Mathf.FloorToInt((sec - Mathf.FloorToInt(sec)) * 100.0f);

		return string.Format(TextManager.GetText( TextTag.COMMON_TIME_COUNT ), minSec, sec1, milliSec);
	}
	
	/// <summary>
	/// Compares this run with the previous best: a negative best means never cleared, and a faster
	/// run or a first clear replaces it. Example with target 30: a previous 40 and this run 25
	/// gives AchieveTargetTimeFirstTime; 40 and 35 gives NotAchieveTargetTime, provided 40 is below
	/// SEC_MAX.
	/// </summary>
	ClearState Save(out bool isNextOK){
		
		// クリア時間確認
		ClearState _state = ClearState.NotAchieveTargetTimeAndFirstPlay;
		StageMast _mast = MasterDBManager.GetStageMast(stageID);
		SaveData _saveData = SaveDataManager.GetSaveData();
		
		float _saveSec = _saveData.GetStageClearSec(stageID);
		float _sec = m_ScoreTimer.GetSec();

		if (_sec < _saveSec || _saveSec < 0)
		{
			// ハイスコア更新
			_saveData.SetStageClearSec(stageID, _sec);
		}
	
		// 目標タイムを達成したか
		if(_mast != null && _saveSec <= _mast.targetSec) {
			// 既に目標タイム達成済み
			_state = ClearState.AlreadyAchievedTargetTime;
		}else if(_mast != null && _sec <= _mast.targetSec) {
			// 今回のリザルトで目標達成
			_state = ClearState.AchieveTargetTimeFirstTime;
		}else if(_saveSec < SaveData.SEC_MAX){
			// 目標未達成 記録あり
			_state = ClearState.NotAchieveTargetTime;
		} else {
			// 目標未達成　初回プレー
			_state = ClearState.NotAchieveTargetTimeAndFirstPlay;
		}
		
		isNextOK = true;
		// 次のステージが開放されていなかったら開放
		if (_mast != null)
		{
			// ステージグループを再取得
			List<StageMast> _stageList =
				MasterDBManager.GetStageMastFromAreaID(_mast.stageAreaID);
			
			// The stage after this one in its area. If this stage is not in the list, FindIndex
			// returns −1 and the index becomes 0.
			int index = _stageList.FindIndex(x => x.stageID == stageID) + 1;
			// Past the area's end it looks at the first stage of the next area, but isNextOK is
			// still cleared, so the result's next button stays off.
			if (index >= _stageList.Count)
			{
				// ステージグループの次を取得
				_stageList = MasterDBManager.GetStageMastFromAreaID(_mast.stageAreaID + 1);
				
				index = 0;
				// 最後だったら次がない→次のボタン非表示
				isNextOK = false;
			}
			
			if (_stageList.Count > 0)
			{
				// 未クリアだったら59分59秒でクリアしたことにする
				int _nextID = _stageList[index].stageID;
				// An uncleared next stage is unlocked by giving it a clear time of SEC_MAX, which
				// GetTimerText shows as no record.
				if (_saveData.GetStageClearSec(_nextID) < 0)
				{
					_saveData.SetStageClearSec(_stageList[index].stageID, SaveData.SEC_MAX);
				}
			}
			else
			{
				// 次ステージが存在しない場合 nextボタン非表示
				isNextOK = false;
			}
		}
		
		SaveDataManager.Save();
		return _state;
	}
	
	/// <summary>
	/// Opens the pause menu; it is reached from the HUD button, the back key and
	/// OnApplicationPause. It is ignored after the goal and outside Main. It fills in the target
	/// time and stage name, freezes the gimmicks and sets m_IsPause, which stops the mode machine
	/// in Update.
	/// </summary>
	void OnClickGame(string value)	// button.onClick.addListener(...)
	{
		// ゴール済みであればサウンド鳴らさずにreturn
		if (m_IsGoal)
		{
			return;
		}

		if( m_ActMode.GetMode() != Mode.Main ){
			return;
		}

		// ポーズボタン押下時
		SoundManager.PlaySE("SE_COMMON_DECIDE");
		
		m_UIPause.gameObject.SetActive(true);
		m_UIPauseHeader.gameObject.SetActive(true);
		
		// StageIDからクリアタイムを設定
		StageMast _mast = MasterDBManager.GetStageMast(stageID);
		if (_mast != null)
		{
			m_UIPause.Find("pause_detail/window/cleartime/text").GetComponent<Text>().
				text = GetTimerText(_mast.targetSec);
			m_UIPause.Find("pause_detail/window/stagename/number").GetComponent<Text>().
				text = string.Format(TextManager.GetText(TextTag.COMMON_STAGE_NAME), _mast.stageID);
		}
		
		SleepAllGimmick();
		m_IsPause = true;
	}
	
	/// <summary>
	/// "retry" spends stamina or else shows the ads confirm window; on success it saves and reloads
	/// Stage after one second. "return" goes to stage select after one second. Both disable input
	/// meanwhile. "resume" closes the menu and clears the pause, waking gimmicks only when the
	/// player is not respawning.
	/// </summary>
	void OnClickPause(string value)	// button.onClick.addListener(...)
	{
		SoundManager.PlaySE("SE_COMMON_DECIDE");
		if (value == "retry")
		{
			SaveData _data = SaveDataManager.GetSaveData();
			if(    _data.UseStamina() == false){
				Util.Instantiate( prefConfirmAds, canvas.transform );
			}
			else
			{
				SaveDataManager.Save();

				//１秒後にステージシーンへ
				StartCoroutine( Util.DelayMethod( 1.0f,
				              () => GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.Stage) ) );
				eventSystem.enabled = false;
			}

		}
		else if (value == "return")
		{
			// 1秒後にステージセレクトシーンへ
			StartCoroutine(Util.DelayMethod(1.0f,
				() =>
			{
				GameSceneManager.LoadSceneAsyncFade(GameSceneManager.GameSceneType.StageSelect);
				GameSceneManager.SetLoadSceneAsyncFadeIn(false);
			}));
			eventSystem.enabled = false;
		}
		else if (value == "resume")
		{
			// ポーズ中×ボタンの時
			m_UIPause.gameObject.SetActive(false);
			m_UIPauseHeader.gameObject.SetActive(false);

			if (!m_Player.IsRespawn())
			{
				AwakeAllGimmick();
			}
			
			m_IsPause = false;
		}
	}
	
	
	

// リトライ
// ============ ============ ============ 
// ============ ============ ============ 
	void OnClickResult(string value){
		SoundManager.PlaySE("SE_COMMON_DECIDE");

		if( value == "retry" ){
			
			SaveData _data = SaveDataManager.GetSaveData();
			if(    _data.UseStamina() == false){
				Util.Instantiate( prefConfirmAds, canvas.transform );
			}
			else
			{
				//プレー回数を記録する
				SaveData _saveData = SaveDataManager.GetSaveData();
				_saveData.AddStagePlayCount(stageID);

				SaveDataManager.Save();

				StartCoroutine( Util.DelayMethod( 1.0f, () => { GameSceneManager.LoadSceneAsyncFade( GameSceneManager.GameSceneType.Stage ); GameSceneManager.SetLoadSceneAsyncFadeIn( false );} ) );
				eventSystem.enabled = false;				
			}

		}
		//ステージセレクトに戻る
		else if( value == "return" ){

			if(HasStory(1)){
				m_StoryReqFlag = true;
			} else {
				StartCoroutine( Util.DelayMethod( 1.0f,
			               () => { GameSceneManager.LoadSceneAsyncFade( GameSceneManager.GameSceneType.StageSelect ); GameSceneManager.SetLoadSceneAsyncFadeIn( false ); } ) );
				eventSystem.enabled = false;
			}

		}
		//ツイッターシェア
		else if( value == "twitter" ){
			
			// ツイート文章　遅いかもしれないので書き始め
			string txt = TextManager.GetText( TextTag.TWEET_MESSAGE );
			// Fills the tweet template with the stage number and the time text shown on the HUD.
			txt = string.Format( txt, stageID, m_ScoreTimerText.text );

			// ゲーム画面を保存
			Application.CaptureScreenshot( "image.png" );

			// SCREENSHOT保存と壊れる問題のため、１秒後のツイートに書き換え
			StartCoroutine( Util.DelayMethod( 1.0f, delegate {
				SocialConnector.SocialConnector.Share( txt, null, imagePath );
				eventSystem.enabled = true;
			} ) );

			// その間は画面を押せない
			eventSystem.enabled = false;

		}
		//次のステージへ
		else if( value == "next" ){
			
			SaveData _data = SaveDataManager.GetSaveData();
			if(    _data.UseStamina() == false){
				Util.Instantiate( prefConfirmAds, canvas.transform );
			}
			else
			{

				// 次のステージIDを取得
				stageID++;
				
				// セーブデータ更新
				SaveData _saveData = SaveDataManager.GetSaveData();
				_saveData.stageID = stageID;

				// プレー回数を記録する
				_saveData.AddStagePlayCount(stageID);				
				
				SaveDataManager.Save();
				
				StartCoroutine( Util.DelayMethod( 1.0f, delegate{ GameSceneManager.LoadSceneAsyncFade( GameSceneManager.GameSceneType.Stage );
					GameSceneManager.SetLoadSceneAsyncFadeIn(false);} ) );
				eventSystem.enabled = false;
			}
			
		}
	}
	
	void OnClickHeaderAds(string value)	// button.onClick.addListener(...)
	{
		if (value == "ad")
		{
			SoundManager.PlaySE("SE_COMMON_DECIDE");
			
			Util.Instantiate(prefConfirmAds, canvas.transform);
		}
	}

	/// <summary>
	/// True once layer 0's current state has played through at least one full length.
	/// </summary>
	bool IsAnimaEnd( Animator anim )
	{
		return anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f;
	}

	bool HasTutorial(){
		return (m_Tutorial.GetCurrentStageTutorialID() == GameTutorialManager.TutorialID.NONE) ? false : true;
	}

	/// <summary>
	/// Returns false when no StoryManager instance exists, which is the case when prefStoryManager
	/// is not assigned.
	/// </summary>
	bool HasStory(int timing){
		if(Singleton<StoryManager>.GetInstance() == null){
			return false;
		}
		
		return StoryManager.HasStory( stageID, timing );
	}
	
	/// <summary>
	/// Rebuilds the playable gimmicks from the inactive template: it destroys any previous copy,
	/// clones the template and lists every GimmickBase in the clone, including inactive ones. It
	/// hands the clone to WarpManager and CoinManager, rebuilds m_BodyPause from all bodies under
	/// this object, then wakes everything.
	/// </summary>
	void SetupGimmick()
	{
		if (m_GimmickList == null)
		{
			m_GimmickList = new List<GimmickBase>();
		}
		
		if (m_GimmickRootInst != null)
		{
			// Destroy takes effect at the end of the frame, so deactivating first keeps the old
			// copy from acting meanwhile.
			m_GimmickRootInst.SetActive(false);
			Destroy(m_GimmickRootInst);
		}
		
		if (m_GimmickRoot != null)
		{
			// The template is switched on just long enough to clone it, since a clone keeps its
			// source's active state.
			m_GimmickRoot.gameObject.SetActive(true);
			m_GimmickRootInst = Util.Instantiate(m_GimmickRoot.gameObject, transform);
			m_GimmickRoot.gameObject.SetActive(false);
			
			m_GimmickList.Clear();
			var gimmicks = m_GimmickRootInst.GetComponentsInChildren<GimmickBase>(true);
			for (int i = 0; i < gimmicks.Length; ++i)
			{
				m_GimmickList.Add(gimmicks[i]);
			}
			
			WarpManager.Setup(m_GimmickRootInst);
			CoinManager.Setup(m_GimmickRootInst);
		}
		
		m_BodyPause = new Rigidbody2DPause(gameObject.GetComponentsInChildren<Rigidbody2D>());
		AwakeAllGimmick();
	}
	
	/// <summary>
	/// Freezes every listed gimmick and pauses all recorded bodies; paired with AwakeAllGimmick for
	/// pause, the intro and the goal.
	/// </summary>
	public static void SleepAllGimmick()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain _main = Singleton<StageMain>.GetInstance();
		if (_main.m_GimmickList != null)
		{
			for (int i = 0; i < _main.m_GimmickList.Count; ++i)
			{
				_main.m_GimmickList[i].SleepGimmick();
			}
		}
		
		if (_main.m_BodyPause != null)
		{
			_main.m_BodyPause.Pause();
		}
	}
	
	public static void AwakeAllGimmick()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain _main = Singleton<StageMain>.GetInstance();
		if (_main.m_GimmickList != null)
		{
			for (int i = 0; i < _main.m_GimmickList.Count; ++i)
			{
				_main.m_GimmickList[i].AwakeGimmick();
			}
		}
		if (_main.m_BodyPause != null)
		{
			_main.m_BodyPause.Resume();
		}
	}

	public static void ShakeCamera(float ofs)
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage )
		{
			return;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		main.m_StageCamera.Shake(ofs);
	}

	public static bool IsPause()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return false;
		}

		return Singleton<StageMain>.GetInstance().isPause;
	}

	public static bool IsPlayerRespawn()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return false;
		}
		
		StageMain main = Singleton<StageMain>.GetInstance();
		if (main.m_Player == null)
		{
			return false;
		}
		
		return main.m_Player.IsRespawn();
	}
	
	public static void SetPlayerSpawnPoint(Vector3 pos)
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain main = Singleton<StageMain>.GetInstance();
		if (main.m_Player == null)
		{
			return;
		}
		
		main.m_Player.SetSpawnPoint(pos);
	}
	
	public static Vector3 GetPlayerSpawnPoint()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return Vector3.zero;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		if (main.m_Player == null)
		{
			return Vector3.zero;
		}
		
		return main.m_Player.GetSpawnPoint();
	}

	/// <summary>
	/// Reporting the same midpoint again leaves its texture alone; a different one reverts the old
	/// one first.
	/// </summary>
	public static void SetCurrentMidPoint(GimmickMidPoint midPoint)
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		if (main.m_MidPointCurr != null && main.m_MidPointCurr != midPoint)
		{
			main.m_MidPointCurr.RevertTex();
		}
		main.m_MidPointCurr = midPoint;
	}

	public static GimmickMidPoint GetCurrentMidPoint()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return null;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		return main.m_MidPointCurr;
	}
	
	/// <summary>
	/// Discards all gimmick state by re-cloning from the template, then forces a collection.
	/// </summary>
	public static void ResetAllGimmick()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		Singleton<StageMain>.GetInstance().SetupGimmick();
		System.GC.Collect();
	}
	
	public static void UpdateCoinText()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		// Null until Start has built the HUD.
		if (main.m_CoinText == null)
		{
			return;
		}
		
		// CoinText更新
		SaveData _saveData = SaveDataManager.GetSaveData();
		main.m_CoinText.text = _saveData.coinNum.ToString();
		
		// Result時も更新
		if (main.m_UIResultHeader != null)
		{
			main.m_UIResultHeader.UpdateCoinText();
		}
	}
	
	public static void UpdateCoinRecoverAnim()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}

		StageMain main = Singleton<StageMain>.GetInstance();
		if (main.m_CoinStaminaRecoverAnim == null)
		{
			return;
		}
		
		// Switching the object off and on replays its animation from the start.
		main.m_CoinStaminaRecoverAnim.gameObject.SetActive(false);
		main.m_CoinStaminaRecoverAnim.gameObject.SetActive(true);
	}
	
	public static void StopScoreTimer()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain _main = Singleton<StageMain>.GetInstance();
		_main.m_IsScoreTimerStop = true;
	}
	
	public static void StartScoreTimer()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain _main = Singleton<StageMain>.GetInstance();
		_main.m_IsScoreTimerStop = false;
	}
	
	/// <summary>
	/// Sets the pending penalty to 5 and restarts feeding, so an undelivered remainder is replaced,
	/// not added to. It also restarts the HUD "+5" animation from time 0 and sets its text.
	/// </summary>
	public static void AddPenaltySec()
	{
		if (GameSceneManager.GetCurrSceneType() != GameSceneManager.GameSceneType.Stage)
		{
			return;
		}
		
		StageMain _main = Singleton<StageMain>.GetInstance();
		_main.m_ScoreTimerAddSec = SCORE_TIMER_PENALTY_SEC;
		_main.m_ScoreTimerAddSecT = 0.0f;
		
		Animator _anim = _main.m_UIGame.GetUIObject().GetComponent<Animator>();
		_anim.Play("game_time_plus5", 0, 0);
		
		_main.m_UIGame.Find("plus/text").GetComponent<Text>().
			text = string.Format(TextManager.GetText(TextTag.STAGE_PENALTY_SEC), SCORE_TIMER_PENALTY_SEC);
	}
    
    /// <summary>
    /// Opens the pause menu when the app goes to the background, unless it is already paused;
    /// OnClickGame itself ignores this outside Main or after the goal.
    /// </summary>
    void OnApplicationPause(bool is_appli_pause) {
        if (is_appli_pause) {
        	// 開いた時点で戻ってきてしまう嫌なので、ポーズ中は処理しない
        	if(isPause == false){
            	OnClickGame(string.Empty);
            }
        }
    }


}
