using UnityEngine;

/// <summary>
/// The saved settings.
/// </summary>
public static class DB
{
    public static bool IsMuted()
    {
        return PlayerPrefs.GetInt("Muted", 0) == 1;
    }
}
