/*
 * End-to-end tests that drive the host with a typed script (tap, click, wait, hold, tilt, back,
 * home, show, find, edit) and check the lines it prints: scenes, buttons, texts, sounds, object
 * counts and positions, and stub output such as shares and leaderboards. The script constants
 * build on each other: ToStage1 extends ToStageSelect, and Clear1 extends ToStage1. A change to
 * one wait therefore shifts every test that uses it. Each Run starts a new process with a fresh
 * data folder unless the test passes one, and that passed folder is how saves carry from one run
 * to the next.
 */
using System.IO;
using System.Linq;
using Xunit;

// One test a job of DESIGN.md's list, each run from the Boot scene through the host's commands.
public class JobTests
{
	/// <summary>
	/// The centre of the 540x960 screen that the Screen stub reports.
	/// </summary>
	const string Tap = "tap 270 480\n";
	// each of the story's three lines takes a tap
	const string Story2 = Tap + "wait 1.5\n" + Tap + "wait 1.5\n";
	/// <summary>
	/// Story2 stops before the third tap, so a test can show the story while it is still waiting.
	/// </summary>
	const string Story = Story2 + Tap + "wait 3\n";
	const string ToStageSelect = "wait 2\nclick start\nwait 3\n";
	/// <summary>
	/// From the title: start, then area001, stage 1 and its start button, with a wait for each
	/// change.
	/// </summary>
	const string ToStage1 = ToStageSelect + "click area001\nwait 2\nclick 1\nwait 1\nclick start\nwait 3\n";
	// story and tutorial taps, then the intro camera; the ball falls to the goal by itself
	const string Clear1 = ToStage1 + Story + Tap + "wait 12\n";
	// two taps just under the ball throw it up: a clear over the target time
	const string Slow1 = Story + Tap + "wait 5.8\ntap 270 430\nwait 0.5\ntap 270 430\nwait 12\n";
	/// <summary>
	/// Retry restarts the stage from the result, so the story taps come again after it.
	/// </summary>
	const string Retry = "click retry\nwait 3\n";

	// the lines that one `show` printed: the blocks start with "scene: "
	static string[] Shows(string output)
	{
		// Each part after a "scene: " split starts with a scene name. Only parts holding a
		// "gravity: " line, which show prints, are kept. Bare scene-change lines drop out, so
		// shows[i] is the i-th show.
		return output.Split("scene: ").Where(s => s.Contains("gravity: ")).ToArray();
	}

	[Fact]
	public void BootLoadsTheTitle()
	{
		string output = HostRun.Run("wait 1\nshow\n");
		// The host's output begins with the Boot scene and then the Title; the five title buttons
		// come from the show, in this order.
		Assert.StartsWith("scene: Boot\nscene: Title\n", output);
		Assert.Contains("button: start\nbutton: option\nbutton: bgm\nbutton: leaderboard\nbutton: achievement\n", output);
	}

	[Fact]
	public void TextsAreJapaneseOrEnglishByTheSystemLanguage()
	{
		string commands = ToStageSelect + "click area001\nwait 2\nclick 1\nwait 1\nshow\n";
		// The same script under two LANG values: ja_JP gives the Japanese stage label, and the
		// default en_US gives the English one.
		Assert.Contains("window/stagename/number = ステージ 1", HostRun.Run(commands, lang: "ja_JP.UTF-8"));
		Assert.Contains("window/stagename/number = STAGE 1", HostRun.Run(commands));
	}

	[Fact]
	public void SaveIsEncryptedLoadedAtStartAndAnOldAndroidSaveMovesOver()
	{
		string data = HostRun.NewDataDir();
		HostRun.Run(Clear1, data);
		byte[] save = File.ReadAllBytes(Path.Combine(data, "save.dat"));
		// The save file must not hold the field name m_CoinNum as plain UTF-8 text.
		Assert.DoesNotContain("m_CoinNum", System.Text.Encoding.UTF8.GetString(save));

		const string look = ToStageSelect + "wait 4\nshow\n";
		// A second run on the same folder shows stage 1's 2 marks and its 1 coin, so the save was
		// read at start.
		string loaded = HostRun.Run(look, data);
		Assert.Contains("ui_header(Clone)/clearnumber/text001 = 2\n", loaded);
		Assert.Contains("ui_header(Clone)/coin/text001 = 1\n", loaded);

		string moved = HostRun.NewDataDir();
		Directory.CreateDirectory(Path.Combine(moved, "files"));
		File.Copy(Path.Combine(data, "save.dat"), Path.Combine(moved, "files", "save.dat"));
		// A save placed only under files/ is still read, and save.dat then appears at the folder's
		// top level.
		Assert.Contains("ui_header(Clone)/clearnumber/text001 = 2\n", HostRun.Run(look, moved));
		Assert.True(File.Exists(Path.Combine(moved, "save.dat")));
	}

	[Fact]
	public void AStageStartSpendsAHeartAndCoinsAreCounted()
	{
		string[] shows = Shows(HostRun.Run(ToStageSelect + "show\n" + "click area001\nwait 2\nclick 1\nwait 1\nclick start\nwait 3\n"
			+ Story + Tap + "wait 12\nshow\n"));
		// shows[0] is on the stage select before any play: no heart timer and 0 coins. shows[1]
		// comes after stage 1's clear: the spent heart starts the "Next in 14:5" countdown, and
		// the stage's one coin is counted.
		Assert.DoesNotContain("stamina/time", shows[0]);
		Assert.Contains("ui_header(Clone)/coin/text001 = 0\n", shows[0]);
		Assert.Contains("ui_header(Clone)/stamina/time = Next in 14:5", shows[1]);
		Assert.Contains("ui_game(Clone)/coin/text001 = 1\n", shows[1]);
	}

	[Fact]
	public void AdsWindowGivesAllHeartsBackOrCloses()
	{
		// five hearts: stage 1, then four retries of it
		string commands = Clear1;
		// Clear1 spends the first heart, and each Retry with Slow1 spends one more, five in all.
		for (int i = 0; i < 4; i++) {
			commands += Retry + Slow1;
		}
		// at no heart the window shows its own text; over the stage detail, cancel closes the window on top
		commands += Retry + "show\nfind CommonConfirmAdsWindow\nclick cancel\nfind CommonConfirmAdsWindow\n"
			+ "click return\nwait 4\nclick 1\nwait 1\nclick start\nwait 0.5\nclick cancel\nfind CommonConfirmAdsWindow\nshow\n"
			+ "click start\nwait 0.5\nclick ok_btn\nwait 0.5\nclick ok\nfind CommonConfirmAdsWindow\nclick start\nwait 3\nshow\n";
		string output = HostRun.Run(commands);
		string[] shows = Shows(output);
		Assert.Contains("ui_confirm_ads(Clone)/window/text/text001 = ハートが足りません\n", shows[0]);
		Assert.Contains("ui_confirm_ads(Clone)/window/text/text002 = 動画を見てハートを全回復しますか？\n", shows[0]);
		// The find lines count open ad windows: 1 when the retry finds no heart, then 0 after its
		// cancel, 0 after cancelling the one opened from the stage detail, and 0 after ok_btn and
		// ok.
		Assert.Equal(new[] { "CommonConfirmAdsWindow: 1", "CommonConfirmAdsWindow: 0", "CommonConfirmAdsWindow: 0", "CommonConfirmAdsWindow: 0" },
			output.Split('\n').Where(l => l.StartsWith("CommonConfirmAdsWindow: ")));
		// shows[1] is taken after that cancel, with the stage detail still open, so its start and
		// cancel buttons are listed.
		Assert.Contains("button: start\nbutton: cancel\n", shows[1]);
		// the ad is shown as on the phone, and its end gives the hearts back: the start goes to the stage
		Assert.Contains("ad: showing\n", output);
		// The last show follows a start made after the ad, and the story's touch prompt proves the
		// stage began.
		Assert.Contains("story_001(Clone)/touch", shows.Last());
	}

	[Fact]
	public void TitlePlaysJingleThenBgmMakesWavesAndBallsTiltsAndBackQuits()
	{
		string[] output = HostRun.Run("wait 0.5\nshow\nwait 1.5\nshow\ntap 270 300\nfind PlayerWave\n"
			+ "hold 5.1\nfind PlayerObject\ntilt 1 0\nwait 0.2\nshow\nback\nshow\n").Split("PlayerWave: ");
		Assert.Contains("sound: bgm_title_jingle 1\n", output[0]);
		Assert.Contains("sound: bgm_title 1\n", Shows(output[0])[1]);
		// Splitting at "PlayerWave: " puts the two title shows in output[0]: the jingle at 0.5 s,
		// then the title BGM at 2 s. output[1] begins with one wave at the tapped point 270 300
		// and 21 balls after the 5.1 s hold. After tilt 1 0, gravity reads 9.81 0.
		Assert.StartsWith("1\nPlayerWave(Clone) 270 300 rot 0\nPlayerObject: 21\n", output[1]);
		// the game quits and the program ends with it
		Assert.EndsWith("gravity: 9.81 0\nquit\n", output[1]);
	}

	[Fact]
	public void TitleOptionBgmSwitchKeptLeaderboardsAndStart()
	{
		string data = HostRun.NewDataDir();
		// back to the title after a clear: the achievement was reported at the result
		string output = HostRun.Run(Clear1 + "click return\nwait 5\nclick back\nwait 5\nclick back\nwait 2\nfind Animator\nclick option\nwait 1\nfind Animator\ntap 100 100\nwait 1.5\nfind Animator\n"
			+ "find Image\nclick bgm\nfind Image\nshow\nclick leaderboard\nwait 0.5\nclick achievement\nwait 0.5\nclick start\nwait 3\n", data);
		string[] animators = output.Split('\n').Where(l => l.StartsWith("Animator: ")).ToArray();
		// The Animator lines are compared as strings: the value must rise after option is clicked
		// and fall after the closing tap.
		Assert.True(string.Compare(animators[1], animators[0]) > 0 && string.Compare(animators[2], animators[1]) < 0, string.Join(",", animators));
		Assert.Equal(new[] { "Image: 1", "Image: 2" }, output.Split('\n').Where(l => l.StartsWith("Image: ")));
		Assert.Contains("sound: bgm_title 0\n", output);
		Assert.Contains("leaderboard: leaderboard_total_coin = 1\n", output);
		// These lines come from the Social stub, which prints what the result reported.
		Assert.Contains("achievement: achievement_area_complete_1 = 50\n", output);
		Assert.EndsWith("scene: StageSelect\n", output);
		// the BGM switch stays off at the next start
		string next = HostRun.Run("wait 1\nfind Image\nshow\n", data);
		// A new run on the same folder finds the switch still in its second state, and the jingle
		// is listed with 0 instead of 1.
		Assert.Contains("Image: 2\n", next);
		Assert.Contains("sound: bgm_title_jingle 0\n", next);
	}

	[Fact]
	public void StageSelectShowsMarksNewStageDetailFooterAndOpensTheNextArea()
	{
		string output = HostRun.Run(ToStage1 + Story + Tap + "wait 12\nclick return\nwait 2\nshow\nwait 2\nshow\n"
			+ "click 1\nwait 1\nshow\nclick cancel\nwait 1\nclick back\nwait 4\nshow\nclick area002\nwait 2\nshow\nback\nwait 1\nback\nwait 3\n");
		// shows[0] hears the new-stage sound. shows[1] has two stars, two stage buttons and 2/4.
		// shows[2] is stage 1's detail with its best time. shows[3] is back on the areas with AREA
		// 2 open. shows[4] is area 2 at 0/4. Two backs end on the title.
		string[] shows = Shows(output);
		Assert.Contains("sound: se_stage_new_open 1\n", shows[0]);
		Assert.Contains("stage/base002/clearmark/001 = ★\n", shows[1]);
		Assert.Contains("stage/base002/clearmark/002 = ★\n", shows[1]);
		Assert.Contains("button: stage\nbutton: stage\n", shows[1]);
		Assert.Contains("ui_footer(Clone)/clearnumber/text001 = 2/4\n", shows[1]);
		Assert.Contains("window/besttime/besttime = 00:02.36\n", shows[2]);
		Assert.Contains("button: start\nbutton: cancel\n", shows[2]);
		Assert.Contains("areaname = AREA 2\n", shows[3]);
		Assert.Contains("button: area002\n", shows[3]);
		Assert.Contains("ui_footer(Clone)/clearnumber/text001 = 0/4\n", shows[4]);
		Assert.EndsWith("scene: Title\n", output);
	}

	[Fact]
	public void StagePlaysIntroTimerWavesPauseResumeRetryAndReturn()
	{
		string output = HostRun.Run(ToStage1 + Story + Tap + "wait 1\nshow\nwait 5\nfind GimmickBumper\nfind PlayerObject\nfind PlayerStringEffect\n"
			+ "tap 270 700\nfind PlayerWave\n"
			+ "back\nshow\nwait 1\nshow\nclick resume\nwait 0.2\nshow\nhome\nshow\nclick resume\nclick pause\nclick retry\nwait 3\n"
			+ Story + Tap + "wait 6\nclick pause\nclick return\nwait 3\n");
		string[] shows = Shows(output);
		Assert.Contains("ui_gamestart(Clone)/window/stagename/number = STAGE 1\n", shows[0]);
		Assert.Contains("ui_game(Clone)/time/text = 00:00.00\n", shows[0]);
		Assert.Contains("GimmickBumper: 1\n", output);
		// the camera follows the ball; the string's pieces trail it
		Assert.Contains("PlayerObject: 1\nPlayer(Clone) 270 480 rot 0\nPlayerStringEffect: 3\nstring001 270 476 rot 180\n", output);
		Assert.Contains("PlayerWave: 1\nPlayerWave(Clone) 270 700 rot 0\n", output);
		Assert.Contains("pause_detail/window/stagename/number = STAGE 1\n", shows[1]);
		// back pauses the stage: shows[1] and shows[2], 1 s apart, hold the same timer text, and
		// after resume shows[3] has moved on.
		string paused = shows[1].Split('\n').First(l => l.Contains("time/text"));
		Assert.Contains(paused, shows[2]);
		Assert.Contains("button: resume\n", shows[2]);
		Assert.DoesNotContain(paused, shows[3]);
		Assert.DoesNotContain("ui_gamestart", shows[3]);
		// the home button pauses the stage
		Assert.Contains("button: resume\n", shows[4]);
		// The retry replays the story before the last pause, and return ends on the stage select.
		Assert.EndsWith("scene: Stage\nscene: StageSelect\n", output);
	}

	[Fact]
	public void EveryGimmickActsOnTheBallOnTheWayToTheGoal()
	{
		const string finds = "find GimmickBumper\nfind GimmickBumperLine\nfind GimmickBlackhole\nfind GimmickWind\nfind GimmickWarp\n"
			+ "find GimmickSwitch\nfind GimmickLauncher\nfind GimmickMidPoint\nfind MapCapsule\nfind GimmickCoin\nfind GimmickCoinMove\n"
			+ "find GimmickCoinRoll\nfind GimmickMoveObject\nfind GimmickRollObject\nfind GimmickEnemy\nfind MapNeedle\n"
			+ "find GimmickGear\nfind GimmickSlider\nfind GimmickBall\n";
		// Fifty shows 0.2 s apart sample ten seconds of play, followed by 4 more seconds of
		// waiting.
		string watch = string.Concat(Enumerable.Repeat("wait 0.2\nshow\n", 50)) + "wait 4\n";
		// stage 2: a tap right of the ball at the checkpoint throws it into the needle;
		// stage 3: a tap above the ball sends a wave to the switch, which wakes the launcher
		string output = HostRun.Run(Clear1 + "click next\nwait 6\n" + finds + "wait 3.3\ntap 400 450\n" + watch + "click return\nwait 3\n" + Story
			+ "wait 4\nclick back\nwait 5\nclick area002\nwait 2\nclick 3\nwait 1\nclick start\nwait 3\n" + Story
			+ finds + "wait 3.9\ntap 270 640\n" + watch + "click next\nwait 6\n" + finds + watch);
		foreach (string name in finds.Split('\n').Where(l => l.Length > 0).Select(l => l.Substring(5))) {
			// Each gimmick must be counted at least once in one of the three stages.
			Assert.Matches(name + ": [1-9]", output);
		}
		// Each finds block starts with GimmickBumper, so stages[1], stages[2] and stages[3] hold
		// the output of stages 2, 3 and 4.
		string[] stages = output.Split("GimmickBumper: ");
		string[][] sounds = {
			new[] { "se_gmk_bumper", "se_gmk_blackhole", "se_gmk_midpoint", "se_player_damage", "se_gmk_coin", "se_stage_goal" },
			new[] { "se_gmk_switch", "se_gmk_launcher", "se_gmk_warp", "se_gmk_coin", "se_stage_goal" },
			new[] { "se_gmk_coin", "se_stage_goal" },
		};
		for (int i = 0; i < 3; i++) {
			foreach (string sound in sounds[i]) {
				Assert.Contains("sound: " + sound + " ", stages[i + 1]);
			}
			Assert.Contains("ui_result(Clone)/stagename/number = STAGE " + (i + 2) + "\n", stages[i + 1]);
		}
		Assert.Contains("ui_game(Clone)/plus/text = +5 sec\n", stages[1]);
	}

	[Fact]
	public void ResultSavesTheBestTimeAndShowsTheFourMarkStates()
	{
		// Stage 1 is cleared twice slowly and twice by itself, with a show at each result, then
		// next opens stage 2.
		string output = HostRun.Run(ToStage1 + Slow1 + "show\n" + Retry + Slow1 + "show\n" + Retry + Story + Tap + "wait 12\nshow\n"
			+ Retry + Story + Tap + "wait 12\nshow\nclick next\nwait 2\nshow\n");
		string[] shows = Shows(output);
		// first clear over the target; over it again; under it for the first time; under it again
		Assert.DoesNotContain("besttime/mark/002", shows[0]);
		// The best time stays 00:05.85 until the 00:02.36 clear replaces it, and the target mark
		// shows only from that clear on.
		Assert.Contains("besttime/time = 00:05.85\n", shows[0]);
		Assert.DoesNotContain("besttime/mark/002", shows[1]);
		Assert.Contains("besttime/time = 00:05.85\n", shows[1]);
		Assert.Contains("besttime/mark/002 = ★\n", shows[2]);
		Assert.Contains("besttime/time = 00:02.36\n", shows[2]);
		Assert.Contains("besttime/mark/002 = ★\n", shows[3]);
		Assert.Contains("button: next\nbutton: retry\nbutton: return\nbutton: twitter\n", shows[3]);
		Assert.Contains("ui_gamestart(Clone)/window/stagename/number = STAGE 2\n", shows[4]);
	}

	[Fact]
	public void StoriesOpenAndCloseTheArea()
	{
		// Story2 leaves the story waiting at shows[1]. After the next, the 16 s wait clears stage
		// 2, as the later 4/4 shows. The return then brings story_002 at shows[2], and after the
		// story the stage select appears at shows[3].
		string output = HostRun.Run(ToStage1 + "show\n" + Story2 + "show\n" + Tap + "wait 3\n" + Tap + "wait 12\nclick next\nwait 16\nclick return\nwait 1\nshow\n"
			+ Story + "wait 3\nshow\n");
		string[] shows = Shows(output);
		Assert.Contains("story_001(Clone)/serif/001 = Where am I?\n", shows[0]);
		Assert.Contains("sound: bgm_game_story 1\n", shows[0]);
		// two taps in, the story still waits for its third line
		Assert.Contains("story_001(Clone)/serif/003", shows[1]);
		Assert.Contains("sound: bgm_game_story 1\n", shows[1]);
		Assert.Contains("story_002(Clone)/serif/001 = Found the first egg!\n", shows[2]);
		Assert.Contains("sound: bgm_game_story 1\n", shows[2]);
		// back on the stage select, the area is complete: its medal shows
		Assert.StartsWith("StageSelect\n", shows[3]);
		Assert.Contains("ui_footer(Clone)/clearnumber/text001 = 4/4\n", shows[3]);
		Assert.Contains("null/medal(Clone)/area001 = MEDAL 1\n", shows[3]);
		Assert.DoesNotContain("MEDAL 2", shows[3]);
	}

	[Fact]
	public void TutorialHoldsTheIntroUntilATap()
	{
		string[] shows = Shows(HostRun.Run(ToStage1 + Story + "wait 3\nshow\n" + Tap + "wait 0.5\nshow\n"));
		// Three seconds after the story with no tap, there is no intro window yet; one tap brings
		// it within 0.5 s.
		Assert.DoesNotContain("ui_gamestart", shows[0]);
		Assert.Contains("ui_gamestart(Clone)/window/stagename/number = STAGE 1\n", shows[1]);
	}

	[Fact]
	public void ShareSendsTheResultTextAndAScreenshot()
	{
		string data = HostRun.NewDataDir();
		string output = HostRun.Run(Clear1 + "click twitter\nclick return\nwait 1.5\nclick return\n", data);
		// The share stub prints the result text and the screenshot path, image.png in the data
		// folder, which must exist. One of the clicks that follow is answered "input is off".
		Assert.Contains("share: I cleared stage 1 in 00:02.36!\nshare image: " + Path.Combine(data, "image.png") + "\n", output);
		Assert.Contains("click: input is off\n", output);
		Assert.True(File.Exists(Path.Combine(data, "image.png")));
	}

	[Fact]
	public void StageSetEditorLoadsReadsBackAndPlaysItsStage()
	{
		string output = HostRun.Run("wait 1\nedit 2\nwait 6\nfind GimmickBlackhole\n");
		// edit 2 lists stage 2's placed objects, each with two numbers, then prints the camera
		// value 16 and loads the Stage scene.
		Assert.Contains("\nObject/Gimmick/GimmickBlackhole 0 15\nObject/Gimmick/GimmickWind 0 10\n", output);
		Assert.Contains("\ncamera: 16\nscene: Stage\n", output);
		Assert.Contains("GimmickBlackhole: 1\n", output);
	}

	[Fact]
	public void SoundFollowsTheScenesAndActions()
	{
		string[] shows = Shows(HostRun.Run(ToStageSelect + "show\nclick area001\nwait 2\nclick 1\nwait 1\nclick start\nwait 3\nshow\n"
			+ Story + Tap + "wait 0.1\nshow\nwait 6\nshow\nwait 6\nshow\n"));
		Assert.Contains("sound: bgm_stage_select 1\n", shows[0]);
		Assert.Contains("sound: bgm_game_story 1\n", shows[1]);
		Assert.Contains("sound: se_stage_intro 1\n", shows[2]);
		Assert.Contains("sound: bgm_game001 1\n", shows[3]);
		Assert.Contains("sound: bgm_result 1\n", shows[4]);
	}
}
