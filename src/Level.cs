/*
 * Holds per-level data and manages the level's prop placers and traps. Awake collects the child
 * placers, hides them and tints ground sprites. ResetLevel restores placers, removes leftover
 * arrows and blades, and rearms turrets, showers and boxing objects. UnlockMission counts in
 * PlayerPrefs how many runs beat a score goal, and unlocks a shop item once that count reaches
 * requireTime.
 */
using System;
using UnityEngine;

public class Level : MonoBehaviour
{
	public int levelID;
	public int price;

	/// <summary>
	/// Filled in Awake, so hasPlacers and every placer method depend on Awake having run.
	/// </summary>
	PropPlacer[] placers;
	public Transform noVehicleSpawn;
	public Transform vehicleSpawn;
	public string levelName;
	public UnlockMission specialUnlock;

	public Vector2 xBound;
	public Vector2 yBound;

	public bool hasPlacers { get { return placers.Length > 0; } }

	void Awake()
	{
		placers = GetComponentsInChildren<PropPlacer>();
		hidePropPlacers();

		foreach (Ground ground in GetComponentsInChildren<Ground>())
		{
			SpriteRenderer sr = ground.GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				sr.color = new Color32(75, 76, 78, 255);
			}
		}
	}


	public void ResetLevel()
	{
		// Records whether the reward item is already owned at reset time.
		specialUnlock.doneFromStart = specialUnlock.hasItemUnlocked;

		foreach (PropPlacer placer in placers)
		{
			placer.ResetProp();
		}
		// Arrows and blades are searched for across the whole scene, not only inside this level.
		foreach (Arrow arrow in FindObjectsOfType<Arrow>())
		{
			Destroy(arrow.gameObject);
		}
		foreach (ExplodingBlade blade in FindObjectsOfType<ExplodingBlade>())
		{
			Destroy(blade.gameObject);
		}
        foreach (ArrowTurret arrowTurret in FindObjectsOfType<ArrowTurret>())
        {
            arrowTurret.ResetObject();
        }
        foreach (ArrowShower arrowShower in FindObjectsOfType<ArrowShower>())
		{
			arrowShower.allowShoot();
		}
		foreach (BladeTurret bladeTurret in FindObjectsOfType<BladeTurret>())
		{
			bladeTurret.allowShoot();
		}
		foreach (Boxing boxing in FindObjectsOfType<Boxing>())
		{
			boxing.ResetBoxing();
		}
	}

	public void showPropPlacers()
	{
		foreach (PropPlacer placer in placers)
		{
			placer.Show();
		}
	}

	public void hidePropPlacers()
	{
		foreach (PropPlacer placer in placers)
		{
			placer.Hide();
		}
	}

	/// <summary>
	/// Appends to the camera's list without clearing it.
	/// </summary>
	public void exportPropPlacers(IngameCamera ic)
	{
		foreach (PropPlacer placer in placers)
		{
			ic.loadedPropPlacers.Add(placer.transform);
		}
	}

	public void clearProps()
	{
		foreach (PropPlacer placer in placers)
			placer.RemoveProp();
	}
}


[Serializable]
public class UnlockMission
{
	[HideInInspector] public bool doneFromStart;

	public MissionType missionType;
	public int amount;
	public int requireTime;

	public SHOP_TYPE unlockType;
	public int unlockSID;

	public Action<SHOP_TYPE, int> OnCompleteUnlockMission;

	/// <summary>
	/// Combines type and SID, so each reward keeps its own counter, which PlayerPrefs keeps across
	/// sessions.
	/// </summary>
	string prefKey { get { return "UnlockMission:" + unlockType + ":" + unlockSID; } }
	string itemString { get { return unlockType.ToString() + unlockSID; } }

	public bool hasItemUnlocked
	{
		get
		{
			// Coin rewards are never reported as owned.
			if (unlockType == SHOP_TYPE.COIN) return false;
			return PlayerPersistentData.instance.hasShopItem(itemString, unlockSID);
		}
	}

	public bool doneMission
	{
		get
		{
			// A missing key reads as 0, so a requireTime of 0 counts as done from the start.
			return PlayerPrefs.GetInt(prefKey) >= requireTime;
		}
	}

	public void AddUnlock(long scoreAmount, bool hasVehicle)
	{

		switch (missionType)
		{
			case MissionType.Score:
				// The comparison is strict: a score equal to amount does not count.
				if (scoreAmount > amount)
				{
					Unlock();
				}
				break;
			case MissionType.ScoreWithVehicle:
				if (scoreAmount > amount && hasVehicle)
				{
					Unlock();
				}
				break;
		}
	}

	void Unlock()
	{
		// Each qualifying run adds one. With requireTime 3, the third run unlocks the item and
		// raises OnCompleteUnlockMission, and every later run does so again because the count is
		// still at or above 3.
		int currentpassed = PlayerPrefs.GetInt(prefKey) + 1;
		PlayerPrefs.SetInt(prefKey, currentpassed);

		if (currentpassed >= requireTime)
		{
			PlayerPersistentData.instance.unlockItem(itemString);
			if (OnCompleteUnlockMission != null) OnCompleteUnlockMission(unlockType, unlockSID);
		}
	}

	public override string ToString()
	{
		switch (missionType)
		{
			case MissionType.Score:
				// The language-pack text receives amount and requireTime, and progress such as
				// (1/3) is appended.
				return string.Format(GameFlowData.instance.selectedLangpack["unlockmissionscore"].Value, amount, requireTime) + string.Format(" ({0}/{1})", PlayerPrefs.GetInt(prefKey), requireTime);
			case MissionType.ScoreWithVehicle:
				return string.Format(GameFlowData.instance.selectedLangpack["unlockmissionscorewithvehicle"].Value, amount, requireTime) + string.Format(" ({0}/{1})", PlayerPrefs.GetInt(prefKey), requireTime);
			default:
				return "No Data";
		}
	}
}
