/*
 * Unit tests of game rules, run in this process against the game's own classes: hearts and coin
 * hearts, clear marks and times, save round trips through JsonUtility, master lookups, timer text,
 * stories, a BGM change, the stage list, a switch gimmick and gravity. BootFixture makes the Boot
 * managers and points persistentDataPath at a new temp folder. Each test takes a fresh SaveData
 * from the fixture. Singletons, EngineLoop and Physics2D.gravity are static and shared by every
 * test, which is why parallel runs are turned off for the assembly.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The Boot managers, made in this process once, as the Boot scene makes them.
public class BootFixture
{
	public BootFixture()
	{
		// persistentDataPath is set again on every construction, but the singleton check below
		// stops a second fixture from adding duplicate managers.
		Application.persistentDataPath = HostRun.NewDataDir();
		if (Singleton<MasterDBManager>.GetInstance() != null) { return; }
		new GameObject("MasterDBManager").AddComponent<MasterDBManager>();
		new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("GameSceneManager").AddComponent<GameSceneManager>();
	}

	/// <summary>
	/// Gives a SaveData built and initialised here rather than one taken from SaveDataManager, so
	/// no test sees another test's changes.
	/// </summary>
	public SaveData NewSave()
	{
		var save = new SaveData();
		save.Init();
		return save;
	}
}

public class GameRulesTests : IClassFixture<BootFixture>
{
	readonly BootFixture m_Boot;

	public GameRulesTests(BootFixture boot) { m_Boot = boot; }

	[Fact]
	public void HeartsAreSpentUntilNoneAndComeBackAllAtOnce()
	{
		SaveData save = m_Boot.NewSave();
		Assert.Equal(SaveData.STAMINA_MAX, save.GetStamina());
		for (int i = 0; i < SaveData.STAMINA_MAX; i++) {
			Assert.True(save.UseStamina());
		}
		Assert.Equal(0, save.GetStamina());
		Assert.False(save.UseStamina());
		// With every heart spent, the recovery time must fall between 70 and 75 minutes, the
		// bounds 14*5 and 15*5.
		Assert.InRange(save.GetStaminaRecoveryTime().TotalMinutes, 14 * 5, 15 * 5);

		save.RecoverStaminaAll();
		Assert.Equal(SaveData.STAMINA_MAX, save.GetStamina());
	}

	[Fact]
	public void HundredCoinsGiveAHeartKeptInStockWhenHeartsAreFull()
	{
		SaveData save = m_Boot.NewSave();
		// COIN_MAX - 1 coins give no heart (false); one more coin returns true, the counter wraps
		// to 0 while the total keeps COIN_MAX, and with hearts full the heart is kept as coin
		// stamina.
		Assert.False(save.AddCoin(SaveData.COIN_MAX - 1));
		Assert.True(save.AddCoin(1));
		Assert.Equal(0, save.coinNum);
		Assert.Equal(SaveData.COIN_MAX, save.GetTotalCoinNum());
		Assert.Equal(1, save.GetCoinStamina());

		// the stocked heart is spent before the five
		Assert.True(save.UseStamina());
		Assert.Equal(0, save.GetCoinStamina());
		Assert.Equal(SaveData.STAMINA_MAX, save.GetStamina());

		// with a heart missing, the coin heart fills it
		save.UseStamina();
		// One of the five hearts is missing here, so the COIN_MAX coins earn a heart that refills
		// it and leaves nothing in stock.
		save.AddCoin(SaveData.COIN_MAX);
		Assert.Equal(SaveData.STAMINA_MAX, save.GetStamina());
		Assert.Equal(0, save.GetCoinStamina());
	}

	[Fact]
	public void MarksCountAClearAndAClearUnderTheTargetTime()
	{
		SaveData save = m_Boot.NewSave();
		int total;
		// the first stage of each area is open (59:59) but not cleared
		Assert.Equal(SaveData.SEC_MAX, save.GetStageClearSec(1));
		// An unopened stage gives -1; the expected total allows two marks for each stage of the
		// master.
		Assert.Equal(-1, save.GetStageClearSec(2));
		Assert.Equal(0, save.GetTotalAllStageCompleteNum(out total));
		Assert.Equal(MasterDBManager.GetStageMastContainer().item.Count * 2, total);

		int target = MasterDBManager.GetStageMast(1).targetSec;
		// Worked example: stage 1 at target+1 and stage 2 at target give the asserted 3 of 4 marks
		// in area 1 (stages 1 and 2, as checked below), an area time of (target+1+target)*1000 ms,
		// and -1 for area 2, which has no clear.
		save.SetStageClearSec(1, target + 1);
		Assert.True(save.IsStageClear(1));
		Assert.False(save.IsStageClearTarget(1));
		save.SetStageClearSec(2, target);
		Assert.Equal(3, save.GetTotalAreaStageCompleteNum(1, out total));
		Assert.Equal(4, total);
		Assert.Equal(((target + 1) + target) * 1000, save.GetAreaClearMilliSec(1));
		Assert.Equal(-1, save.GetAreaClearMilliSec(2));
	}

	[Fact]
	public void SaveDataRoundTripsThroughJsonUtility()
	{
		SaveData save = m_Boot.NewSave();
		save.AddCoin(7);
		save.UseStamina();
		save.SetStageClearSec(2, 12.5f);
		save.SetAreaNewOpen(2);
		save.stageID = 2;

		SaveData loaded = m_Boot.NewSave();
		// Set copies a deserialized save into one made by NewSave; the checks cover coins, hearts,
		// a fractional time, the new-area flag and stageID.
		loaded.Set(JsonUtility.FromJson<SaveData>(JsonUtility.ToJson(save)));
		Assert.Equal(7, loaded.coinNum);
		Assert.Equal(SaveData.STAMINA_MAX - 1, loaded.GetStamina());
		Assert.Equal(12.5f, loaded.GetStageClearSec(2));
		Assert.True(loaded.IsAreaNewOpen(2));
		Assert.Equal(2, loaded.stageID);
	}

	[Fact]
	public void AnOlderSaveWithFewerStagesKeepsTheNewStagesAsNew()
	{
		SaveData old = m_Boot.NewSave();
		old.SetStageClearSec(1, 4f);
		// Removing each array's second element gives a save with one stage fewer than the master:
		// [4.0,-1.0,3599.0,-1.0] becomes [4.0,3599.0,-1.0]. After loading, stage 2 reads the 3599
		// (SEC_MAX) now in the second slot, and stage 4, beyond the short array, reads -1.
		string json = JsonUtility.ToJson(old).Replace("\"m_StageClearSec\":[4.0,-1.0,", "\"m_StageClearSec\":[4.0,");
		Assert.Contains("\"m_StageClearSec\":[4.0,3599.0,-1.0]", json);

		SaveData loaded = m_Boot.NewSave();
		loaded.Set(JsonUtility.FromJson<SaveData>(json.Replace("\"m_StagePlayCount\":[1,0,", "\"m_StagePlayCount\":[1,")));
		Assert.Equal(4f, loaded.GetStageClearSec(1));
		Assert.Equal(SaveData.SEC_MAX, loaded.GetStageClearSec(2));
		Assert.Equal(-1f, loaded.GetStageClearSec(4));
		// ids outside the master are no stages: nothing is kept for them
		loaded.SetStageClearSec(99, 1f);
		loaded.AddStagePlayCount(99);
		Assert.Equal(-1f, loaded.GetStageClearSec(99));
		Assert.Equal(0, loaded.GetStagePlayCount(99));
	}

	[Fact]
	public void MasterLookupsGiveNothingForUnknownTagsAndIds()
	{
		// Unknown tags, file names and ids give string.Empty or null instead of an exception.
		Assert.Equal(string.Empty, MasterDBManager.GetLocalText(TextTag.Max));
		Assert.Equal(string.Empty, MasterDBManager.GetLocalText("NO_SUCH_TAG"));
		Assert.Equal(string.Empty, MasterDBManager.GetSoundSEFileName("SE_NO_SUCH"));
		Assert.Null(MasterDBManager.GetStageMast(99));
		Assert.Null(MasterDBManager.GetStageAreaMastFromStageID(99));
		Assert.Equal(new[] { 1, 2 }, MasterDBManager.GetStageMastFromAreaID(1).ConvertAll(m => m.stageID));
		// The stage name text is a format string that takes the stage number, so 3 gives STAGE 3.
		Assert.Equal("STAGE 3", string.Format(TextManager.GetText(TextTag.COMMON_STAGE_NAME), 3));
	}

	[Fact]
	public void TimerTextShowsMinutesSecondsHundredthsOrNoRecord()
	{
		// 62.5 s is 1 minute, 2 seconds and 50 hundredths. 3599 s (59:59) shows dashes as no
		// record, unless the second argument is false.
		Assert.Equal("01:02.50", StageMain.GetTimerText(62.5f));
		Assert.Equal("--:--.--", StageMain.GetTimerText(3599f));
		Assert.Equal("59:59.00", StageMain.GetTimerText(3599f, false));
	}

	[Fact]
	public void StoriesOpenAnAreaAtItsFirstStageAndCloseItAtItsLast()
	{
		// Instantiating the prefab creates the StoryManager that the static calls below read.
		Object.Instantiate(Resources.Load<GameObject>("UI/Story/StoryManager"));
		Assert.True(StoryManager.HasStory(1, 0));
		Assert.False(StoryManager.HasStory(2, 0));
		Assert.False(StoryManager.HasStory(1, 1));
		Assert.True(StoryManager.HasStory(2, 1));
		Assert.True(StoryManager.HasStory(3, 0));
		Assert.False(StoryManager.HasStory(4, 1));
		Assert.Equal("story_001_3_in", StoryManager.GetAnimaStateName(StoryID.STORY_001, 3));
		// Index 4 of STORY_001 gives the shared out state, after its third "in" state.
		Assert.Equal("story_out", StoryManager.GetAnimaStateName(StoryID.STORY_001, 4));
		// by area and timing: the second area opens with the third story
		Assert.Equal(4, StoryManager.GetMaxAnimNum(2, 0));
		Assert.Equal("story_003_3_in", StoryManager.GetAnimaStateName(2, 0, 3));
	}

	[Fact]
	public void ABgmAskedForOverAnotherFadesOverToIt()
	{
		SoundManager.PlayBGM("BGM_TITLE");
		SoundManager.PlayBGM("BGM_RESULT");
		// 30 engine steps are half a second at the stub's 1/60 s frames. StopBGM(0) then stops the
		// music at once, so no BGM is left playing for later tests in this process.
		for (int i = 0; i < 30; i++) { EngineLoop.Step(); }
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "bgm_result");
		SoundManager.StopBGM(0.0f);
	}

	[Fact]
	public void TheStageListOfANewAreaPutsItsNyankoOnTheTargetedStage()
	{
		Canvas canvas = Object.Instantiate(Resources.Load<GameObject>("Scene/StageSelect/Canvas")).GetComponent<Canvas>();
		StageSelectMainList list = Object.Instantiate(Resources.Load<GameObject>("UI/StageSelect/StageSelectList")).GetComponent<StageSelectMainList>();
		// The list is built twice on the same object with other arguments. The target is cleared
		// with -1 and set again before the first button in the scroll content is checked for an
		// active nyanko.
		list.Create(canvas, 1, 1, (id, idx) => { });
		list.SetTargetIdx(0);
		list.Create(canvas, 3, 2, (id, idx) => { });
		list.SetTargetIdx(-1);
		list.SetTargetIdx(0);
		Transform button = list.transform.GetChild(1).GetComponentInChildren<UnityEngine.UI.ScrollRect>().content.GetChild(0);
		Transform nyanko = button.Find("NyankoParent/nyanko(Clone)");
		Assert.True(nyanko != null && nyanko.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ASwitchThatShrankAwayShowsAgainAtTheReset()
	{
		// The StageFlagManager is made only if an earlier test did not make it.
		if (Singleton<StageFlagManager>.GetInstance() == null) { new GameObject("StageFlagManager").AddComponent<StageFlagManager>(); }
		GimmickSwitch gimmick = Object.Instantiate(Resources.Load<GameObject>("Object/Gimmick/GimmickSwitch")).GetComponent<GimmickSwitch>();
		Object.Instantiate(Resources.Load<GameObject>("Object/Player/PlayerWave"));
		EngineLoop.Step();
		gimmick.OnUpdate();
		// 150 fixed updates after the wave appears must shrink the switch view below 0.01. Reset
		// and one fixed update must bring it back to scale one.
		for (int i = 0; i < 150; i++) { gimmick.OnFixedUpdate(); }
		Transform view = gimmick.transform.Find("anchor").GetChild(0);
		Assert.True(view.localScale.x < 0.01f);

		gimmick.Reset();
		gimmick.OnFixedUpdate();
		Assert.Equal(Vector3.one, view.localScale);
		Object.DestroyImmediate(gimmick.gameObject);
	}

	[Fact]
	public void GravityGoesBackDownWhenItsGimmickEndsAfterChangingWasTurnedOff()
	{
		GimmickChangeGravity gravity = new GameObject("GimmickChangeGravity").AddComponent<GimmickChangeGravity>();
		gravity.SetEnableChangeGravity(true);
		gravity.ChangeGravity(GimmickChangeGravity.eGravityDirection.Left);
		gravity.SetEnableChangeGravity(false);
		Object.DestroyImmediate(gravity.gameObject);
		// Physics2D.gravity is static, so a sideways value left here would carry into later tests.
		Assert.Equal(new Vector2(0f, -9.81f), Physics2D.gravity);
	}
}
