/*
 * Builds and drives a horizontally scrolling list of stage-area buttons, with one button per row
 * of the stage-area master table, and shows the focused area's name. Create must run first. It
 * instantiates the UI and enables each button from the player's total completed-stage count. It
 * also queues areas that are now reachable but not yet flagged as newly opened in the save data.
 * Callers then alternate BeginNewOpenArea and AnimNewOpenArea to record and reveal each queued
 * area, and call UpdateScrollRect repeatedly to snap the scroll, scale buttons and refresh the
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageAreaSelectMainList : MonoBehaviour
{
    public GameObject prefUIAreaSelect;
    public GameObject[] prefUIButtonList;
    public GameObject prefUIOpen;
    public GameObject prefUILock;
    
    private GameObject m_UIAreaSelect;
    private ScrollRect m_ScrollRect;
    private List<GameObject> m_ButtonList;
    private List<GameObject> m_ButtonLockList;
    /// <summary>
    /// Parallel to m_NewAreaIdxList: that list holds list indices to animate one by one, while this
    /// one holds the matching stage-area IDs, which are written to save data in one batch.
    /// </summary>
    private List<int> m_NewAreaIdxList;
    private List<int> m_NewAreaIDList;
    private int m_PrevIdx;
    /// <summary>
    /// -1 means no explicit target, so the index derived from the scroll position is used instead.
    /// </summary>
    private int m_TargetIdx = -1;
    /// <summary>
    /// Set by BeginNewOpenArea and consumed by AnimNewOpenArea; -1 means nothing is pending.
    /// </summary>
    private int m_NewOpenAreaIdx = -1;
    private Text m_AreaName;
    private Animator m_Animator;

    public void Open()
    {
        m_Animator.Play("area_in");
    }

    public void Close()
    {
        m_Animator.Play("area_out");
    }

    public bool IsAnimEnd()
    {
        // Checks layer 0 only; normalizedTime reaches 1 when the current state has played once
        // through.
        return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    public bool IsNewOpenAreaIdx()
    {
        return m_NewAreaIdxList.Count > 0;
    }

    public int BeginNewOpenArea()
    {
        if (m_NewAreaIdxList.Count <= 0) { return -1; }

        // Every pending ID is marked in the save data on the first call, then cleared, so later
        // calls only pop indices.
        if (m_NewAreaIDList.Count > 0)
        {
            var saveData = SaveDataManager.GetSaveData();
            for (int i = 0, max = m_NewAreaIDList.Count; i < max; ++i)
            {
                saveData.SetAreaNewOpen(m_NewAreaIDList[i]);
            }
            m_NewAreaIDList.Clear();
        }

        // Queue is taken from the front, so areas open in list order from the lowest index.
        int idx = m_NewAreaIdxList[0];
        m_NewAreaIdxList.RemoveAt(0);
        m_NewOpenAreaIdx = idx;

        return idx;
    }

    public void AnimNewOpenArea()
    {
        if (m_NewOpenAreaIdx < 0) { return; }

        var parentObj = m_ButtonList[m_NewOpenAreaIdx];

        // Placed as first sibling so the open effect draws behind the button's other children.
        var go1 = Util.Instantiate(prefUIOpen, parentObj.transform);
        go1.transform.SetSiblingIndex(0);
        go1.GetComponent<Animator>().Play("area_open_in");
        m_ButtonLockList[m_NewOpenAreaIdx].GetComponent<Animator>().Play("area_open_in");
        // Re-enables the button that Create disabled while the area was waiting for its open
        // animation.
        parentObj.GetComponentInChildren<Button>().interactable = true;
        
        m_NewOpenAreaIdx = -1;
    }
    
    public void SetTargetIdx(int idx)
    {
        m_TargetIdx = idx;
    }
    
    public int GetCurrentAreaID()
    {
        int idx = m_TargetIdx;
        if(idx < 0) idx = m_PrevIdx;

        var areaMastContainer = MasterDBManager.GetStageAreaMastContainer();
        // Clamped to the table, e.g. with 5 areas an index of 7 reads item 4.
        int areaIdx = Mathf.Clamp(idx, 0, areaMastContainer.item.Count-1);
        return areaMastContainer.item[areaIdx].stageAreaID;
    }
    
    public void Create(Canvas canvas, int stageAreaID, UnityAction<int, int> onClick)
    {
        var stageAreaMastContainer = MasterDBManager.GetStageAreaMastContainer();
        m_UIAreaSelect = Util.Instantiate(prefUIAreaSelect, transform);
        m_ScrollRect   = m_UIAreaSelect.GetComponentInChildren<ScrollRect>();
        m_AreaName     = m_UIAreaSelect.transform.Find("areaname/areaname").GetComponent<Text>();
        m_Animator     = m_UIAreaSelect.GetComponent<Animator>();

		m_NewAreaIdxList = new List<int>();
		m_NewAreaIDList = new List<int>();
        
        SetAreaName(stageAreaID);

        var saveData = SaveDataManager.GetSaveData();
        int maxCompNum;
        var totalNum = saveData.GetTotalAllStageCompleteNum(out maxCompNum);
        m_ButtonList     = new List<GameObject>();
        m_ButtonLockList = new List<GameObject>();
        int createNum    = stageAreaMastContainer.item.Count;
        for(int i = 0; i < createNum; i++)
        {
            // prefUIButtonList needs an entry for every master row; each area uses its own prefab.
            var go         = Util.Instantiate(prefUIButtonList[i], m_ScrollRect.content);
            var button     = go.GetComponentInChildren<Button>();
            int stageAreaID2 = stageAreaMastContainer.item[i].stageAreaID;
            // Copy of i so each listener captures its own index instead of the shared loop
            // variable.
            int tmp = i;
            button.onClick.AddListener(
                ()=>
                {
                    onClick.Invoke(stageAreaID2, tmp);
                });
            
            // An area is reachable once total completions reach its openCompleteNum, e.g. 12
            // completed against a requirement of 10.
            bool isSelect    = stageAreaMastContainer.item[i].openCompleteNum <= totalNum;
            button.interactable = isSelect;

            var goLock = Util.Instantiate(prefUILock, go.transform);
            Util.Find(goLock.transform, "text001").GetComponent<Text>().text = stageAreaMastContainer.item[i].openCompleteNum.ToString();

            if(isSelect)
            {
                // Reachable areas not yet flagged keep the lock shown and the button disabled
                // until AnimNewOpenArea runs; unreachable areas leave the lock in its prefab
                // state.
                if(!saveData.IsAreaNewOpen(stageAreaMastContainer.item[i].stageAreaID))
                {
                    goLock.SetActive(true);
                    button.interactable = false;

					m_NewAreaIdxList.Add(i);
					m_NewAreaIDList.Add(stageAreaMastContainer.item[i].stageAreaID);
                }
                else
                {
                    goLock.SetActive(false);
                }
            }
            
            // Stores the button's parent, which AnimNewOpenArea uses as the effect parent and
            // UpdateButtonScale receives.
            m_ButtonList.Add(button.transform.parent.gameObject);
            m_ButtonLockList.Add(goLock);
        }

        StageSelectMainList.CalcScrollListPadding(canvas, m_ScrollRect.content.gameObject.GetComponent<HorizontalLayoutGroup>());

        int focusIdx = stageAreaMastContainer.item.FindIndex( x => x.stageAreaID == stageAreaID );
        // Focus index maps to a normalized scroll, e.g. index 2 of 5 areas gives 2/4 = 0.5; an
        // unknown ID gives -1, which clamps to 0.
        m_ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01((float)focusIdx / (float)(createNum - 1));
        m_PrevIdx = Mathf.Clamp(focusIdx, 0, createNum - 1);
    }

    public void UpdateScrollRect(Canvas canvas, float spacing, bool isInput = true)
    {
        int idx = m_TargetIdx;
        // With no target, the index closest to the current scroll position is used.
        if(idx < 0) idx = StageSelectMain.CalcScrollRectIdx(m_ScrollRect);
        StageSelectMain.UpdateScrollRectPosition(canvas, m_ScrollRect, idx, m_PrevIdx, spacing, isInput);
        // Updated only after the old value has been passed, so the position update can compare
        // previous and new index.
        m_PrevIdx = idx;
        StageSelectMain.UpdateButtonScale(m_ScrollRect, m_ButtonList);

        SetAreaName(GetCurrentAreaID());
    }

    private void SetAreaName(int areaID)
    {
        // The localized text is a format string that receives the area ID.
        m_AreaName.text = string.Format(TextManager.GetText(TextTag.STAGE_AREA_NAME), areaID);
    }
}
