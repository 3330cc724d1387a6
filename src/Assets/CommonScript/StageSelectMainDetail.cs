/*
 * Shows the stage detail window. Create makes the window and an off-screen camera that renders
 * into a 512×512 texture shown in the window; it must run before CreateStage. CreateStage loads
 * the chosen stage's layout for the camera to render and fills in the stage name, target time,
 * best time and clear marks from master and save data. LateUpdate removes the loaded stage after a
 * short time, leaving the last rendered frame in the texture, and after CloseStage deactivates the
 * object once the out animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageSelectMainDetail : MonoBehaviour {
	public GameObject prefUIStageDetail;
	public GameObject prefCam;	// ステージ取得用カメラ

	UISetupObject m_UIStageDetail;
	RenderTexture m_RenderTexture;
	GameObject m_Root;
	Camera m_Camera;
	bool m_IsOpen;
	int m_CamRenderCnt;






	public void Create(UnityAction<string> onClick) {
		// プレハブ作成
		m_UIStageDetail = Util.Instantiate(prefUIStageDetail, transform).GetComponent<UISetupObject>();
		m_UIStageDetail.SetOnClickButton(onClick);

		// カメラと出力ターゲット作成
		m_Camera = Util.Instantiate(prefCam).GetComponent<Camera>();
		// A depth value of 0 gives the texture no depth buffer.
		m_RenderTexture = new RenderTexture(512, 512, 0);
		m_Camera.targetTexture = m_RenderTexture;
		m_UIStageDetail.Find("window/view").GetComponent<RawImage>().texture = m_RenderTexture;
	}

	public void CreateStage(int stageID) {
		m_IsOpen = true;

		// 古いルートを削除
		if (m_Root != null) {
			Destroy(m_Root);
		}

		m_Root = new GameObject("Root");

		// ステージロード
		var resPath = string.Format("Stage/stage_{0:0000}", stageID);
		var text = Resources.Load<TextAsset>(resPath);
		var stageData = JsonUtility.FromJson<StageSetData>(text.text);
		Rect rect;
		StageSetGenerator.Load(stageData, m_Root.transform, out rect);
		// カメラのサイズを調整
		StageSetGenerator.CalcCameraOrthoSize(m_Camera, ref rect);

		//　他のものは写らないよう、画面外へ移動
		m_Camera.gameObject.SetActive(true);
		m_CamRenderCnt = 0;
		var offset = new Vector3(1000.0f, 0.0f, 0.0f);
		m_Camera.transform.position = m_Camera.transform.position + offset;
		m_Root.transform.position = m_Root.transform.position + offset;




		// ステージマスタから情報を取得して反映
		var stageMast = MasterDBManager.GetStageMast(stageID);
		var saveData = SaveDataManager.GetSaveData();
		m_UIStageDetail.Find("window/stagename/number").GetComponent<Text>().text = string.Format(TextManager.GetText(TextTag.COMMON_STAGE_NAME), stageID);
		//停滞時間を取得して秒・ミリ秒に変換
		m_UIStageDetail.Find("window/cleartime/text").GetComponent<Text>().text = StageMain.GetTimerText(stageMast.targetSec, true);

		//プレイヤーのベスト記録を取得
		m_UIStageDetail.Find("window/besttime/besttime").GetComponent<Text>().text = StageMain.GetTimerText(saveData.GetStageClearSec(stageID), true);
		//TSランク
		m_UIStageDetail.Find("window/besttime/clearmark/001").SetActive(saveData.GetStageClearSec(stageID) < SaveData.SEC_MAX);
		//コンプリート
		m_UIStageDetail.Find("window/besttime/clearmark/002").SetActive(saveData.GetStageClearSec(stageID) <= stageMast.targetSec);
	}

	public void CloseStage() {
		m_IsOpen = false;
		m_UIStageDetail.GetUIObject().GetComponent<Animator>().Play("stage_window_out");
	}

  /// <summary>
  /// CreateStage resets the counter to 0, so the loaded stage survives that frame and the next; on
  /// the second LateUpdate the camera is disabled and the stage destroyed.
  /// </summary>
  private void LateUpdate() {
    if (m_CamRenderCnt>=1) {
		m_Camera.gameObject.SetActive(false);
		Destroy(m_Root);
    }
    m_CamRenderCnt++;

    if (m_IsOpen) {
      return;
    }
    // 閉じるアニメ
    var normalizedTime = m_UIStageDetail.GetUIObject().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
    // Deactivates once the out animation has played through.
    if (normalizedTime >= 1.0f) {
      gameObject.SetActive(false);
    }
  }
}
