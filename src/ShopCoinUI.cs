using UnityEngine;

/// <summary>
/// Coin balance and coin-pack shop, one in each scene.
/// </summary>
public class ShopCoinUI : MonoBehaviour
{
    public static ShopCoinUI instance;

    public UILabel lbCoin;
    public GameObject panelShop;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        OnCoinChange(PlayerPersistentData.instance.Coin);
        PlayerPersistentData.instance.OnCoinChange += OnCoinChange;
    }

    void OnDestroy()
    {
        if (PlayerPersistentData.instance != null)
        {
            PlayerPersistentData.instance.OnCoinChange -= OnCoinChange;
        }
    }

    void OnCoinChange(int coin)
    {
        lbCoin.text = coin + "";
    }

    /// <summary>
    /// True when the coins cover the price; otherwise the coin packs open and it returns false.
    /// </summary>
    public bool CheckEnoughCoin(int price)
    {
        if (PlayerPersistentData.instance.Coin >= price)
        {
            return true;
        }
        ShowShopCoin();
        return false;
    }

    public void ShowShopCoin()
    {
        panelShop.SetActive(true);
    }

    public void HideShopCoin()
    {
        panelShop.SetActive(false);
    }
}
