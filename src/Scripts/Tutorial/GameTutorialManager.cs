/*
 * Spawns the tutorial prefab for the current stage and removes it again. The first
 * GameTutorialInfo found in the scene supplies the ID, and CreateTutorial uses that ID as an index
 * into the prefab array. The copy is parented under the canvas given to SetTargetCanvas, which
 * must be called first; DestroyTutorial removes the copy.
 */
using UnityEngine;

/// <summary>
/// チュートリアル画面の生成と破棄を管理する
/// </summary>
public class GameTutorialManager : MonoBehaviour {
	/// <summary>チュートリアルID(ステージのGameTutorialInfoで指定)</summary>
	public enum TutorialID
	{
		NONE = -1,
		TUTORIAL_001 = 0,
	}

	/// <summary>IDごとのチュートリアルプレハブ</summary>
	[SerializeField] GameObject[] m_PrefTutorial = null;

	Canvas m_TargetCanvas;
	GameObject m_Tutorial;

	/// <summary>
	/// チュートリアルを表示するCanvasを設定
	/// </summary>
	public void SetTargetCanvas(Canvas canvas)
	{
		m_TargetCanvas = canvas;
	}

	/// <summary>
	/// 現在のステージのチュートリアルIDを取得(無ければNONE)
	/// </summary>
	public TutorialID GetCurrentStageTutorialID()
	{
		GameTutorialInfo info = FindObjectOfType<GameTutorialInfo>();
		if (info == null)
		{
			return TutorialID.NONE;
		}
		return info.tutorialID;
	}

	/// <summary>
	/// チュートリアルを生成
	/// </summary>
	public void CreateTutorial(TutorialID id)
	{
		int idx = (int)id;
		// NONE (-1) and any ID past the end of the array create nothing.
		if (idx < 0 || idx >= m_PrefTutorial.Length)
		{
			return;
		}
		m_Tutorial = Util.Instantiate(m_PrefTutorial[idx], m_TargetCanvas.transform);
	}

	/// <summary>
	/// チュートリアルを破棄
	/// </summary>
	public void DestroyTutorial()
	{
		Util.SafeDestroy(m_Tutorial);
		m_Tutorial = null;
	}
}
