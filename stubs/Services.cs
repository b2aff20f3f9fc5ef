// Stand-ins for the ad service (GOAD) and the billing service (GOIAP). There is no ad network and
// no store here: an interstitial is only logged, a rewarded ad counts as fully watched, and a
// purchase answers unpaid.
using UnityEngine;
using UnityEngine.Events;

public class GOAD : MonoBehaviour
{
    public void ShowInterstial() { Debug.Log("GOAD: an interstitial ad would show here"); }
    public void ShowRewarded(UnityEvent onReward)
    {
        Debug.Log("GOAD: a rewarded ad would show here; counted as watched");
        onReward.Invoke();
    }
}

namespace UnityEngine.Purchasing
{
    public class GOIAP : MonoBehaviour
    {
        /// <summary>Only a test's own call sets this; nothing in the game or the host does.</summary>
        public static bool answerPaid;
        public void BuyProduct(string sku, UnityEvent onPurchased)
        {
            if (!answerPaid)
            {
                Debug.Log("GOIAP: no store is here; " + sku + " was not bought");
                return;
            }
            onPurchased.Invoke();
        }
    }
}
