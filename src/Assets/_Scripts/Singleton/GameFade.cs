///<summary>
/// フェードを管理するシングルトンクラス
///</summary>
using UnityEngine;
using UnityEngine.UI;

//================================================================
public class GameFade : Singleton<GameFade>
{
    /// <summary>デフォルトのフェード秒数</summary>
    public const float DEFAULT_FADE_SEC = 0.25f;

    /// <summary>
    /// The fade length is set on each In or Out call through Init, and Update then advances this
    /// timer only while a fade is running.
    /// </summary>
    private CommonTimer m_Timer;
    private FadeType m_Type;
    /// <summary>
    /// This is the full-screen image from the fade canvas prefab; every access goes through the
    /// null-checked helpers, so a prefab without an Image makes fades do nothing instead of
    /// throwing.
    /// </summary>
    private Image m_Image;

    public GameFade()
    {

    }

    /// <summary>フェード状態</summary>
    private enum FadeType
    {
        None,
        In,
        Out,
    }

    /// <summary>フェードの色(アルファ含まず)</summary>
    private Color fadeColor
    {
        // With no image, the getter reports black so that the alpha arithmetic in Update still has
        // a colour to work on.
        get
        {
            // Imageがnull
            if (m_Image == null)
            {
                return Color.black;
            }

            return m_Image.color;
        }
        set
        {
            // Imageがnull
            if (m_Image == null)
            {
                return;
            }

            m_Image.color = value;
        }
    }

    /// <summary>
    /// フェード仕様画像を設定
    /// </summary>
    private void SetFadeActive(bool tf)
    {
        // Imageがnull
        if (m_Image == null)
        {
            return;
        }

        m_Image.gameObject.SetActive(tf);
    }

    //----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad();

        // フェード状態初期化
        m_Type  = FadeType.None;
        // The timer has to exist before the first Update, because IsEnd is read through it even
        // when no fade has started yet.
        m_Timer = new CommonTimer();

        // フェード用Image作成
        GameObject obj = Resources.Load<GameObject>("Game/GameFadeCanvas");
        // The canvas is created as a child of this object, so it survives scene loads together
        // with the manager.
        GameObject instance = Util.Instantiate(obj, transform);
        // Passing true also finds an Image that is inactive in the prefab.
        m_Image = instance.GetComponentInChildren<Image>(true);

        // 初期は非表示
        SetFadeActive(false);
    }

    //----------------------------------------------------------------
    private void Update()
    {
        // 更新処理なし
        if(m_Type == FadeType.None)
        {
            return;
        }

        // タイマー
        m_Timer.Update();

        // 徐々に透明になる
        Color col = fadeColor;
        if(m_Type == FadeType.In)
        {
            // During a fade-in, alpha follows GetInvNrmSec, and during a fade-out, GetNrmSec; the
            // RGB channels are left as they are.
            col.a = m_Timer.GetInvNrmSec();
        }
        // 徐々に黒くなる
        else if(m_Type == FadeType.Out)
        {
            col.a = m_Timer.GetNrmSec();
        }
        // When the timer ends, the image is hidden after a fade-in but stays active after a
        // fade-out, so the screen remains covered until the next In call.
        fadeColor = col;

        // 終了したとき
        if (m_Timer.IsEnd())
        {
            // フェードインしたとき
            SetFadeActive(m_Type != FadeType.In);

            // フェード終了
            m_Type = FadeType.None;
        }
    }

    //================================================================
    /// <summary>
    /// フェードイン開始
    /// </summary>
    static public void In(float sec = DEFAULT_FADE_SEC)
    {
        GameFade fade = GetInstance();

        // フェードタイマーを初期化
        fade.m_Timer.Init(sec);

        // 初期は不透明
        Color col = fade.fadeColor;
        // Alpha is forced to fully opaque here so that the fade-in starts from a covered screen
        // whatever state the previous fade left behind.
        col.a = 1;
        fade.fadeColor = col;

        // フェード開始
        fade.m_Type = FadeType.In;
        fade.SetFadeActive(true);
    }
    /// <summary>
    /// フェードアウト開始
    /// </summary>
    static public void Out(float sec = DEFAULT_FADE_SEC)
    {
        GameFade fade = GetInstance();

        // フェードタイマーを初期化
        fade.m_Timer.Init(sec);

        // 初期は透明
        Color col = fade.fadeColor;
        // Alpha is forced to zero so that the fade-out starts from fully transparent.
        col.a = 0;
        fade.fadeColor = col;

        // フェード開始
        fade.m_Type = FadeType.Out;
        fade.SetFadeActive(true);
    }

    /// <summary>
    /// フェードが終了したか
    /// </summary>
    static public bool IsEnd()
    {
        GameFade fade = GetInstance();
        // This reports only the timer, so it is also true after a fade has finished and the type
        // has gone back to None.
        return fade.m_Timer.IsEnd();
    }

    /// <summary>
    /// フェード色を設定
    /// </summary>
    static public void SetFadeColor(Color col)
    {
        GameFade fade = GetInstance();
        // Any alpha in col lasts only until the next Update, In or Out call writes alpha again;
        // only the RGB value persists.
        fade.fadeColor = col;
    }


}
