/*
 * Shows one day of the login reward list: the current day reads today from the language pack and
 * gets its own sprite, other days show their one-based number, and only the current day's collider
 * is enabled, so only it can ask the menu to collect.
 */
using UnityEngine;

public class LoginItem : MonoBehaviour
{
    public UILabel lbDay, lbCoin;
    public UISprite sprName;
    public MenuUIController menu;

    public void setItem(int coin, int day, int today)
    {
        lbDay.text = (day == today) ? GameFlowData.instance.selectedLangpack["today"].Value : (GameFlowData.instance.selectedLangpack["day"].Value + " " + (day + 1));
        lbCoin.text = "+" + coin;
        if (day == today)
        {
            sprName.spriteName = "btn_honfg";
        }
        else
        {
            sprName.spriteName = "btn_xam";
        }

        GetComponent<Collider>().enabled = (day == today);
    }

    public void ClickItem()
    {
        menu.CollectReward();
    }


}
