/*
 * Fills one achievement row from a GameAchievement record: description, reward, icon, a progress
 * bar, and a button whose text, sprite and clickability depend on the record's state. TakePrize
 * claims the reward through GameFlowData and leaves the row in its finished look.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
    private int id;
    public UILabel lbDesc, lbButton, lbPrize;
    public UISprite sprIcon;
    public Collider buttonCol;
    public UI2DSprite prog;
    public UISprite achiButton;
    public void SetItem(GameAchievement gAchie)
    {

        this.id = gAchie.achieID;

        lbDesc.text = gAchie.detailDesc;
        lbPrize.text = gAchie.achieReward + "";
        sprIcon.spriteName = "achie" + gAchie.achieID;
        sprIcon.MakePixelPerfect();
        // State 0 shows progress as a count with the button disabled, 1 enables it for collecting,
        // 2 shows it finished; any other value leaves the button as it was.
        switch (gAchie.currentState) {
            case 0:
                lbButton.text = gAchie.currentPlayingAmount + "/" + gAchie.achieAmount;
                achiButton.spriteName = "btn_xam";
                buttonCol.enabled = false;
                break;
            case 1:
                lbButton.text = GameFlowData.instance.selectedLangpack["collect"].Value;
                achiButton.spriteName = "btn_xanh_duong";
                buttonCol.enabled = true;
                break;
            case 2:
                lbButton.text = GameFlowData.instance.selectedLangpack["completed"].Value;
                achiButton.spriteName = "btn_xanh_duong";
                buttonCol.enabled = false;
                break;
        }

        // The progress fraction, clamped to 0..1, scales a 384-wide bar: 3 of 8 gives 0.375 and a
        // width of 144.
        float percent = Mathf.Clamp((float)gAchie.currentPlayingAmount / gAchie.achieAmount, 0f, 1f);
        prog.width = Mathf.RoundToInt(percent * 384);
        transform.localScale = Vector3.one;
    }

    

    /// <summary>
    /// Uses the id stored by SetItem, so SetItem must run first; the collider is then disabled so
    /// this row cannot claim again.
    /// </summary>
    public void TakePrize() {
        GameFlowData.instance.TakeAchievement(id);
        lbButton.text = GameFlowData.instance.selectedLangpack["completed"].Value;
        achiButton.spriteName = "btn_xanh_duong";
        buttonCol.enabled = false;
    }

}
