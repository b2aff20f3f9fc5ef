/*
 * One shop entry. setItem fills in the name, price and sprite, and shows the lock unless the item
 * is owned. It also subscribes to coin changes to colour the price button. Clicking an unowned
 * item hands it to MenuShopUI to buy, and MenuShopUI then calls unlock to hide the lock. OnDestroy
 * removes the coin subscription.
 */
using UnityEngine;

public class ShopItemMenu : MonoBehaviour
{
    private PlayerPersistentData playerPersistentData;
    public int id;
    public int price;
    public UILabel labelName;
    public UILabel labelPrice;

    public UISprite sprItem;
    public UISprite sprPrice;
    public GameObject locker;

    private SHOP_TYPE shopType;

    private MenuShopUI shopUI;

    private string itemString = string.Empty;

    public void setItem(int id, string name, int price, SHOP_TYPE shopType, MenuShopUI shopUI)
    {
        playerPersistentData = PlayerPersistentData.instance;

        this.id = id;
        this.price = price;
        labelName.text = name;
        labelPrice.text = price + string.Empty;

        this.shopType = shopType;
        this.shopUI = shopUI;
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
            default:
                break;
        }
        // The sprite name is the category word plus the id; for example, a vehicle with id 3 uses
        // vehicle3.
        spName += id;
        sprItem.spriteName = spName;
        sprItem.MakePixelPerfect();

        // The ownership key is the enum name plus the id, such as VEHICLE3, in the same form as
        // the keys MenuUIController unlocks.
        itemString = shopType.ToString() + id;
        // An id of -1 shows no lock and skips the coin subscription.
        if (this.id == -1)
        {
            locker.SetActive(false); return;
        }

        if (playerPersistentData.hasShopItem(itemString, this.id))
        {
            locker.SetActive(false);
        }
        else
        {
            locker.SetActive(true);
        }
        // This call sets the colour for the current coins, and the subscription updates it
        // afterwards; calling setItem twice would subscribe twice.
        OnCoinAmountChange(PlayerPersistentData.instance.Coin);
        PlayerPersistentData.instance.OnCoinChange += OnCoinAmountChange;
    }

    void OnCoinAmountChange(int coin)
    {
        // The comparison is strict: with price 500 and exactly 500 coins, the button stays grey.
        if (price < coin)
            sprPrice.spriteName = "btn_xanh";
        else
            sprPrice.spriteName = "btn_xam";
    }

    public void unlock()
    {
        locker.SetActive(false);
    }

    public void clickItem()
    {
        if (!playerPersistentData.hasShopItem(itemString, id))
        {
            shopUI.showUnlockDiaglog(itemString, price, this);
        }
    }

    void OnDestroy()
    {
        // The singleton may already be gone when the scene unloads, so it is checked before
        // unsubscribing.
        if (PlayerPersistentData.instance != null)
            PlayerPersistentData.instance.OnCoinChange -= OnCoinAmountChange;
    }
}
