// Stand-in for UnityEngine.SceneManagement and AsyncOperation: a scene is a name; activating one destroys the roots not kept by DontDestroyOnLoad and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string m_Scene;
		internal bool m_Done;
		internal AsyncOperation() { }
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Unity's progress rises while loading; here it stays at 0.9 until ActivatePending runs,
		/// then reads 1.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0.9f; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string m_Name;
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		static Scene s_Active;
		static AsyncOperation s_Pending;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return s_Active; }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return s_Pending = new AsyncOperation { m_Scene = sceneName }; }

		internal static void ActivatePending()
		{
			var op = s_Pending;
			if (op == null || !op.allowSceneActivation) return;
			s_Pending = null;
			foreach (var go in GameObject.s_Scene.ToArray())
				if (go.transform.parent == null && !go.m_DontDestroy) EngineLoop.DestroyNow(go);
			s_Active = new Scene { m_Name = op.m_Scene };
			op.m_Done = true;
			sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
		}
	}
}
