///<summary>
/// シングルトンの基底クラス
/// シーン上にある唯一のインスタンスを取得できるようにする
///</summary>
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    /// <summary>
    /// インスタンスを取得(存在しない場合はnull)
    /// </summary>
    static public T GetInstance()
    {
        return m_Instance;
    }

    //----------------------------------------------------------------
    protected virtual void Awake()
    {
        // Each Awake overwrites the instance, so with two in the scene the one that awoke last
        // wins. Subclasses that override Awake must call base.Awake to register.
        m_Instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        // 自分が登録されているときだけ解除
        if (m_Instance == this)
        {
            // The check keeps a destroyed duplicate from clearing the instance that replaced it.
            m_Instance = null;
        }
    }

    /// <summary>
    /// シーン切り替えで破棄されないようにする
    /// </summary>
    protected void DontDestroyOnLoad()
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
