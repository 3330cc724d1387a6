///<summary>
/// 汎用の便利関数をまとめたクラス
///</summary>
using UnityEngine;
using System;
using System.Collections;

public static class Util
{
    //----------------------------------------------------------------
    /// <summary>
    /// プレハブからGameObjectを生成
    /// </summary>
    static public GameObject Instantiate(UnityEngine.Object prefab)
    {
        // The "as GameObject" cast gives null when prefab is a component: the copy is still made,
        // but the caller gets null.
        return UnityEngine.Object.Instantiate(prefab) as GameObject;
    }
    /// <summary>
    /// プレハブからGameObjectを生成して親を設定(プレハブのローカル座標を保つ)
    /// </summary>
    static public GameObject Instantiate(UnityEngine.Object prefab, Transform parent)
    {
        // Passing false keeps the prefab's local position, rotation and scale under the new parent
        // instead of keeping its world pose.
        return UnityEngine.Object.Instantiate(prefab, parent, false) as GameObject;
    }
    /// <summary>
    /// プレハブからGameObjectを位置と回転を指定して生成
    /// </summary>
    static public GameObject Instantiate(UnityEngine.Object prefab, Vector3 pos, Quaternion rot)
    {
        return UnityEngine.Object.Instantiate(prefab, pos, rot) as GameObject;
    }
    /// <summary>
    /// プレハブからGameObjectを位置と回転と親を指定して生成
    /// </summary>
    static public GameObject Instantiate(UnityEngine.Object prefab, Vector3 pos, Quaternion rot, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, pos, rot, parent) as GameObject;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 子孫すべてから名前で検索(見つからなければnull)
    /// </summary>
    static public Transform Find(Transform root, string name)
    {
        // The search is depth-first: each child is compared, then its whole subtree is searched
        // before the next sibling, so with duplicate names the first one in that order wins. The
        // root itself is never compared.
        foreach (Transform child in root)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// 指定秒数後に処理を実行(StartCoroutineに渡す)
    /// </summary>
    static public IEnumerator DelayMethod(float sec, Action action)
    {
        // Nothing runs unless the enumerator is passed to StartCoroutine; WaitForSeconds counts
        // scaled time.
        yield return new WaitForSeconds(sec);
        action();
    }
    /// <summary>
    /// 指定フレーム後に処理を実行(StartCoroutineに渡す)
    /// </summary>
    static public IEnumerator DelayMethodFrame(int frame, Action action)
    {
        // With frame 0 the action runs at once inside StartCoroutine. With frame 2 the loop yields
        // twice, so the action runs two frames later.
        for (int i = 0; i < frame; ++i)
        {
            yield return null;
        }
        action();
    }

    //----------------------------------------------------------------
    /// <summary>
    /// nullでなければ破棄
    /// </summary>
    static public void SafeDestroy(GameObject obj)
    {
        // Unity's null check also treats an already destroyed object as null. Destroy takes effect
        // at the end of the frame, so obj stays usable until then.
        if (obj != null)
        {
            UnityEngine.Object.Destroy(obj);
        }
    }
}
