/*
 * One row of the in-game item picker. setItem shows name and price, builds the sprite name from
 * the type and id, and shows the locker unless the player owns the item string. Clicks go to
 * IngameShopUI.useItem when the item is owned and to showUnlockDiaglog otherwise. The price sprite
 * follows the coin balance through OnCoinChange until the row is destroyed.
 */
using UnityEngine;
using SimpleJSON;

public class ShopItemUI : MonoBehaviour
{

    private PlayerPersistentData playerPersistentData;

    public int id = 0;
    public int price = 0;

    public UILabel labelName;
    public UILabel labelPrice;
    public UISprite sprItem, sprPrice;

    public GameObject locker;

    private SHOP_TYPE shopType;
    private IngameShopUI ingameShopUI;

    private string itemString = string.Empty;

    public void setItem(int id, string name, int price, SHOP_TYPE shopType, IngameShopUI ingameShopUI) {
        playerPersistentData = PlayerPersistentData.instance; 

        this.id = id;
        this.price = price;
        this.labelName.text = name;
        this.labelPrice.text = price + "";
        this.shopType = shopType;
        this.ingameShopUI = ingameShopUI;

        string spName = string.Empty;
        switch (shopType)
        {
            case SHOP_TYPE.DOLL:
                spName = "doll";
                break;
            case SHOP_TYPE.VEHICLE:
                spName = "vehicle";
                break;
            case SHOP_TYPE.KIT:
                spName = "kit";
                break;
            case SHOP_TYPE.PROP:
                spName = "prop";
                break;
        }

        spName = spName + id;

        sprItem.spriteName = spName;
        sprItem.MakePixelPerfect();

        // Joins the enum name and id: VEHICLE with id 3 gives VEHICLE3, and the none row gives
        // VEHICLE-1.
        itemString = shopType.ToString() + id;

        // The none row returns before the ownership check and the coin subscription, so its locker
        // stays hidden and its OnDestroy removes a handler never added, which removes nothing.
        if (this.id == -1) { //OnNone
            locker.SetActive(false);
            return;
        }

        if (playerPersistentData.hasShopItem(itemString, this.id))
        {
            locker.SetActive(false);
        }
        else
        {
            locker.SetActive(true);
        }

        OnCoinAmountChange(PlayerPersistentData.instance.Coin);
        PlayerPersistentData.instance.OnCoinChange += OnCoinAmountChange;
    }

    void OnCoinAmountChange(int coin) {
        // A price strictly below the balance shows btn_xanh; an equal price shows btn_xam.
        if (price < coin) {
            sprPrice.spriteName = "btn_xanh";
        } else {
            sprPrice.spriteName = "btn_xam";
        }
    }

    void OnDestroy()
    {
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
            ingameShopUI.useItem(id, shopType);
        }
        else
        {
            ingameShopUI.showUnlockDiaglog(itemString, price, this);
        }
    }
}
