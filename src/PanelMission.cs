/*
 * Fills and slides in a panel for an unlock mission. The description is the mission's ToString,
 * and the reward line names the item or level whose id equals unlockSID in the matching
 * GameFlowData list, or a coin amount otherwise. Completed missions get a colored reward and a
 * tick. TweenBack slides the panel out 2.5 seconds later, and ShowMission cancels that pending
 * call so a fresh show stays in.
 */
using UnityEngine;

public class PanelMission : MonoBehaviour
{
    public TweenPosition tweener;
    public UILabel lbDesc, lbReward;
    public GameObject tickicon;

    public void ShowMission(UnlockMission um) {
        lbDesc.text = um.ToString();

        InstantiateObject[] instObj = null;
        Level[] levelObj = null;    
        switch (um.unlockType) {
            case SHOP_TYPE.DOLL:
                instObj = GameFlowData.instance.dollPoolPrefab;
                break;
            case SHOP_TYPE.VEHICLE:
                instObj = GameFlowData.instance.vehiclePoolPrefab;
                break;
            case SHOP_TYPE.KIT:
                instObj = GameFlowData.instance.kitPoolPrefab;
                break;
            case SHOP_TYPE.PROP:
                instObj = GameFlowData.instance.propPoolPrefab;
                break;
            case SHOP_TYPE.LEVEL:
                levelObj = GameFlowData.instance.levelList;
                break;
            case SHOP_TYPE.COIN:
                break;
        }               

        string rewardText = GameFlowData.instance.selectedLangpack["rewardtext"].Value + ":";

        // Every entry with a matching id is appended, not only the first.
        if (instObj != null) {
            foreach (InstantiateObject item in instObj) {
                if (item.id == um.unlockSID) {
                    rewardText += item.itemName;
                }
            }
        } else if (levelObj != null) {
            foreach (Level level in levelObj) {
                if (level.levelID == um.unlockSID) {
                    rewardText += " " + level.levelName;
                }
            }
        } else {
            // COIN, or any type without a case, leaves both arrays null and shows unlockSID as the
            // coin count.
            rewardText += um.unlockSID + " " + GameFlowData.instance.selectedLangpack["coinamount"].Value;
        }
        lbReward.text = rewardText;

        if (um.doneMission) {
            lbReward.color = new Color32(50, 187, 143, 255);
            tickicon.SetActive(true);
        } else {
            lbReward.color = new Color32(50, 50, 50, 255);
            tickicon.SetActive(false);            
        }

        CancelInvoke();
        tweener.PlayForward();
    }

    private void realTween() {
        tweener.PlayReverse();
    }

    public void TweenBack() {
        CancelInvoke();
        // Calling it again restarts the 2.5 second delay.
        Invoke("realTween", 2.5f);
    }
}
