///<summary>
/// ローカライズテキストのマスタ
///</summary>
using System.Collections.Generic;


//----------------------------------------------------------------
/// <summary>
/// ローカライズテキスト情報
/// </summary>
[System.Serializable]
public class LocalTextMast
{
    /// <summary>タグ</summary>
    public string tag;
    /// <summary>日本語テキスト</summary>
    public string textJP;
    /// <summary>英語テキスト</summary>
    public string textEN;
}
/// <summary>
/// ローカライズテキスト情報
/// </summary>
[System.Serializable]
public class LocalTextMastContainer
{
    /// <summary>指定可能なマスタ一覧(TextTagと同じ並び順)</summary>
    public List<LocalTextMast> item;
}
