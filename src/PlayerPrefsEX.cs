using UnityEngine;

/// <summary>
/// Bool values kept in PlayerPrefs as 0 or 1.
/// </summary>
public static class PlayerPrefsEX
{
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
