// Stand-in for UnityEngine.Debug, used by the stand-in itself (the game has its own silent Debug): log lines go to standard error.
using System;

namespace UnityEngine
{
	internal static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception exception) { Log("Exception: " + exception); }
	}
}
