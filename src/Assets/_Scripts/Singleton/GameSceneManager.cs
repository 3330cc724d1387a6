///<summary>
/// ゲームのシーン遷移を管理するシングルトンクラス
///</summary>
using UnityEngine;
using UnityEngine.SceneManagement;

//================================================================
public class GameSceneManager : Singleton<GameSceneManager>
{
    /// <summary>
    /// This holds the last asynchronous load and is never reset to null, so after one async load,
    /// IsSceneLoaded depends on that load's progress.
    /// </summary>
    private AsyncOperation      m_AsyncOP;

    /// <summary>遷移状態</summary>
    private State               m_State;
    /// <summary>現在のシーン状態</summary>
    private GameSceneType       m_CurrScene = GameSceneType.Max;
    /// <summary>前回のシーン状態</summary>
    private GameSceneType       m_PrevScene = GameSceneType.Max;
    /// <summary>フェードインするか</summary>
    private bool                m_IsFadeIn  = true;

    /// <summary>
    /// The constructor is empty, and all setup is done in Awake.
    /// </summary>
    public GameSceneManager()
    {
    }

    /// <summary>
    /// During a faded transition the state moves from Out to either In or Wait, and then back to
    /// None; LoadSceneAsync refuses to start while the state is anything other than None.
    /// </summary>
    enum State
    {
        /// <summary>なにもしないアイドリング中</summary>
        None,
        /// <summary>シーン遷移する前にフェードアウト中</summary>
        Out,
        /// <summary>ロード終了待ち</summary>
        Wait,
        /// <summary>シーン遷移した後にフェードイン中</summary>
        In,
    }

    /// <summary>
    /// シーン列挙を番号で扱うやつ
    /// </summary>
    public enum GameSceneType
    {
        /// <summary>
        /// The order of these values is the index into gameSceneName, so each value must sit at the
        /// same position as its scene name.
        /// </summary>
        Boot,
        Title,
        StageSelect,
        Stage,

        /// <summary>
        /// Max is a count and an out-of-range marker, not a scene, and it is the starting value of
        /// both the current and previous scene types.
        /// </summary>
        Max,
    };

    /// <summary>
    /// These strings must match the scene names registered for the build, or SceneManager cannot
    /// load them.
    /// </summary>
    static private readonly string[] gameSceneName = new string[(int)GameSceneType.Max]
    {
        "Boot",
        "Title",
        "StageSelect",
        "Stage",
    };

    //----------------------------------------------------------------
    private static void SetSceneType(GameSceneType type)
    {
        GameSceneManager inst = GetInstance();

        // This runs when a load is requested rather than when it finishes, so during an async load
        // the current scene type already names the scene being loaded.
        inst.m_PrevScene = inst.m_CurrScene;
        inst.m_CurrScene = type;
    }

    //----------------------------------------------------------------
    /// <summary>直前のシーンを取得</summary>
    static public GameSceneType GetPrevSceneType()
    {
        return GetInstance().m_PrevScene;
    }
    /// <summary>現在のシーンを取得</summary>
    static public GameSceneType GetCurrSceneType()
    {
        return GetInstance().m_CurrScene;
    }

    //----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad();

        // Starting in None lets the first LoadSceneAsync call pass its busy check.
        m_State = State.None;
    }

    //----------------------------------------------------------------
    private void Update()
    {
        switch (m_State)
        {
        // Activation waits on two conditions: the fade-out must have finished and the load must be
        // at least 90% done, so the old scene is never swapped out while it is still visible.
        case State.Out:
            // フェードアウトが完了していない場合
            if (!GameFade.IsEnd())
            {
                break;
            }
            // シーンのロードが完全に完了していない場合
            else if (!IsSceneLoaded())
            {
                break;
            }

            // シーン遷移
            ChangeScene();
            // m_IsFadeIn is read at this moment, so calling SetLoadSceneAsyncFadeIn during the
            // fade-out still decides what happens next.
            if (m_IsFadeIn)
            {
                // フェードイン開始
                GameFade.In();
                m_State = State.In;
            }
            else
            {
                // In Wait the screen stays covered by the fade image, and further async loads are
                // refused until fade-in is turned on again.
                m_State = State.Wait;
            }

            break;

        // Wait ends only when SetLoadSceneAsyncFadeIn(true) is called; the fade-in then starts on
        // the next frame.
        case State.Wait:
            // フェードインでなければスキップ
            if (!m_IsFadeIn)
            {
                break;
            }

            // フェードイン開始
            GameFade.In();
            m_State = State.In;

            break;

        // Returning to None here is what allows the next LoadSceneAsync call to succeed.
        case State.In:
            // フェードインが終わっていない場合
            if (!GameFade.IsEnd())
            {
                break;
            }

            // フェードインが終了した
            m_State = State.None;

            break;
        }
    }

    /// <summary>
    /// シーン遷移
    /// </summary>
    /// <param name="type">遷移するシーンタイプ</param>
    /// <returns>遷移することができたか</returns>
    static public bool LoadScene(GameSceneType type)
    {
        // 不正なシーンタイプの可能性
        if(type < 0 || type >= GameSceneType.Max)
        {
            // An out-of-range type returns false before the scene types are changed, so the
            // current and previous scene types stay as they were.
            return false;
        }

        // シーン状態を変更
        SetSceneType(type);

        // シーン遷移
        SceneManager.LoadScene(gameSceneName[(int)type]);
        // This synchronous path does not touch m_State or m_AsyncOP, so an async load that is
        // still pending is left as it is.
        return true;
    }

    /// <summary>
    /// 非同期にシーンを遷移
    /// </summary>
    /// <param name="type">遷移するシーンタイプ</param>
    /// <returns>遷移することができたか</returns>
    static public bool LoadSceneAsync(GameSceneType type)
    {
        // 不正なシーンタイプの可能性
        if (type < 0 || type >= GameSceneType.Max)
        {
            // As in LoadScene, an invalid type changes no state.
            return false;
        }
        // まだシーンの読み込みが完了していない
        else if (!IsSceneLoaded())
        {
            // A previous async load that has not reached 90% blocks this one.
            return false;
        }

        GameSceneManager inst = GetInstance();
        // シーン遷移中
        if (inst.m_State != State.None)
        {
            // A faded transition that is still running also blocks a new load.
            return false;
        }

        // シーン状態を変更
        SetSceneType(type);

        // Called directly rather than through LoadSceneAsyncFade, this leaves the state at None,
        // so the caller has to call ChangeScene itself to activate the scene.
        inst.m_AsyncOP = SceneManager.LoadSceneAsync(gameSceneName[(int)type]);
        // With activation disabled, Unity loads the scene only up to 90% progress and holds it
        // there, which is why IsSceneLoaded treats 0.9 as complete.
        inst.m_AsyncOP.allowSceneActivation = false;
        return true;
    }

    /// <summary>
    /// シーンの読み込みが完了したか
    /// </summary>
    /// <returns>完了したかどうか(90%で完了扱い)</returns>
    static public bool IsSceneLoaded()
    {
        GameSceneManager inst = GetInstance();

        // シーンロード中ではない
        if(inst.m_AsyncOP == null)
        {
            return true;
        }

        // For example, a progress of 0.9 while the scene is held for activation counts as loaded,
        // and so does 1.0 after activation.
        return inst.m_AsyncOP.progress >= 0.9f;
    }
    /// <summary>
    /// シーンを遷移する
    /// </summary>
    static public void ChangeScene()
    {
        GameSceneManager inst = GetInstance();

        // シーンロード中ではない
        if (inst.m_AsyncOP == null)
        {
            // With no async operation there is nothing to activate, so this call does nothing
            // after only synchronous loads.
            return;
        }
        
        // 遷移を開始
        inst.m_AsyncOP.allowSceneActivation = true;
    }

    /// <summary>
    /// フェードアウトからシーン遷移
    /// 遷移終了後フェードインする
    /// </summary>
    static public bool LoadSceneAsyncFade(GameSceneType type)
    {
        // 非同期遷移が可能かチェック
        if (!LoadSceneAsync(type))
        {
            return false;
        }

        // The fade-out and Out state start only after LoadSceneAsync has accepted the request, so
        // a refused request leaves the screen and the BGM untouched.
        GameFade.Out(GameFade.DEFAULT_FADE_SEC);
        // Setting Out here is what lets Update run the fade-out, activation and fade-in sequence.
        GetInstance().m_State = State.Out;

        // BGMをフェードアウト
        SoundManager.StopBGM(SoundBGMPlayer.FADE_SEC);

        return true;
    }
    /// <summary>
    /// フェードインするかどうか
    /// </summary>
    static public void SetLoadSceneAsyncFadeIn(bool tf)
    {
        // This value is kept across transitions until it is set again, and it is read both when
        // the fade-out ends and while waiting in Wait.
        GetInstance().m_IsFadeIn = tf;
    }
}
