/*
 * Reads the tutorial ID from the sibling StageSetObject data, cached in Awake. prmInt01 values
 * outside 0 to 9 become TutorialID.NONE.
 */
using UnityEngine;

[RequireComponent(typeof(StageSetObject))]
public class GameTutorialInfo : MonoBehaviour {
	private StageSetObjectData m_SetData;

	public GameTutorialManager.TutorialID tutorialID { get {
			return m_SetData.prmInt01 >= 0 && m_SetData.prmInt01 < 10 ? (GameTutorialManager.TutorialID)m_SetData.prmInt01 : GameTutorialManager.TutorialID.NONE;
		}
	}
	void Awake()
	{
		m_SetData = GetComponent<StageSetObject>().data;
	}
}
