/*
 * Creates one stage-select or area-select background under this object, choosing the prefab by
 * area ID.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class StageSelectMainBGPrefab {
	public GameObject stage;
	public GameObject area;
}


public class StageSelectMainBG : MonoBehaviour {


	public StageSelectMainBGPrefab[] prefBGList = null;

	GameObject m_BGStage;
	GameObject m_BGArea;




	/// <summary>
	/// Area 1 maps to entry 0; IDs outside the list fall back to entry 0. The previous instance is
	/// destroyed, so at most one exists.
	/// </summary>
	public void CreateStageSelectBG(int areaID) {
		var idx = areaID-1;
		var prefab = prefBGList[0].stage;
		if (idx >= 0 && idx < prefBGList.Length) {
			prefab = prefBGList[idx].stage;
		}

		if (m_BGStage != null) {
			Destroy(m_BGStage);
		}
		m_BGStage = Util.Instantiate(prefab, transform);
	}

	/// <summary>
	/// Same lookup for the area background, tracked separately from the stage one.
	/// </summary>
	public void CreateAreaSelectBG(int areaID) {
		var idx = areaID-1;
		var prefab = prefBGList[0].area;
		if (idx >= 0 && idx < prefBGList.Length) {
			prefab = prefBGList[idx].area;
		}

		if (m_BGArea != null) {
			Destroy(m_BGArea);
		}
		m_BGArea = Util.Instantiate(prefab, transform);
	}
}
