// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject: only the activity's files folder ("files" under persistentDataPath).
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		string m_Path;

		public AndroidJavaObject(string className, params object[] args) { }

		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject("android.app.Activity");
		}

		/// <summary>
		/// Unlike Unity, which calls the Java method, any name but getFilesDir returns m_Path.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "getFilesDir")
				return (T)(object)new AndroidJavaObject("java.io.File") { m_Path = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "files")) };
			return (T)(object)m_Path;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
