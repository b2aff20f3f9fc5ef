/*
 * Drives the main menu. Awake grants the starting items, applies the saved sound and slow settings
 * to the music and button sprites, and opens the level list when GameFlowData.loadLevelsList is
 * set. Start checks the daily reward and applies the language pack. Buying a level follows the
 * shop's pattern: ShowConfirmUnlock checks coins, stores the pending level and calls unlock.
 * LoadLevel resets the time settings, records the chosen level in GameFlowData and starts loading
 * gameplay.
 */
using UnityEngine;

public partial class MenuUIController : MonoBehaviour
{
    private GameFlowData gameFlowData;
    private PlayerPersistentData playerPersistentData;

    public GameObject levelPanel;

    public GameObject menuPanel;

    public UIScrollView levelScrollview;

    public UIGrid levelGrid;

    public LevelItemUI levelItemPrefab;

    private string mString;

    private int mPrice;
    private LevelItemUI mProcessing;

    public AudioSource bgMusic;

    public MenuMultilang menuLang;

    public UISprite sprSound, sprSlow;

    private void Awake()
    {
        gameFlowData = GameFlowData.instance;
        playerPersistentData = PlayerPersistentData.instance;
        // FreeUnlock runs before ShowLevels below, so the first three levels and the first vehicle
        // already count as owned when the list is built.
        FreeUnlock();

        if (playerPersistentData.Sound)
            bgMusic.Play();
        else
            bgMusic.Stop();

        sprSound.spriteName = (playerPersistentData.Sound) ? "btn_tieng_bat" : "btn_tieng_tat";

        sprSlow.spriteName = (playerPersistentData.Slow) ? "btn_oc_sen" : "btn_oc_sen_tat";

        if (gameFlowData.loadLevelsList)
            ShowLevels();
    }

    void Start()
    {
        CheckDaily();
        menuLang.ChangeLanguage(gameFlowData.selectedLangpack);
    }

    private void FreeUnlock()
    {
        // hasShopItem takes a prefix and an id, while unlockItem takes the joined key, such as
        // LEVEL0. Each item is unlocked only when it is missing.
        if (!playerPersistentData.hasShopItem("LEVEL", 0))
            playerPersistentData.unlockItem("LEVEL" + 0);

        if (!playerPersistentData.hasShopItem("LEVEL", 1))
            playerPersistentData.unlockItem("LEVEL" + 1);

        if (!playerPersistentData.hasShopItem("LEVEL", 2))
            playerPersistentData.unlockItem("LEVEL" + 2);

        if (!playerPersistentData.hasShopItem("VEHICLE", 0))
            playerPersistentData.unlockItem("VEHICLE" + 0);
    }

    public void CheckUnlockLevels()
    {
        // lstLevelItem stays null until ShowLevels builds the list, so nothing is rechecked before
        // then.
        if (lstLevelItem != null)
            foreach (LevelItemUI item in lstLevelItem)
            {
                item.ReCheckItem();
            }
    }

    System.Collections.Generic.List<LevelItemUI> lstLevelItem = null;

    public void ShowLevels()
    {
        menuPanel.SetActive(false);
        levelPanel.SetActive(true);
        // Items are built only once. Later openings reuse the existing children, so levelList
        // changes after the first build are not shown.
        if (levelGrid.transform.childCount == 0)
        {

            lstLevelItem = new System.Collections.Generic.List<LevelItemUI>();
            foreach (Level lv in gameFlowData.levelList)
            {
                // A negative price hides a level from the list. Levels priced 0 are still listed,
                // unlike in the shop.
                if (lv.price < 0) continue;
                LevelItemUI item = Instantiate<LevelItemUI>(levelItemPrefab, levelGrid.transform);

                item.setItem(lv.levelID, lv.name, lv.price, this, lv);
                item.transform.localScale = Vector3.one;
                lstLevelItem.Add(item);
            }
            levelGrid.Reposition();
        }
    }

    public void HideLevels()
    {
        menuPanel.SetActive(true);
        levelPanel.SetActive(false);
    }

    public void ShowConfirmUnlock(string mapString, int price, LevelItemUI levelItemUI)
    {
        if (ShopCoinUI.instance.CheckEnoughCoin(price))
        {
            mProcessing = levelItemUI;
            mString = mapString;
            mPrice = price;
            unlock();
        }
    }

    public void HideConfirmUnlock()
    {
    }

    /// <summary>
    /// unlock reads the pending fields set by ShowConfirmUnlock.
    /// </summary>
    public void unlock()
    {
        unlockItem(mString, mPrice, mProcessing);
        HideConfirmUnlock();
    }

    private void unlockItem(string itemString, int price, LevelItemUI mapItemUI)
    {
        if (playerPersistentData.checkBuy(price))
        {
            playerPersistentData.unlockItem(itemString);
            mapItemUI.unlock();
        }
    }

    public void LoadLevel(Level lv)
    {
        // Restores normal speed and a 0.02 s physics step, so changed time settings do not carry
        // into the loaded level.
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.02f;
        gameFlowData.levelPrefab = lv;
        LoadUIAsync.instance.LoadGameplay();
    }

    public void Sound()
    {
        if (playerPersistentData.Sound)
        {
            playerPersistentData.Sound = false;
        }
        else
        {
            playerPersistentData.Sound = true;
        }

        // The sprite and the music are refreshed after the flag flips, so both always match the
        // saved setting.
        sprSound.spriteName = (playerPersistentData.Sound) ? "btn_tieng_bat" : "btn_tieng_tat";

        if (playerPersistentData.Sound)
            bgMusic.Play();
        else
            bgMusic.Stop();
    }

    public void Slow()
    {
        if (playerPersistentData.Slow)
        {
            playerPersistentData.Slow = false;
        }
        else
        {
            playerPersistentData.Slow = true;
        }

        // Slow only changes the saved flag and its button sprite here.
        sprSlow.spriteName = (playerPersistentData.Slow) ? "btn_oc_sen" : "btn_oc_sen_tat";
    }

    public void Share()
    {
    }
}
