using System;
using UnityEngine;

/// <summary>
/// Singleton kept across scenes over the player's saved state: settings, coins, the daily reward,
/// owned items and best scores, all in PlayerPrefs.
/// </summary>
public class PlayerPersistentData : PersistentSingleton<PlayerPersistentData>
{
    public event Action<int> OnCoinChange;

    void Awake()
    {
        KeepFirst();
    }

    public bool Sound
    {
        get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
        set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
    }

    public bool Slow
    {
        get { return PlayerPrefs.GetInt("Slow", 1) == 1; }
        set { PlayerPrefs.SetInt("Slow", value ? 1 : 0); }
    }

    public int Coin
    {
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set
        {
            PlayerPrefs.SetInt("Coin", value);
            if (OnCoinChange != null) OnCoinChange(value);
        }
    }

    /// <summary>
    /// "year:month:day:order" of the last claim. The default lies in the past with order 5, so the
    /// first launch offers slot 0.
    /// </summary>
    public string DailyReward
    {
        get { return PlayerPrefs.GetString("DailyReward", "2000:1:1:5"); }
        set { PlayerPrefs.SetString("DailyReward", value); }
    }

    public int CanShowAd
    {
        get { return PlayerPrefs.GetInt("CanShowAd", 1); }
        set { PlayerPrefs.SetInt("CanShowAd", value); }
    }

    /// <summary>
    /// Ownership is stored under the item string, e.g. LEVEL3 or KIT2.
    /// </summary>
    public bool hasShopItem(string itemString, int id)
    {
        return PlayerPrefs.GetInt(itemString, 0) == 1;
    }

    public void unlockItem(string itemString)
    {
        PlayerPrefs.SetInt(itemString, 1);
    }

    /// <summary>
    /// Takes the price and returns true only when the coins cover it; otherwise nothing is taken.
    /// </summary>
    public bool checkBuy(int price)
    {
        if (Coin < price)
        {
            return false;
        }
        Coin -= price;
        return true;
    }

    public long getBestScore(int levelID)
    {
        return long.Parse(PlayerPrefs.GetString("BestScore" + levelID, "0"));
    }

    /// <summary>
    /// Stores the score and returns true only when it beats the best so far.
    /// </summary>
    public bool setBestScore(int levelID, long score)
    {
        if (score <= getBestScore(levelID))
        {
            return false;
        }
        PlayerPrefs.SetString("BestScore" + levelID, score.ToString());
        return true;
    }
}
