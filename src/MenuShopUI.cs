/*
 * Builds the shop screen one category at a time. Each Show method clears the grid, adds a
 * ShopItemMenu for every priced entry in the matching GameFlowData pool, and highlights that
 * category's tab. Buying runs from ShopItemMenu.clickItem to showUnlockDiaglog, which checks coins
 * through ShopCoinUI and stores the pending item in fields. It then calls unlock, which charges
 * the player through checkBuy and hides the item's lock. hide returns to the menu panel and
 * destroys the grid's children.
 */
using UnityEngine;

public class MenuShopUI : MonoBehaviour {
    private GameFlowData gameFlowData;
    private PlayerPersistentData playerPersistentData;

    private SHOP_TYPE shopType;

    public UIGrid grid;
    public ShopItemMenu shopItemUIPrefab;
    public GameObject shopdialog;
    public GameObject menuPanel;

    private void Awake()
    {
        gameFlowData = GameFlowData.instance;
        playerPersistentData = PlayerPersistentData.instance;
    }

    public void ShowShopChar()
    {
        ClearGrid();

        showList(SHOP_TYPE.DOLL);
        SetButton(0);
    }

    public void ShowShopVehicle()
    {
        ClearGrid();

        showList(SHOP_TYPE.VEHICLE);
        SetButton(1);
    }

    public void ShowShopItem()
    {
        ClearGrid();

        showList(SHOP_TYPE.KIT);
        SetButton(2);
    }

    public void ShowShopProp()
    {
        ClearGrid();

        showList(SHOP_TYPE.PROP);
        SetButton(3);
    }

    public GameObject[] buttonsCategory;
    Color selectColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// On each category button, child 1 is shown when that button is selected and child 2
    /// otherwise. The ids follow the Show methods: 0 doll, 1 vehicle, 2 kit, 3 prop.
    /// </summary>
    private void SetButton(int id)
    {
        for (int i = 0; i < buttonsCategory.Length; i++)
        {
            buttonsCategory[i].transform.GetChild(1).gameObject.SetActive(i == id);
            buttonsCategory[i].transform.GetChild(2).gameObject.SetActive(!(i == id));
        }
    }

    private void showList(SHOP_TYPE shopType)
    {
        menuPanel.SetActive(false);
        shopdialog.SetActive(true);

        this.shopType = shopType;

        InstantiateObject[] targetData = null;

        switch (shopType)
        {
            case SHOP_TYPE.DOLL:
                targetData = GameFlowData.instance.dollPoolPrefab;
                break;
            case SHOP_TYPE.VEHICLE:
                targetData = GameFlowData.instance.vehiclePoolPrefab;
                break;
            case SHOP_TYPE.KIT:
                targetData = GameFlowData.instance.kitPoolPrefab;
                break;
            case SHOP_TYPE.PROP:
                targetData = GameFlowData.instance.propPoolPrefab;
                break;
            default:
                break;
        }
        // Only DOLL, VEHICLE, KIT and PROP have pools here. Any other type leaves targetData null,
        // so the dialog opens with an empty grid.
        if (targetData == null) { return; }

        foreach (InstantiateObject item in targetData)
        {
            // Entries priced 0 are skipped, so free items never appear in the shop.
            if (item.price == 0) { continue; }
            ShopItemMenu itemUI = Instantiate<ShopItemMenu>(shopItemUIPrefab, grid.transform);
            itemUI.setItem(item.id, item.itemName, item.price, shopType, this);
            itemUI.transform.localScale = Vector3.one;
        }
        // Invoke with zero delay runs resetPos later, not within this call. Destroy from ClearGrid
        // only takes effect at the end of the frame, so laying out the grid immediately would
        // still count the old children.
        this.Invoke("resetPos", 0f);
    }

    void resetPos()
    {
        grid.Reposition();
        grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// These fields hold the pending purchase: showUnlockDiaglog fills them and unlock reads them.
    /// </summary>
    private string iString;
    private int iPrice;
    private ShopItemMenu iProcessing;

    public void showUnlockDiaglog(string itemString, int price, ShopItemMenu shopItemUI)
    {
        if (ShopCoinUI.instance.CheckEnoughCoin(price))
        {
            iPrice = price;
            iProcessing = shopItemUI;
            iString = itemString;
            unlock();
        }
    }

    /// <summary>
    /// unlock relies on the stored fields, so it must come after a showUnlockDiaglog call whose
    /// coin check passed.
    /// </summary>
    public void unlock()
    {
        unlockItem(iString, iPrice, iProcessing);
    }

    private void unlockItem(string itemString, int price, ShopItemMenu shopItemUI)
    {
        // The item is recorded as owned and its lock hidden only when checkBuy accepts the price.
        if (playerPersistentData.checkBuy(price))
        {
            playerPersistentData.unlockItem(itemString);
            shopItemUI.unlock();
        }
    }

    public void hide()
    {

        menuPanel.SetActive(true);
        shopdialog.SetActive(false);

        ClearGrid();
    }
    private void ClearGrid()
    {
        // The loop counts down from the last child so that the indices stay valid while it runs.
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
            Destroy(grid.transform.GetChild(i).gameObject);
    }
}
