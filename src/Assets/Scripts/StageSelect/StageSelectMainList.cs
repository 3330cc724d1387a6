/*
 * Builds a horizontal scroll list with one button per stage of an area, and moves a marker object
 * ("Nyanko") to the selected button. Create must run before any other call. It marks each stage as
 * locked, unlocked or cleared from the save data, picks out at most one newly opened stage,
 * scrolls to the current stage and rebuilds the marker. Later, UpdateScrollRect moves the view
 * toward m_TargetIdx, or toward the nearest button when no target is set. SetTargetIdx also
 * reparents the marker.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class StageSelectMainList : MonoBehaviour
{
	public GameObject prefUIStageSelect;
	public GameObject prefUIButton;
	public GameObject prefUINyanko;

	private GameObject m_UIStageSelect;
	private GameObject m_UINyanko;
	private GameObject m_UINyankoParent;
	private ScrollRect m_ScrollRect;
	private List<GameObject> m_ButtonList;
	private List<GameObject> m_ButtonObjList;
	private int m_PrevIdx;
	private int m_TargetIdx = -1;
	private int m_PrevNyankoIdx = -1;
	private int m_NewOpenIdx = -1;
	private int m_NewOpenStageID = -1;
	private bool m_IsCreateFirst = true;


	/// <summary>
	/// Repeating the same index does nothing. With isNyankoMove false, only the scroll target
	/// changes.
	/// </summary>
	public void SetTargetIdx(int idx, bool isNyankoMove = true)
	{
		if (m_TargetIdx == idx) {
			return;
		}
		m_TargetIdx = idx;
		if (isNyankoMove) {
			this.SetNyanko(idx);
		}
	}

	public int GetTargetIdx() {
		return m_TargetIdx;
	}


	/// <summary>
	/// Needs IsNewOpen() to be true, since m_NewOpenIdx is used as a list index.
	/// </summary>
	public void SetNewOpenAnim() {
		this.SetTargetIdx(m_NewOpenIdx, false);

		var animator = m_ButtonObjList[m_NewOpenIdx].GetComponent<Animator>();
		animator.Play("stage_new_in");
		// Resumes the "stage_new_in" animation that Create froze at speed 0.
		animator.speed = 1.0f;
	}
	public bool IsNewOpen() {
		return m_NewOpenIdx >= 0;
	}
	public void SetCreateFirst(bool tf) {
		m_IsCreateFirst = tf;
	}
	public int GetNewOpenStageID() {
		return m_NewOpenStageID;
	}
	public int GetNewOpenIdx() {
		return m_NewOpenIdx;
	}

	public void Create(Canvas canvas, int stageID, int stageAreaID, UnityAction<int,int> onClickStage)
	{
		var saveData = SaveDataManager.GetSaveData();
		var stageMastList = MasterDBManager.GetStageMastFromAreaID(stageAreaID);
		m_UIStageSelect = Util.Instantiate(this.prefUIStageSelect, transform);
		m_ScrollRect = m_UIStageSelect.GetComponentInChildren<ScrollRect>();
		m_NewOpenIdx = -1;
		m_NewOpenStageID = -1;
		m_ButtonList = new List<GameObject>();
		m_ButtonObjList = new List<GameObject>();

		int num = stageMastList.Count;
		for (int i = 0; i < num; i++)
		{
			var obj = Util.Instantiate(this.prefUIButton, m_ScrollRect.content);
			var button = obj.GetComponentInChildren<Button>();
			var text = obj.GetComponentInChildren<Text>();
			var animator = obj.GetComponentInChildren<Animator>();

			int tmpStageID = stageMastList[i].stageID;
			int tmpIdx = i;
			button.onClick.AddListener(delegate(){
				onClickStage(tmpStageID, tmpIdx);
			});
			text.text = tmpStageID.ToString();

			// A stage is unlocked when its clear time is zero or more. The first button never
			// shows the "road" piece.
			var isUnlocked = saveData.GetStageClearSec(tmpStageID) >= 0;
			obj.transform.Find("road").gameObject.SetActive(i > 0 && isUnlocked);
			button.interactable = isUnlocked;
			if (isUnlocked && saveData.GetStageClearSec(tmpStageID) == SaveData.SEC_MAX) {
				// Only on the first Create, and only for the first unlocked stage with clear time
				// SEC_MAX and no plays. AddStagePlayCount stops that stage from being treated as
				// new again.
				if (m_IsCreateFirst && m_NewOpenIdx < 0 && saveData.GetStagePlayCount(tmpStageID) <= 0) {
					saveData.AddStagePlayCount(tmpStageID);
					m_NewOpenIdx = i;
					m_NewOpenStageID = tmpStageID;
					animator.Play("stage_new_in");
					animator.speed = 0.0f;
				} else {
					animator.Play("stage_new_stay");
				}
			}
			if (isUnlocked) {
				if (saveData.IsStageClear(tmpStageID)) {
					button.transform.Find("base002/clearmark/001").gameObject.SetActive(true);
				}
				if (saveData.IsStageClearTarget(tmpStageID)) {
					button.transform.Find("base002/clearmark/002").gameObject.SetActive(true);
				}
			} else {
				// Locked buttons keep no running animation.
				animator.enabled = false;
			}

			// The button's parent is stored for UpdateButtonScale, and the whole row object is
			// stored for animations and for placing the marker.
			m_ButtonList.Add(button.transform.parent.gameObject);
			m_ButtonObjList.Add(obj);
		}
		CalcScrollListPadding(canvas, m_ScrollRect.content.gameObject.GetComponent<HorizontalLayoutGroup>());

		int idx = stageMastList.FindIndex(x => x.stageID == stageID);
		// Scrolls so the current stage is in view. For example, index 3 of 11 gives 3/10 = 0.3. If
		// the stage is missing, the index is -1 and clamps to 0.
		m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01(((float)idx) / (num - 1));
		m_PrevIdx = Mathf.Clamp(idx, 0, num-1);

		// Later calls to Create skip new-stage detection unless SetCreateFirst(true) is called
		// first.
		m_IsCreateFirst = false;

		// ニャンコ
		Util.SafeDestroy(m_UINyankoParent);
		m_UINyankoParent = new GameObject("NyankoParent");
		// The marker sits under a new root object, 210 units up. SetNyanko reparents that root
		// with worldPositionStays false, so the marker ends up 210 above the chosen button.
		m_UINyankoParent.transform.localPosition = new Vector3(0, 210.0f, 0);
		m_UINyanko = Util.Instantiate(this.prefUINyanko, transform);
		m_UINyanko.transform.SetParent(m_UINyankoParent.transform);
		m_UINyanko.SetActive(false);
		m_PrevNyankoIdx = -1;
	}

	public void UpdateScrollRect(Canvas canvas, float spacing, bool isInput = true)
	{
		int tmpIdx = m_TargetIdx;
		if (tmpIdx < 0) {
			tmpIdx = StageSelectMain.CalcScrollRectIdx(m_ScrollRect);
		}
		StageSelectMain.UpdateScrollRectPosition(canvas, m_ScrollRect, tmpIdx, m_PrevIdx, spacing, isInput);
		m_PrevIdx = tmpIdx;
		StageSelectMain.UpdateButtonScale(m_ScrollRect, m_ButtonList);
	}

	private void SetNyanko(int idx)
	{
		if (idx < 0 || idx >= m_ButtonObjList.Count)
		{
			return;
		}
		if (idx == m_PrevNyankoIdx) {
			return;
		}
		
		m_PrevNyankoIdx = idx;

		// Turning the marker off and on again restarts anything that runs on enable, such as its
		// Animator's default state.
		m_UINyanko.SetActive(false);
		m_UINyanko.SetActive(true);
		m_UINyankoParent.transform.SetParent(m_ButtonObjList[idx].transform, false);
	}

	/// <summary>
	/// Sets the side padding to half the reference width, scaled up when the screen is wider than
	/// the reference aspect; it never goes below half the reference width. For example, reference
	/// 1136x640 (1.775) on a 2436x1125 screen (2.165) gives 1.2199 × 568 ≈ 692.
	/// </summary>
	public static void CalcScrollListPadding(Canvas canvas, HorizontalLayoutGroup lytGroup)
	{
		var canvasScaler = canvas.GetComponent<CanvasScaler>();
		float posX = (float)Screen.width / (float)Screen.height / (canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y);
		posX = Mathf.Clamp(posX, 1.0f, posX);
		posX = posX * canvasScaler.referenceResolution.x * 0.5f;
		lytGroup.padding.left = Mathf.FloorToInt(posX);
		lytGroup.padding.right = Mathf.FloorToInt(posX);
	}
}
