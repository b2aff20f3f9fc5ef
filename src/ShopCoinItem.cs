/*
 * Shows one coin pack's amount and price, and on click asks GOIAP to buy its SKU. The purchase
 * callback adds the pack's coins, except for id 7, which sets CanShowAd to 0 instead.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class ShopCoinItem : MonoBehaviour
{
    public int id;
    public int coin;
    public float price;
    public string sku;
    public UILabel lbCoin, lbPrice;
    public ShopCoinUI shopCoinUI;
    private void Start()
    {
        lbCoin.text = "+" + coin;
        // The price is shown with a dollar sign whatever the store's currency is.
        lbPrice.text = "$"+ price;
    }

    private void clickItem()
    {
        UnityEvent callback = new UnityEvent();
        callback.AddListener(() =>
        {
            if (id == 7)
            {
                PlayerPersistentData.instance.CanShowAd = 0;
            }
            else
                PlayerPersistentData.instance.Coin = PlayerPersistentData.instance.Coin + coin;
        });
        FindObjectOfType<GOIAP>().BuyProduct(sku, callback);
    }
}
