///<summary>
/// ゲーム中の時間を管理するクラス
/// BulletTimeが可能なように作る
///</summary>
using UnityEngine;


/// <summary>
/// Every member passes straight through to UnityEngine.Time. Scaled values follow timeScale; the
/// unscaled ones ignore it.
/// </summary>
public static class GameTime
{
    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float time
    {
        get { return Time.time; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float fixedTime
    {
        get { return Time.fixedTime; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float fixedDeltaTime
    {
        get { return Time.fixedDeltaTime; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float timeScale
    {
        get { return Time.timeScale; }
        // Writes the global Time.timeScale, so it affects every script. At 0, time, deltaTime and
        // FixedUpdate stop.
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float unscaledTime
    {
        get { return Time.unscaledTime; }
    }

    /// <summary>
    /// Timeをラップ化したクラス
    /// </summary>
    public static float unscaledDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
