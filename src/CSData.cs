using UnityEngine;

/// <summary>
/// The player's config as Player.LoadConfig reads it from PlayerPrefs.
/// </summary>
public class CSData
{
    public int SignDay = PlayerPrefs.GetInt("SignDay");
    public string lastSignTime = PlayerPrefs.GetString("lastSignTime");
    public string GameFirstTime = PlayerPrefs.GetString("GameFirstTime");
}
