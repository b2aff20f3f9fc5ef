/*
 * Tracks one achievement's progress and claim state, and keeps both in a single PlayerPrefs string
 * under achiePref in the form "amount:state". UpdateAchievement adds to the stored amount while
 * the state is 0, and sets the state to 1 once the amount reaches achieAmount. TakeReward adds
 * achieReward to the player's coins and sets the state to 2. achieDesc picks a localized format
 * string by achieID, and detailDesc fills achieAmount into it.
 */
using System;
using UnityEngine;

[Serializable]
public class GameAchievement {
    public int achieID;
    public int achieAmount;
    public int achieReward;
    public string achiePref;
    public GameAchievement(int achieID, int achieAmount, 
        int achieReward, string achiePref) {
        this.achieID = achieID;
        this.achieAmount = achieAmount;
        this.achieReward = achieReward;
        this.achiePref = achiePref;
    }

    public string achieDesc {
        get {
            switch (achieID) {
                case 0: 
                    return GameFlowData.instance.selectedLangpack["completedismount"].Value;
                case 1: 
                    return GameFlowData.instance.selectedLangpack["scorepoints"].Value;
                case 2: 
                    return GameFlowData.instance.selectedLangpack["breakbonetimes"].Value;
                case 3: 
                    return GameFlowData.instance.selectedLangpack["dismemberparts"].Value;
                case 4: 
                    return GameFlowData.instance.selectedLangpack["onairfor"].Value;
                case 5: 
                    return GameFlowData.instance.selectedLangpack["doflips"].Value;
                case 6: 
                    return GameFlowData.instance.selectedLangpack["breakvehicleparts"].Value;
                case 7: 
                    return GameFlowData.instance.selectedLangpack["earncoins"].Value;
                case 8: 
                    return GameFlowData.instance.selectedLangpack["watchvideostime"].Value;
                case 9: 
                    return GameFlowData.instance.selectedLangpack["purchasecointime"].Value;
            }
            // IDs outside 0 to 9 fall through to this fixed text.
            return "Test Description";
        }
    }
    /// <summary>
    /// The getter parses the part before ':', so a missing key reads as 0 through the "0:0"
    /// default. The setter rewrites the whole string and reads currentState first so the state half
    /// is kept. For example, stored "40:0" set to 55 becomes "55:0".
    /// </summary>
    public long currentPlayingAmount {
        get {
            return long.Parse(PlayerPrefs.GetString(achiePref, "0:0").Split(':')[0]);
        }
        set {
            PlayerPrefs.SetString(achiePref, value + ":" + this.currentState);
        }
    }
    /// <summary>
    /// 0 means progress is still counted, 1 means the target was reached, and 2 means the reward
    /// was taken. The setter keeps the stored amount half unchanged.
    /// </summary>
    public int currentState {
        get {
            return int.Parse(PlayerPrefs.GetString(achiePref, "0:0").Split(':')[1]);
        }
        set {
            PlayerPrefs.SetString(achiePref, currentPlayingAmount + ":" + value);
        }
    }
    public string detailDesc {
        // The fallback text has no placeholder, so string.Format returns it unchanged.
        get { return string.Format(this.achieDesc, achieAmount); }
    }

    public void UpdateAchievement(long amount) {
        // Progress stops counting once the state leaves 0, so the stored amount stays at the first
        // value that met the target.
        if (this.currentState != 0) return;
        this.currentPlayingAmount += amount;
        if (CheckAchievement()) {
            this.currentState = 1;
        }
    }
    bool CheckAchievement() {
        return this.currentPlayingAmount >= achieAmount;
    }
    /// <summary>
    /// Setting state 2 also makes any later UpdateAchievement call return at once.
    /// </summary>
    public void TakeReward() {
        PlayerPersistentData.instance.Coin += this.achieReward;
        this.currentState = 2;
    }
}
