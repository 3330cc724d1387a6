/*
 * Singleton registry that maps each warp gimmick's ID to its instance. Setup clears the table and
 * registers every GimmickWarp under the given root. GetWarpPoint looks up one pad and returns
 * null, with an error log, for an unknown ID.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ワープギミック管理クラス.
/// </summary>
public class WarpManager : Singleton<WarpManager> {
	/// <summary>
	/// ワープギミックのディクショナリ.
	/// </summary>
	private Dictionary<int, GimmickWarp> m_WarpDic;

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		m_WarpDic = new Dictionary<int, GimmickWarp>();
	}

	/// <summary>
	/// ワープギミックを登録する.
	/// </summary>
	/// <param name="root">ステージの親.</param>
	public static void Setup (GameObject root) {
		Singleton<WarpManager>.GetInstance().Setup_(root);
	}

	private void Setup_ (GameObject root) {
		// Clearing first drops pads registered for an earlier root.
		m_WarpDic.Clear();
		GimmickWarp[] warps = root.GetComponentsInChildren<GimmickWarp>();
		for (int i = 0; i < warps.Length; i++) {
			int id = warps[i].ID;
			// With duplicate IDs, the pad found later in the child search replaces the earlier
			// one.
			if (m_WarpDic.ContainsKey(id)) {
				m_WarpDic[id] = warps[i];
			} else {
				m_WarpDic.Add(id, warps[i]);
			}
		}
	}

	/// <summary>
	/// ワープ先のワープギミックを取得する.
	/// </summary>
	/// <returns>ワープ先のワープギミック.</returns>
	/// <param name="ID">ID.</param>
	public static GimmickWarp GetWarpPoint (int ID) {
		Dictionary<int, GimmickWarp> warp_dic = Singleton<WarpManager>.GetInstance().m_WarpDic;
		if (warp_dic.ContainsKey(ID)) {
			return warp_dic[ID];
		} else {
			Debug.LogErrorFormat("ID : {0} is not exist", ID);
			return null;
		}
	}
}
