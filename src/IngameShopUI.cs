/*
 * Drives the in-game item picker. showList opens the dialog and fills a grid with one ShopItemUI
 * per entry of the pool matching the shop type, each row holding a reference back to this class.
 * Owned items go to useItem, which hands the id to GameController and closes the picker. Unowned
 * ones go through showUnlockDiaglog, which checks coins and buys the item. Rows added by showList
 * are removed only by hide.
 */
using UnityEngine;
using SimpleJSON;

public class IngameShopUI : MonoBehaviour
{

    private GameFlowData gameFlowData;
    private PlayerPersistentData playerPersistentData;
    private GameController gameController;
    

    private SHOP_TYPE shopType;

    public UIGrid grid;
    public UILabel lbBanner;

    private PropPlacer placerProcessing;
    public ShopItemUI shopItemUIPrefab;
    public GameObject dialog;


    private string iString;
    private int iPrice;
    private ShopItemUI iProcessing;


    private void Awake() {
        gameFlowData = GameFlowData.instance;
        playerPersistentData = PlayerPersistentData.instance;
        gameController = GameController.instance;
    }
        

    /// <summary>
    /// placerProcessing is kept for a later PROP choice, which passes it to placeProp. A type with
    /// no case leaves targetData null and returns with the dialog open and no rows added.
    /// </summary>
    public void showList(SHOP_TYPE shopType, PropPlacer placerProcessing) {
        dialog.SetActive(true);
        this.placerProcessing = placerProcessing;

        this.shopType = shopType;
        InstantiateObject[] targetData = null;
        switch (shopType) {
            case SHOP_TYPE.DOLL:
            lbBanner.text = gameFlowData.selectedLangpack["selectdoll"].Value;
            targetData = GameFlowData.instance.dollPoolPrefab;
                break;
            case SHOP_TYPE.VEHICLE:
            lbBanner.text = gameFlowData.selectedLangpack["selectvehicle"].Value;
            targetData = GameFlowData.instance.vehiclePoolPrefab;
                break;
            case SHOP_TYPE.KIT:
            lbBanner.text = gameFlowData.selectedLangpack["selectkit"].Value;
            targetData = GameFlowData.instance.kitPoolPrefab;
                break;
            case SHOP_TYPE.PROP:
            lbBanner.text = gameFlowData.selectedLangpack["selectprop"].Value;
            targetData = GameFlowData.instance.propPoolPrefab;
                break;
        }

        if (targetData == null) return;
        // Every type except DOLL gets a leading row with id -1, price 0 and the language pack's
        // none label.
        if (shopType != SHOP_TYPE.DOLL) {
            ShopItemUI itNone = Instantiate<ShopItemUI>(shopItemUIPrefab, grid.transform);
            itNone.setItem(-1, gameFlowData.selectedLangpack["none"].Value, 0, this.shopType, this);
            itNone.transform.localScale = Vector3.one;
        }
        foreach (InstantiateObject item in targetData) {
            ShopItemUI shopItemUI = Instantiate<ShopItemUI>(shopItemUIPrefab, grid.transform);
            shopItemUI.setItem(item.id, item.itemName, item.price, this.shopType, this);
            shopItemUI.transform.localScale = Vector3.one;
        }

        // The grid is laid out after all rows exist, and the parent scroll view is reset so the
        // list opens at its start.
        grid.Reposition();
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Stores the pending purchase in iString, iPrice and iProcessing, which unlock reads next.
    /// Returns without storing anything when ShopCoinUI reports too few coins.
    /// </summary>
    public void showUnlockDiaglog(string itemString, int price, ShopItemUI shopItemUI) {
        if (!ShopCoinUI.instance.CheckEnoughCoin(price)) return;
        iString = itemString;
        iPrice = price;
        iProcessing = shopItemUI;
        unlock();
    }

    public void hideUnlockDiaglog() {

    }

    public void unlock() {
        unlockItem(iString, iPrice, iProcessing);
        hideUnlockDiaglog();
    }

    /// <summary>
    /// The row unlocks only when checkBuy accepts the price.
    /// </summary>
    void unlockItem(string itemString, int price, ShopItemUI shopItemUI) {
        if (playerPersistentData.checkBuy(price)) {
            playerPersistentData.unlockItem(itemString);
            shopItemUI.unlock();
        }
    }

    /// <summary>
    /// Each type maps to one GameController call; the picker closes after any type, including one
    /// with no case.
    /// </summary>
    public void useItem(int id, SHOP_TYPE shopType) {
        switch (shopType) {
            case SHOP_TYPE.DOLL:
            gameController.createDoll(id);
                break;
            case SHOP_TYPE.VEHICLE:
            gameController.createVehicle(id);
                break;
            case SHOP_TYPE.KIT:
            gameController.createKit(id);
                break;
            case SHOP_TYPE.PROP:
            gameController.placeProp(id, placerProcessing);
                break;
        }

        hide();
    }

    public void hide() {
        dialog.SetActive(false);
        // Destroys every row from the last child index down to 0.
        for (int i = grid.transform.childCount - 1; i >= 0; i--) {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }
}

/// <summary>
/// Plain pair of an item id and its price, both 0 by default.
/// </summary>
public class ShopItem {
    public int id = 0;
    public int price = 0;
    public ShopItem(int id, int price) {
        this.id = id;
        this.price = price;
    }
}
