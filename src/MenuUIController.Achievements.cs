/*
 * Shows the achievements panel. The first time, it creates one AchievementItem for each entry in
 * GameFlowData.achievementPool and keeps them in listAchieItems. Later openings refresh those same
 * items through UpdateAchie. Both paths write the completed count, the percentage and the
 * progress-bar width.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MenuUIController
{
    public GameObject panelAchie;
    public UIScrollView scrollViewAchie;
    public UIGrid gridAchie;
    public AchievementItem achieItemPrefab;
    List<AchievementItem> listAchieItems = new List<AchievementItem>();
    public UILabel comptetedStats;
    public UI2DSprite completedAmount;
    public void ShowAchie()
    {
        menuPanel.SetActive(false);
        panelAchie.SetActive(true);

        int achievedAmount = gameFlowData.CountComplete();
        int maxAchie = gameFlowData.achievementPool.Length;
        // The percentage is completed over total, rounded: for example 3 of 8 gives 37.5, which
        // rounds to 38.
        int per = Mathf.RoundToInt(100f * achievedAmount / maxAchie);

        if (gridAchie.transform.childCount == 0)
        {
            // The translated suffix is appended to the format string itself, so any braces in that
            // text would be read as format items. A typical result is "3/8 (38%)" followed by the
            // pack's text.
            comptetedStats.text = string.Format("{0}/{1} ({2}%)" + gameFlowData.selectedLangpack["achievementsearned"].Value, achievedAmount, maxAchie, per);
            // At 8.2 pixels per percent, the bar is 820 wide at 100%.
            completedAmount.width = (int)(8.2f * per);
            GameAchievement[] achievementList = gameFlowData.achievementPool;
            foreach (GameAchievement ach in achievementList)
            {
                AchievementItem item = Instantiate<AchievementItem>(achieItemPrefab, gridAchie.transform);
                item.SetItem(ach);
                listAchieItems.Add(item);
            }
            gridAchie.Reposition();

        }
        else
        {
            UpdateAchie();
        }
        // Resetting both the position and the clip offset scrolls the list back to its top each
        // time the panel opens.
        scrollViewAchie.transform.localPosition = Vector3.zero;
        scrollViewAchie.panel.clipOffset = Vector2.zero;
    }

    public void UpdateAchie()
    {
        int achievedAmount = gameFlowData.CountComplete();
        int maxAchie = gameFlowData.achievementPool.Length;
        int per = Mathf.RoundToInt(100f * achievedAmount / maxAchie);
        comptetedStats.text = string.Format("{0}/{1} ({2}%)" + gameFlowData.selectedLangpack["achievementsearned"].Value, achievedAmount, maxAchie, per);
        completedAmount.width = (int)(8.2f * per);
        for (int i = 0; i < gameFlowData.achievementPool.Length; i++)
        {
            GameAchievement ach = gameFlowData.achievementPool[i];
            // This expects listAchieItems to match the pool in order and length, as ShowAchie
            // builds it. Called before that build, it would index an empty list.
            listAchieItems[i].SetItem(ach);
        }
    }

    public void HideAchie()
    {
        panelAchie.SetActive(false);
        menuPanel.SetActive(true);
    }
}
