///<summary>
/// 定数を管理するクラス
/// マスターデータや外部から設定される定数などを管理する
///</summary>
using UnityEngine;
using System;
using System.Collections.Generic;


//----------------------------------------------------------------
/// <summary>
/// BGM情報
/// </summary>
[System.Serializable]
public class SoundBGMMast
{
    /// <summary>タグ</summary>
    public string tag;
    /// <summary>ファイル名</summary>
    public string fileName;
}
/// <summary>
/// BGM情報
/// </summary>
[System.Serializable]
public class SoundBGMMastContainer
{
    /// <summary>指定可能なマスタ一覧</summary>
    public List<SoundBGMMast> item;
}

//----------------------------------------------------------------
/// <summary>
/// SE情報
/// </summary>
[System.Serializable]
public class SoundSEMast
{
    /// <summary>タグ</summary>
    public string tag;
    /// <summary>ファイル名</summary>
    public string fileName;
}
/// <summary>
/// SE情報
/// </summary>
[System.Serializable]
public class SoundSEMastContainer
{
    /// <summary>指定可能なマスタ一覧</summary>
    public List<SoundSEMast> item;
}

//----------------------------------------------------------------
/// <summary>
/// ステージエリア情報
/// </summary>
[System.Serializable]
public class StageAreaMast
{
    /// <summary>エリアID</summary>
    public int stageAreaID;
    /// <summary>文様</summary>
    public int motifType;
    /// <summary>次エリア解禁に必要な数</summary>
    public int openCompleteNum;
}
/// <summary>
/// ステージエリア情報
/// </summary>
[System.Serializable]
public class StageAreaMastContainer
{
    /// <summary>指定可能なマスタ一覧</summary>
    public List<StageAreaMast> item;
}

//----------------------------------------------------------------
/// <summary>
/// ステージ情報
/// </summary>
[System.Serializable]
public class StageMast
{
    /// <summary>ステージID</summary>
    public int stageID;
    /// <summary>エリアID</summary>
    public int stageAreaID;
    /// <summary>目標クリアタイム</summary>
    public int targetSec;
    /// <summary>重力変化を使って良いか</summary>
    public int useChangeGravity;
}
/// <summary>
/// ステージ情報
/// </summary>
[System.Serializable]
public class StageMastContainer
{
    /// <summary>指定可能なマスタ一覧</summary>
    public List<StageMast> item;
}

//----------------------------------------------------------------
/// <summary>
/// ストーリー情報
/// </summary>
[System.Serializable]
public class StoryMast
{
    /// <summary>
    /// Each row is read from the StoryMast text asset by LoadAll; storyTiming and localTegTextList
    /// are stored as given and nothing in this class reads them.
    /// </summary>
    public int areaID;
    public int storyID;
    public int storyTiming;
    public string localTegTextList;
}
/// <summary>
/// ストーリー情報
/// </summary>
[System.Serializable]
public class StoryMastContainer
{
    /// <summary>
    /// JsonUtility cannot take a bare JSON array as its root, so each master file wraps its rows in
    /// an object whose list field is named item, and the JSON key must match that name exactly.
    /// </summary>
    public List<StoryMast> item;
}

//================================================================
public class MasterDBManager : Singleton<MasterDBManager> {

    /// <summary>ローカライズテキスト情報</summary>
    public LocalTextMastContainer m_LocalTextMast;
    /// <summary>BGM</summary>
    public SoundBGMMastContainer m_SoundBGMMast;
    /// <summary>SE</summary>
    public SoundSEMastContainer m_SoundSEMast;
    /// <summary>ステージエリア</summary>
    public StageAreaMastContainer m_StageAreaMast;
    /// <summary>ステージ情報</summary>
    public StageMastContainer m_StageMast;
    /// <summary>ストーリー情報</summary>
    public StoryMastContainer m_StoryMast;

    //----------------------------------------------------------------
    /// <summary>
    /// データベースをすべて読み込む
    /// </summary>
    public void LoadAll()
    {
        // Each name maps to the text asset Resources/DB/<name>, and the order of these calls does
        // not matter because no container depends on another while loading.
        m_LocalTextMast     = Load<LocalTextMastContainer>("LocalTextMast");
        m_SoundBGMMast      = Load<SoundBGMMastContainer>("SoundBGMMast");
        m_SoundSEMast       = Load<SoundSEMastContainer>("SoundSEMast");
        m_StageAreaMast     = Load<StageAreaMastContainer>("StageAreaMast");
        m_StageMast         = Load<StageMastContainer>("StageMast");
        m_StoryMast         = Load<StoryMastContainer>("StoryMast");
    }

    //----------------------------------------------------------------
    protected override void Awake()
    {
        // The containers are filled only here, so the static getters below find null containers if
        // they run before this Awake has completed.
        base.Awake();
        DontDestroyOnLoad();

        LoadAll();
    }

    /// <summary>
    /// マスタを読み込み
    /// </summary>
    private T Load<T>(string name)
    {
        // If the asset is missing, Resources.Load returns null and reading its text throws a
        // NullReferenceException, which stops the rest of LoadAll.
        TextAsset textAsset = Resources.Load<TextAsset>(string.Format("DB/{0}", name));
        return JsonUtility.FromJson<T>(textAsset.text);
    }

    //================================================================
    /// <summary>
    /// ローカライズテキスト文字列を取得
    /// </summary>
    static public string GetLocalText(TextTag tag)
    {
        // 範囲外
        if (tag < 0 || tag >= TextTag.Max)
        {
            Debug.LogError("TAG Error: " + tag);
            return string.Empty;
        }

        MasterDBManager inst = GetInstance();
        // The tag is used as a row index, so the rows in LocalTextMast must be in the same order
        // as the TextTag values; for example, the fourth TextTag reads item[3] whatever that row's
        // tag field holds.
        LocalTextMast st = inst.m_LocalTextMast.item[(int)tag];

        // Only a Japanese system language selects textJP; every other language, including unknown
        // ones, gets textEN.
        if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            return st.textJP;
        }
        else
        {
            return st.textEN;
        }
    }
    /// <summary>
    /// ローカライズテキスト文字列を取得
    /// </summary>
    static public string GetLocalText(string tag)
    {
        MasterDBManager inst = GetInstance();

        // Find is a linear search that returns the first row with an equal tag, so if tags are
        // duplicated, rows after the first are never returned.
        LocalTextMast st = inst.m_LocalTextMast.item.Find(x => x.tag == tag);
        if (st == null)
        {
            Debug.LogError("TAG Error: " + tag);
            return string.Empty;
        }

        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return st.textJP;
        }
        else
        {
            return st.textEN;
        }
    }

    //----------------------------------------------------------------
    static public string GetSoundBGMFileName(string tag)
    {
        MasterDBManager inst = GetInstance();
        // A missing tag gives an empty file name rather than null, so callers need to handle an
        // empty string.
        SoundBGMMast st = inst.m_SoundBGMMast.item.Find(x => x.tag == tag);
        if (st == null)
        {
            Debug.LogError("TAG Error: " + tag);
            return string.Empty;
        }

        return st.fileName;
    }
    static public string GetSoundSEFileName(string tag)
    {
        MasterDBManager inst = GetInstance();
        SoundSEMast st = inst.m_SoundSEMast.item.Find(x => x.tag == tag);
        if (st == null)
        {
            Debug.LogError("TAG Error: " + tag);
            return string.Empty;
        }

        return st.fileName;
    }
    //----------------------------------------------------------------
    static public StageAreaMastContainer GetStageAreaMastContainer()
    {
        // This returns the loaded container itself, so any change a caller makes to it is seen by
        // every later lookup.
        return GetInstance().m_StageAreaMast;
    }
    static public StageAreaMast GetStageAreaMast(int id)
    {
        // Returns null when no area row has this ID.
        return GetInstance().m_StageAreaMast.item.Find(x => x.stageAreaID == id);
    }
    /// <summary>
    /// ステージIDの所属エリア情報を取得
    /// </summary>
    static public StageAreaMast GetStageAreaMastFromStageID(int stageID)
    {
        // This is a two-step lookup: the stage row gives its area ID, and that ID is then resolved
        // through GetStageAreaMast, so the result is null if either row is missing.
        StageMast st = GetInstance().m_StageMast.item.Find(x => x.stageID == stageID);
        if (st == null)
        {
            return null;
        }
        return GetStageAreaMast(st.stageAreaID);
    }
    //----------------------------------------------------------------
    static public StageMastContainer GetStageMastContainer()
    {
        return GetInstance().m_StageMast;
    }
    static public StageMast GetStageMast(int id)
    {
        return GetInstance().m_StageMast.item.Find(x => x.stageID == id);
    }
    static public List<StageMast> GetStageMastFromAreaID(int areaID)
    {
        // FindAll builds a new list, so the sort below does not reorder the master data; an area
        // with no stages gives an empty list.
        var list = GetInstance().m_StageMast.item.FindAll(x => x.stageAreaID == areaID);
        // Sorts by ascending stage ID; for example, stages 103, 101 and 102 come back as 101, 102,
        // 103.
        list.Sort((StageMast a, StageMast b) => { return a.stageID - b.stageID; });
        return list;
    }
}
