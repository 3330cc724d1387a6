///<summary>
/// ログ出力を行わないDebugクラス
/// UnityEngine.Debugの代わりに使われる
///</summary>
using UnityEngine;

/// <summary>
/// Every method has an empty body, so any call resolved to this class writes nothing and returns at
/// once. Each overload has the same message, context and format parameters as the matching
/// UnityEngine.Debug method.
/// </summary>
public static class Debug
{
    public static void Log(object message)
    {
    }

    public static void Log(object message, Object context)
    {
    }

    public static void LogFormat(string format, params object[] args)
    {
    }

    public static void LogFormat(Object context, string format, params object[] args)
    {
    }

    public static void LogWarning(object message)
    {
    }

    public static void LogWarning(object message, Object context)
    {
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
    }

    public static void LogWarningFormat(Object context, string format, params object[] args)
    {
    }

    /// <summary>
    /// The error overloads are empty as well, so calls that report a missing tag or asset produce
    /// no output.
    /// </summary>
    public static void LogError(object message)
    {
    }

    public static void LogError(object message, Object context)
    {
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
    }

    public static void LogErrorFormat(Object context, string format, params object[] args)
    {
    }
}
