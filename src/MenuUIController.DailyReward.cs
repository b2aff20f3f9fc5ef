/*
 * Handles a daily login reward saved in PlayerPersistentData.DailyReward as year:month:day:order.
 * When the saved day is before today, CheckDaily advances the order, wrapping to 0 at 6, and opens
 * the reward panel. CollectReward adds that order's coins and saves today's date together with the
 * new order.
 */
using UnityEngine;

public partial class MenuUIController
{
    public GameObject loginRewardPanel;
    public LoginItem[] listLoginItem;
    public int[] listReward;
    private int checkCoin = 0;
    private int checkOrder = 0;
    private void CheckDaily()
    {
        // The time of day is dropped, so only calendar dates are compared.
        System.DateTime dayNow = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        string[] arrDate = playerPersistentData.DailyReward.Split(':');

        // The saved string must have four numeric fields separated by colons; a malformed value
        // throws here.
        int year = int.Parse(arrDate[0]);
        int month = int.Parse(arrDate[1]);
        int date = int.Parse(arrDate[2]);
        int order = int.Parse(arrDate[3]);
        System.DateTime dayLoad = new System.DateTime(year, month, date);
        if (dayLoad < dayNow)
        {
            order++;
            checkOrder = order;
            // For example, saved order 5 becomes 6 and wraps to 0, so the rewards cycle through
            // indices 0 to 5.
            if (checkOrder >= 6)
                checkOrder = 0;

            ShowDailyLoginReward();
        }
    }

    public void OpenGift()
    {
        CheckDaily();
    }

    public void WatchAdsFreeCoin()
    {
        UnityEngine.Events.UnityEvent eFreeCoin = new UnityEngine.Events.UnityEvent();
        eFreeCoin.AddListener(delegate {
            // The integer Random.Range excludes its maximum, so the bonus is 200 to 999 coins.
            playerPersistentData.Coin += Random.Range(200, 1000);
        });
        UnityEngine.Object.FindObjectOfType<GOAD>().ShowRewarded(eFreeCoin);
    }

    public void ShowDailyLoginReward()
    {
        checkCoin = listReward[checkOrder];
        for (int i = 0; i < listLoginItem.Length; i++)
        {
            // Each item receives its own reward, its index and the current order, so it can mark
            // its own state.
            listLoginItem[i].setItem(listReward[i], i, checkOrder);
        }
        menuPanel.SetActive(false);
        loginRewardPanel.SetActive(true);
    }

    public void CollectReward()
    {
        playerPersistentData.Coin += checkCoin;
        string nextDay = System.DateTime.Now.Year + ":" + System.DateTime.Now.Month + ":" + System.DateTime.Now.Day + ":" + checkOrder;
        playerPersistentData.DailyReward = nextDay;
        HideDailyPanel();
    }

    public void HideDailyPanel()
    {
        loginRewardPanel.SetActive(false);
        menuPanel.SetActive(true);
    }

}
