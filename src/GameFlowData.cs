using UnityEngine;
using SimpleJSON;

/// <summary>
/// Singleton kept across scenes: the prefab pools, the level chosen in the menu, the language pack
/// and the achievements.
/// </summary>
public class GameFlowData : PersistentSingleton<GameFlowData>
{
    public Doll[] dollPoolPrefab;
    public Vehicle[] vehiclePoolPrefab;
    public Kit[] kitPoolPrefab;
    public Prop[] propPoolPrefab;
    public Level[] levelList;
    public Level levelPrefab;
    public bool loadLevelsList;
    public int simulateCount;

    public JSONNode selectedLangpack;
    public GameAchievement[] achievementPool;

    void Awake()
    {
        if (!KeepFirst())
        {
            return;
        }
        selectedLangpack = JSON.Parse(Resources.Load<TextAsset>("langpack_en").text);

        // One achievement for each ID that GameController.endGame updates, in the achieDesc order.
        achievementPool = new GameAchievement[] {
            new GameAchievement(0, 50, 500, "achie0"),
            new GameAchievement(1, 100000, 1000, "achie1"),
            new GameAchievement(2, 100, 500, "achie2"),
            new GameAchievement(3, 30, 500, "achie3"),
            new GameAchievement(4, 60, 500, "achie4"),
            new GameAchievement(5, 20, 500, "achie5"),
            new GameAchievement(6, 20, 500, "achie6")
        };
    }

    GameAchievement findAchievement(int id)
    {
        foreach (GameAchievement ach in achievementPool)
        {
            if (ach.achieID == id)
            {
                return ach;
            }
        }
        return null;
    }

    public void UpdateAchievement(int id, long amount)
    {
        findAchievement(id).UpdateAchievement(amount);
    }

    /// <summary>
    /// Counts every achievement that is reached, collected or not.
    /// </summary>
    public int CountComplete()
    {
        int count = 0;
        foreach (GameAchievement ach in achievementPool)
        {
            if (ach.currentState != 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Pays a reached achievement once; one not reached or already collected gives nothing.
    /// </summary>
    public void TakeAchievement(int id)
    {
        GameAchievement ach = findAchievement(id);
        if (ach.currentState == 1)
        {
            ach.TakeReward();
        }
    }
}
