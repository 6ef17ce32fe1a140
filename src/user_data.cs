/*
 * Stores the remove-ads choice in PlayerPrefs as 1 under one key; a missing key or any other value
 * reads as not removed.
 */
using UnityEngine;

public class user_data
{
    public static user_data Instance = new user_data();
    private const string _REMOVED_ADS_KEY = "removed_ads";

    public void RemoveAds()
    {
        PlayerPrefs.SetInt(_REMOVED_ADS_KEY, 1);
    }

    public bool isRemovedAds()
    {
        return PlayerPrefs.GetInt(_REMOVED_ADS_KEY, 0) == 1;
    }
}
