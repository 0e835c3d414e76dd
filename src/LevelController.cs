using UnityEngine;

public class LevelController
{
	/// <summary>
	/// One value per level and index (0 unlocked, 1 stars, 2 record score, 3 completed), kept in
	/// PlayerPrefs; a value never set reads 0.
	/// </summary>
	public static int GetLevelData(int level, int index)
	{
		return PlayerPrefs.GetInt(Key(level, index));
	}

	public static void SetLevelData(int level, int value, int index)
	{
		PlayerPrefs.SetInt(Key(level, index), value);
		PlayerPrefs.Save();
	}

	static string Key(int level, int index)
	{
		return "LEVEL_" + level + "_" + index;
	}

	public static void LoadLevel(int i)
	{
		Application.LoadLevel(i);
	}

	public static void ReloadLevel()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public static void LoadNextLevel()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
