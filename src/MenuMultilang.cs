/*
 * Fills the main-menu labels with text from a JSON language pack, using one fixed key for each
 * label.
 */
using UnityEngine;
using SimpleJSON;

public class MenuMultilang : MonoBehaviour
{
    public UILabel lbtap, lbshopcoin,
                        lbtitledaily, lbtitleachie, lbearnedachie,
                        lbtitleselectmap,
                        lbchar, lbveh, lbkit, lbprop;

    /// <summary>
    /// Every key has to be present in the pack.
    /// </summary>
    public void ChangeLanguage(JSONNode langpack)
    {
        // Each call overwrites all ten label texts. MenuUIController calls this method in Start
        // with GameFlowData's selected pack, so the keys read here must exist in every pack it can
        // select.
        lbtap.text = langpack["taptostart"].Value;
        lbshopcoin.text = langpack["shopcoin"].Value;

        lbtitledaily.text = langpack["dailyloginreward"].Value;
        lbtitleachie.text = langpack["achievements"].Value;
        lbearnedachie.text = langpack["achievementsearned"].Value;

        lbtitleselectmap.text = langpack["selectlevel"].Value;

        lbchar.text = langpack["doll"].Value;
        lbveh.text = langpack["vehicle"].Value;
        lbkit.text = langpack["kit"].Value;

        lbprop.text = langpack["prop"].Value;

    }
}
