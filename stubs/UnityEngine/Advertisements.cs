// Stand-in for the Unity Ads API (UnityEngine.Advertisements): always ready; Show prints and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool IsReady() { return true; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Console.WriteLine("ad: showing");
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
