///<summary>
/// UIプレハブのルートに付けるクラス
/// 子のボタン押下をボタン名で通知する
///</summary>
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UISetupObject : MonoBehaviour
{
    /// <summary>UIのルート(未設定なら自分自身)</summary>
    [SerializeField]
    private GameObject m_UIObject;

    /// <summary>
    /// すべての子ボタン(非アクティブ含む)に、押されたボタン名を渡すコールバックを設定
    /// (名前末尾の"_btn"は除く 例: ok_btn → ok)
    /// </summary>
    public void SetOnClickButton(UnityAction<string> onClick)
    {
        if (onClick == null)
        {
            return;
        }

        // Passing true includes inactive children, so hidden buttons get the listener too. Each
        // call adds another listener, so calling this twice makes one press fire onClick twice.
        Button[] buttons = GetComponentsInChildren<Button>(true);
        for (int i = 0; i < buttons.Length; ++i)
        {
            // Replace removes every occurrence, not only a suffix: "a_btn_btn" becomes "a". The
            // local is declared inside the loop, so each lambda keeps its own button's name.
            string buttonName = buttons[i].gameObject.name.Replace("_btn", string.Empty);
            buttons[i].onClick.AddListener(() => onClick(buttonName));
        }
    }

    /// <summary>
    /// UIのルートを取得
    /// </summary>
    public GameObject GetUIObject()
    {
        return (m_UIObject != null) ? m_UIObject : gameObject;
    }

    /// <summary>
    /// パス指定で子のGameObjectを取得(見つからなければnull)
    /// </summary>
    public GameObject Find(string path)
    {
        Transform t = transform.Find(path);
        return (t != null) ? t.gameObject : null;
    }
}
