/*
 * Represents one level button in the menu. setItem shows the level's name and price, picks and
 * sizes its sprite, and shows the locker unless the player owns the item string LEVEL plus the id.
 * It colors the price sprite by the coin balance and keeps doing so through OnCoinChange until
 * destroyed. Clicking loads an owned level or asks MenuUIController to confirm the unlock.
 */
using UnityEngine;
using SimpleJSON;

public class LevelItemUI : MonoBehaviour
{

    private PlayerPersistentData playerPersistentData;

    public int id = 0;
    public int price = 0;

    public UILabel labelName;
    public UILabel labelPrice;
    public UISprite sprItem, sprPrice;

    public GameObject locker;
    private MenuUIController menuUI;


    private Level connectingLevelPrefab;
    private string itemString = string.Empty;


    public void setItem(int id, string name, int price, MenuUIController menuUI, Level lv) {
        playerPersistentData = PlayerPersistentData.instance;

        this.id = id;
        this.price = price;
        this.labelName.text = lv.levelName;
        this.labelPrice.text = price + "";
        this.menuUI = menuUI;


        string spName = "level" + id;
        // Id 999 uses the sprite startlevel instead of level plus the id.
        if (id == 999) spName = "startlevel";

        sprItem.spriteName = spName;
        sprItem.MakePixelPerfect();

        // Sprites taller than 120 are scaled down uniformly, e.g. 240 high gives a 0.5 scale;
        // shorter ones keep their pixel-perfect size.
        if (sprItem.height > 120) {
            float scale = 120f / sprItem.height;
            sprItem.transform.localScale = Vector3.one * scale;
        }

        itemString = "LEVEL" + id;
        connectingLevelPrefab = lv;

        if (playerPersistentData.hasShopItem(itemString, this.id))
        {
            locker.SetActive(false);
        }
        else
        {
            locker.SetActive(true);
        }

        // The current balance is applied once before subscribing, so the price color is right
        // before any change event arrives.
        OnCoinAmountChange(PlayerPersistentData.instance.Coin);
        PlayerPersistentData.instance.OnCoinChange += OnCoinAmountChange;
    }

    /// <summary>
    /// Needs setItem to have run first, since it uses the cached playerPersistentData and
    /// itemString.
    /// </summary>
    public void ReCheckItem() {
        
        if (playerPersistentData.hasShopItem(itemString, this.id))
        {
            locker.SetActive(false);
        }
        else
        {
            locker.SetActive(true);
        }
        
    }

    void OnCoinAmountChange(int coin) {
        // A price strictly below the balance shows btn_xanh; an equal price shows btn_xam.
        if (price < coin) {
            sprPrice.spriteName = "btn_xanh";
        } else {
            sprPrice.spriteName = "btn_xam";
        }
    }

    void OnDestroy() {
        if (PlayerPersistentData.instance != null)
        {
            PlayerPersistentData.instance.OnCoinChange -= OnCoinAmountChange;
        }
    }

    public void unlock()
    {
        locker.SetActive(false);
    }

    public void clickItem()
    {
        if (playerPersistentData.hasShopItem(itemString, id))
        {
            menuUI.LoadLevel(connectingLevelPrefab);
        }
        else
        {
            menuUI.ShowConfirmUnlock(itemString, price, this);
        }
    }
}
