/*
 * StoryManager is a singleton that, on Awake, pairs each story master row with a prefab from its
 * serialized StoryInfo table and splits that row's comma-separated text tags. Its static helpers
 * look up prefabs, step counts, animator state names and localized text either by StoryID or by
 * area and timing. They also decide whether a stage boundary triggers a story. StoryController
 * instantiates one story prefab, fills its texts through those helpers, and caches the state
 * names. The caller then steps through them with MoveNext while polling IsAnimaEnd and IsStoryEnd,
 * and calls Dispose to destroy the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryController
{
    private StoryID m_StoryID = StoryID.NONE;
    private GameObject m_Story = null;
    private Animator m_StoryAnimator = null;
    private int m_CurrentStoryCount = 0;
    private string[] m_StateNameBuf = null;

    public StoryController(StoryID story_id, Transform parent)
    {
        m_StoryID = story_id;

        GameObject storyPref = StoryManager.GetStoryPrefab(m_StoryID);
        m_Story = Util.Instantiate(storyPref, parent);

        SetLocalText(story_id, m_Story);

        m_StoryAnimator = m_Story.GetComponentInChildren<Animator>();

        int maxAnimaCount = StoryManager.GetMaxAnimNum(m_StoryID);

        m_CurrentStoryCount = 0;

        // Entries are steps 1 to max, with the last mapped to "story_out"; e.g. max 3 gives
        // [P_1_in, P_2_in, story_out] for a prefab named P.
        m_StateNameBuf = new string[maxAnimaCount];
        for (int i = 0; i < maxAnimaCount; ++i)
        {
            m_StateNameBuf[i] = StoryManager.GetAnimaStateName(m_StoryID, (i + 1));
        }
    }

    public void Dispose()
    {
        UnityEngine.GameObject.Destroy(m_Story);
    }

    public void MoveNext()
    {
        // MoveNext never plays entry 0; with 3 entries, two calls play P_2_in and then story_out.
        if (this.IsStoryEnd()) { return; }

        m_CurrentStoryCount++;
        string nextAnimaStateName = m_StateNameBuf[m_CurrentStoryCount];
        m_StoryAnimator.Play(nextAnimaStateName);
    }

    public bool IsStoryEnd()
    {
        // True once the index reaches the last entry, i.e. after "story_out" has started.
        return (m_CurrentStoryCount >= (m_StateNameBuf.Length - 1));
    }

    public bool IsAnimaEnd()
    {
        return (m_StoryAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);
    }

    private void SetLocalText(StoryID id, GameObject story_obj)
    {
        var touch = Util.Find(story_obj.transform, "touch");
        var text1 = MasterDBManager.GetLocalText(TextTag.STORY_TOUCH);
        touch.GetComponent<Text>().text = text1;

        var serif = Util.Find(story_obj.transform, "serif");

        int maxAnimaCount = StoryManager.GetMaxAnimNum(m_StoryID);
        for (int i = 0; i < maxAnimaCount; ++i)
        {
            // Text index i goes to the serif child named with three digits, i+1, e.g. 0 → "001";
            // missing children are skipped.
            string text = StoryManager.GetLocalText(id, i);
            if (string.IsNullOrEmpty(text))
            {
                // 会話シーンの物はこの時点で一応ダミーを入れておく。
                text = "Dummy";
            }

            string path = (i + 1).ToString("000");

            var go = Util.Find(serif, path);
            if (go == null)
            {
                continue;
            }

            go.GetComponent<Text>().text = text;
        }

        SetLocalName(story_obj);
    }

    private void SetLocalName(GameObject story_obj)
    {
        var goParent = Util.Find(story_obj.transform, "name");

        var go1 = Util.Find(goParent, "text001");
        var t1 = go1.GetComponent<Text>();
        t1.text = MasterDBManager.GetLocalText(TextTag.STORY_NAME_001);

        var go2 = Util.Find(goParent, "text002");
        var t2 = go2.GetComponent<Text>();
        t2.text = MasterDBManager.GetLocalText(TextTag.STORY_NAME_002);
    }
}

[Serializable]
public class StoryInfo
{
    public GameObject prefab = null;
    public int maxAnimNum = 0;
}

public class StoryManager : Singleton<StoryManager>
{
    [SerializeField] private StoryInfo[] m_StoryInfoBuf = null;

    private List<GameObject> m_StoryPrefList = null;
    private List<StoryMast> m_StoryMastList = null;
    private List<List<string>> m_StoryLocalTextTagList = null;

    private int m_StoryCount = 0;

    GameObject m_Story = null;
    Animator m_StoryAnimator = null;

    protected override void Awake()
    {
        base.Awake();

        m_StoryPrefList = new List<UnityEngine.GameObject>();
        m_StoryMastList = new List<StoryMast>();

        var storyMastList = MasterDBManager.GetInstance().m_StoryMast.item;
        for (int i = 0; i < storyMastList.Count; ++i)
        {
            var mast = storyMastList[i];

            // storyID indexes m_StoryInfoBuf, so the serialized array needs an entry for every
            // storyID in the table.
            var pref = m_StoryInfoBuf[mast.storyID].prefab;
            m_StoryPrefList.Add(pref);

            m_StoryMastList.Add(mast);
        }

        m_StoryLocalTextTagList = new List<List<string>>();

        for (int i = 0; i < storyMastList.Count; ++i)
        {
            var str = storyMastList[i].localTegTextList;
            // A row such as "A, B" becomes ["A","B"]; every space is removed, including any inside
            // a tag.
            var strList = str.Split(','); // カンマで区切る
            var textList = new List<string>();
            for (int j = 0; j < strList.Length; ++j)
            {
                // スペースを削る
                string txt = strList[j].Replace(" ", string.Empty);
                textList.Add(txt);
            }

            m_StoryLocalTextTagList.Add(textList);
        }
    }

    public static GameObject GetStoryPrefab(StoryID id)
    {
        // Out-of-range IDs return null instead of indexing the list.
        if ((id < 0) || (id >= StoryID.NUM)) { return null; }

        return Singleton<StoryManager>.GetInstance().m_StoryPrefList[(int)id];
    }

    public static GameObject GetStoryPrefabFromAreaID(int area_id, int timing)
    {
        var storyMast = GetStoryMast(area_id, timing);
        if (storyMast == null) { return null; }

        return Singleton<StoryManager>.GetInstance().m_StoryPrefList[storyMast.storyID];
    }

    public static StoryMast GetStoryMast(int area_id, int timing)
    {
        var instance = Singleton<StoryManager>.GetInstance();
        // Returns the first row matching both area and timing, or null when none does.
        return instance.m_StoryMastList.Find(x => (x.areaID == area_id) && (x.storyTiming == timing));
    }

    /// <summary>
    /// Returns false when the stage or a matching story row is missing. Timing 0 passes only for
    /// stage 1 or when the previous stage is in the preceding area. Timing 1 passes only when there
    /// is no next stage or it is in the following area. For example, with stages 4 and 5 in areas 1
    /// and 2, HasStory(5,0) and HasStory(4,1) can be true.
    /// </summary>
    public static bool HasStory(int stage_id, int timing)
    {
        var stageMast = MasterDBManager.GetStageMast(stage_id);
        if (stageMast == null) { return false; }

        int area_id = stageMast.stageAreaID;

        var storyMast = GetStoryMast(area_id, timing);
        if (storyMast == null) { return false; }

        if (timing == 0 && storyMast.storyTiming == 0)
        {
            if (stage_id == 1) { return true; }

            int prev_stage_id = stage_id - 1;
            var stageMast1 = MasterDBManager.GetStageMast(stage_id);
            var stageMast2 = MasterDBManager.GetStageMast(prev_stage_id);
            if (stageMast2.stageAreaID == (stageMast1.stageAreaID - 1)) { return true; }
        }
        else if (timing == 1 && storyMast.storyTiming == 1)
        {
            int next_stage_id = stage_id + 1;
            var stageMast1 = MasterDBManager.GetStageMast(stage_id);
            var stageMast2 = MasterDBManager.GetStageMast(next_stage_id);
            if (stageMast2 == null) { return true; }
            if (stageMast2.stageAreaID == (stageMast1.stageAreaID + 1)) { return true; }
        }
        return false;
    }
    public static int GetMaxAnimNum(int area_id, int timing)
    {
        // Returns -1 when no story row exists for that area and timing.
        if (GetStoryMast(area_id, timing) == null) { return -1; }

        var storyMast = GetStoryMast(area_id, timing);

        return Singleton<StoryManager>.GetInstance().m_StoryInfoBuf[storyMast.storyID].maxAnimNum;
    }

    public static int GetMaxAnimNum(StoryID story_id)
    {
        if ((story_id < 0) || (story_id >= StoryID.NUM)) { return -1; }

        return Singleton<StoryManager>.GetInstance().m_StoryInfoBuf[(int)story_id].maxAnimNum;
    }

    public static string GetAnimaStateName(int area_id, int timing, int anim_count)
    {
        if (GetStoryMast(area_id, timing) == null) { return string.Empty; }

        var storyPref = GetStoryPrefabFromAreaID(area_id, timing);

        string animaStateName = string.Empty;

        // A step at or past maxAnimNum maps to "story_out"; otherwise the name is built from the
        // prefab name, e.g. "P_2_in".
        if (anim_count >= GetMaxAnimNum(area_id, timing))
        {
            animaStateName = "story_out";
        }
        else
        {
            animaStateName = storyPref.name + "_" + anim_count + "_in";
        }
        
        return animaStateName;
    }

    public static string GetAnimaStateName(StoryID story_id, int anim_count)
    {
        if ((story_id < 0) || (story_id >= StoryID.NUM)) { return string.Empty; }

        var storyPref = GetStoryPrefab(story_id);

        string animaStateName = string.Empty;

        if (anim_count >= GetMaxAnimNum(story_id))
        {
            animaStateName = "story_out";
        }
        else
        {
            animaStateName = storyPref.name + "_" + anim_count + "_in";
        }

        return animaStateName;
    }

    public static string GetLocalText(StoryID id, int anim_count)
    {
        string text = string.Empty;
        string tag = Singleton<StoryManager>.GetInstance().GetLocalTextTag(id, anim_count);
        // Empty when the story has no tag for that step; SetLocalText then falls back to
        // placeholder text.
        if (string.IsNullOrEmpty(tag)) { return text; }

        text = MasterDBManager.GetLocalText(tag);
        return text;
    }

    private string GetLocalTextTag(StoryID id, int anim_count)
    {
        string text = string.Empty;
        // Rows are indexed by master-table position using the StoryID cast to int; IDs past the
        // rows and steps past the tags yield an empty string.
        if ((int)id >= m_StoryLocalTextTagList.Count) { return text; }

        var list = m_StoryLocalTextTagList[(int)id];
        if (list == null) { return text; }

        if (anim_count >= list.Count) { return text; }
        text = list[anim_count];
        return text;
    }
}
