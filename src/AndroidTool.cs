/*
 * Resolves the app's internal and external files directories on Android by asking the current
 * Unity activity through the Java bridge. Each method starts from Application.persistentDataPath
 * and keeps that value if any Java call throws, logging only the exception message, so callers
 * still get a path off-device or on failure.
 */
using UnityEngine;

public static class AndroidTool
{
    public static string GetLocalStorageDir()
    {
        string result = Application.persistentDataPath;
        try
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // getFilesDir returns a java.io.File, and getCanonicalPath turns it into a
                    // string with relative parts and symbolic links resolved.
                    result = activity.Call<AndroidJavaObject>("getFilesDir", new object[0]).Call<string>("getCanonicalPath", new object[0]);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        return result;
    }

    public static string GetExternalStorageDir()
    {
        string result = Application.persistentDataPath;
        try
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Passing a single null as the type argument asks for the root of the
                    // app-specific external files directory rather than a typed subfolder.
                    result = activity.Call<AndroidJavaObject>("getExternalFilesDir", new object[1] { null }).Call<string>("getCanonicalPath", new object[0]);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.Message);
        }
        return result;
    }
}
