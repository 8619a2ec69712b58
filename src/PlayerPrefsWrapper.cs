/*
 * A thin static layer over Unity PlayerPrefs in which each setter saves immediately, while getters
 * read with a caller-supplied default.
 */
using UnityEngine;

public static class PlayerPrefsWrapper
{

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        // Saving on each set keeps the value even if the app stops soon after.
        PlayerPrefs.Save();
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

	public static void DeleteAll()
	{
		// Clears every key. Values already cached in PersistedData's nullable fields stay as they
		// were.
		PlayerPrefs.DeleteAll();
	}

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
