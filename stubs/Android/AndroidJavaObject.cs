// Stand-in for Unity's Android Java bridge: the activity's files folders are the data folder and <data folder>/external; other calls are printed, nothing throws.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className, path;

		/// <summary>
		/// Internal here, unlike Unity's public constructor, which creates a Java object of the
		/// named class.
		/// </summary>
		internal AndroidJavaObject(string className, string path)
		{
			this.className = className;
			this.path = path;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result = null;
			if (methodName == "getFilesDir") result = Folder(Application.persistentDataPath);
			else if (methodName == "getExternalFilesDir") result = Folder(Path.Combine(Application.persistentDataPath, "external"));
			else if (methodName == "getCanonicalPath" && path != null) result = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
			else Print(methodName, args);
			return result is T ? (T)result : default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			object result = null;
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") result = new AndroidJavaObject("android.app.Activity", null);
			else Print(fieldName, null);
			return result is T ? (T)result : default(T);
		}

		public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }

		/// <summary>
		/// Releases nothing, unlike Unity, whose Dispose frees the reference to the Java object.
		/// </summary>
		public void Dispose() { }

		static AndroidJavaObject Folder(string dir)
		{
			Directory.CreateDirectory(dir);
			return new AndroidJavaObject("java.io.File", dir);
		}

		void Print(string member, object[] args)
		{
			string list = args == null ? "" : "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
			Debug.Log("AndroidJava: " + className + "." + member + list);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null) { }
	}
}
