/*
 * Sends the saved progress to the platform's Social API. Init authenticates the local user and
 * records the outcome in the save data. The two Check methods do nothing unless the user is
 * authenticated; otherwise they walk every stage area in the master data and report its clear time
 * as a leaderboard score and its completion as achievement progress. Each ID is built by
 * formatting the area ID into a fixed template.
 */
using System;
using UnityEngine;

/// <summary>
/// GameCenter(Social)へのログインとスコア・実績の送信
/// </summary>
public static class GameCenterUtil
{
	/// <summary>エリアクリアタイムのリーダーボードID(エリアIDを付ける)</summary>
	const string LEADERBOARD_AREA_CLEAR_TIME = "leaderboard_area_clear_time_{0}";
	/// <summary>総プレイ回数のリーダーボードID</summary>
	const string LEADERBOARD_TOTAL_PLAY_COUNT = "leaderboard_total_play_count";
	/// <summary>総コイン数のリーダーボードID</summary>
	const string LEADERBOARD_TOTAL_COIN = "leaderboard_total_coin";
	/// <summary>エリアコンプリートの実績ID(エリアIDを付ける)</summary>
	const string ACHIEVEMENT_AREA_COMPLETE = "achievement_area_complete_{0}";

	/// <summary>
	/// ログインして結果を返す(ログイン状態はセーブデータに記録)
	/// </summary>
	public static void Init(Action<bool> callback)
	{
		Social.localUser.Authenticate((bool success) => {
			// The flag is saved whatever the outcome, so a failed login clears it.
			SaveDataManager.GetSaveData().isGameCenterLogin = success;
			SaveDataManager.Save();

			if (callback != null) {
				callback(success);
			}
		});
	}

	/// <summary>
	/// すべてのリーダーボードにスコアを送信
	/// </summary>
	public static void CheckAllLeaderboard()
	{
		if (!Social.localUser.authenticated) {
			return;
		}

		SaveData saveData = SaveDataManager.GetSaveData();
		foreach (StageAreaMast area in MasterDBManager.GetStageAreaMastContainer().item) {
			int milliSec = saveData.GetAreaClearMilliSec(area.stageAreaID);
			// Only values of zero or more are sent; a negative time skips the area's leaderboard.
			if (milliSec >= 0) {
				Social.ReportScore(milliSec, string.Format(LEADERBOARD_AREA_CLEAR_TIME, area.stageAreaID), null);
			}
		}
		Social.ReportScore(saveData.GetTotalStagePlayCount(), LEADERBOARD_TOTAL_PLAY_COUNT, null);
		Social.ReportScore(saveData.GetTotalCoinNum(), LEADERBOARD_TOTAL_COIN, null);
	}

	/// <summary>
	/// すべての実績(エリアのコンプリート率)を送信
	/// </summary>
	public static void CheckAllAchievement()
	{
		if (!Social.localUser.authenticated) {
			return;
		}

		SaveData saveData = SaveDataManager.GetSaveData();
		foreach (StageAreaMast area in MasterDBManager.GetStageAreaMastContainer().item) {
			int stageNum;
			int compNum = saveData.GetTotalAreaStageCompleteNum(area.stageAreaID, out stageNum);
			if (stageNum > 0) {
				// Progress is a percentage: for example, 3 of 8 stages complete gives 3 * 100.0 /
				// 8 = 37.5. Areas with no stages are skipped, which also keeps the division away
				// from zero.
				Social.ReportProgress(string.Format(ACHIEVEMENT_AREA_COMPLETE, area.stageAreaID), compNum * 100.0 / stageNum, null);
			}
		}
	}

	public static void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	public static void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}
}
