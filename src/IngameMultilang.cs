/*
 * Holds the in-game UI labels and rewrites all of them from a language pack in one pass.
 * ChangeLanguage reads each label's string from the given JSONNode by a fixed key and assigns it,
 * with no check on the fields.
 */
using UnityEngine;
using SimpleJSON;

public class IngameMultilang : MonoBehaviour
{
    public UILabel lbScore;
    public UILabel lbBest;
    public UILabel lbDismount ;
    public UILabel lbReady ;
    public UILabel lbReset ;
    public UILabel lbClearProp ;
    public UILabel lbPause  ;
    public UILabel lbToMenu ;
    public UILabel lbResume ;
    public UILabel lbeject  ;
    public UILabel lbusekit ;
    public UILabel lbComplete;
    public UILabel lbcoins ;
    public UILabel lbdamage;
    public UILabel lbair;
    public UILabel lbflip;
    public UILabel lbbone;
    public UILabel lbvehicle;
    public UILabel lbdis;
    public UILabel lbagain;
    public UILabel lbtolevel;
    public UILabel lbDoll ;
    public UILabel lbVehicle ;
    public UILabel lbProps ;
    public UILabel lbKit ;
    public UILabel lbPose ;
    

    /// <summary>
    /// Every label field must be assigned, since each is written directly. Keys do not always match
    /// field names: lbComplete reads dismountcomplete, lbdis reads dismemberscore, lbtolevel reads
    /// tolevels and lbPose reads nextpose. Only score and best get a trailing colon appended. A key
    /// missing from the pack yields whatever SimpleJSON returns for an absent node.
    /// </summary>
    public void ChangeLanguage(JSONNode langpack) {
        lbScore.text = langpack["score"].Value + ":";
        lbBest.text = langpack["best"].Value + ":";
        lbDismount.text = langpack["dismount"].Value  ;
        lbReady.text = langpack["ready"].Value  ;
        lbReset.text = langpack["reset"].Value  ;
        lbClearProp.text = langpack["clearprop"].Value  ;
        lbPause.text = langpack["pause"].Value   ;
        lbToMenu.text = langpack["tomenu"].Value  ;
        lbResume.text = langpack["resume"].Value  ;
        lbComplete.text = langpack["dismountcomplete"].Value ;
        lbcoins.text = langpack["coinearned"].Value;
        lbdamage.text = langpack["damagescore"].Value;
        lbair.text = langpack["airtimescore"].Value;
        lbflip.text = langpack["flipscore"].Value;
        lbbone.text = langpack["bonebreakingscore"].Value;
        lbvehicle.text = langpack["vehiclebreakingscore"].Value;
        lbdis.text = langpack["dismemberscore"].Value;
        lbagain.text = langpack["again"].Value;
        lbtolevel.text = langpack["tolevels"].Value ;
        lbeject.text = langpack["eject"].Value   ;
        lbusekit.text = langpack["usekit"].Value  ;
        lbDoll.text = langpack["doll"].Value  ;
        lbVehicle.text = langpack["vehicle"].Value  ;
        lbProps.text = langpack["prop"].Value  ;
        lbKit.text = langpack["kit"].Value  ;
        lbPose.text = langpack["nextpose"].Value  ;
    }
}
