using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Wrapper for Unity SceneManager class to allow easy porting.
/// </summary>
public static class SS_SceneManagerWrapper
{
	public static string LoadedLevelName
	{
		get
		{
			// Only the active scene's name, even when others are additively loaded.
			return SceneManager.GetActiveScene().name;
		}
	}
	
	public static void LoadLevel(string name)
	{
				// Single unloads all currently loaded scenes.
		SceneManager.LoadScene(name, LoadSceneMode.Single);
	}
}
