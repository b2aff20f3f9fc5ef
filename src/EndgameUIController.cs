/*
 * Runs the end-of-round score screen. show turns the total score into a coin reward, records a
 * best score, zeroes the seven labels and starts a coroutine that counts each label up in turn.
 * The coroutine then credits the coins, offers a doubling button for larger rewards, and reveals
 * the replay and menu buttons one after another. coinEarnedAmount is shared by show, the coroutine
 * and X2Coin, which credits it once more when the rewarded event fires.
 */
using UnityEngine;
using System.Collections;

public class EndgameUIController : MonoBehaviour
{
    [SerializeField]
    private float coinExchangeRate = 30;
    [SerializeField]
    private float highScoreExchangeRate = 0.05f;
    [SerializeField]
    private float timeRun = 0.18f;
    public UILabel coin, damage, air, flip, bone, vehicle, dismember, moreCoin;
    private Coroutine cRunAnimated = null;
    private int coinEarnedAmount = 0;
    private int coinCeilValue = 15000;
    public GameObject x2Group;
    public TweenScale x2Button;
    public TweenAlpha highScoreBonus;
    private bool bestScore = false;


    public GameObject replayButton, tomenuButton;


    public void show(long totalscore, long damagescore, long airscore, long flipscore, long bonescore, long vehiclescore, long dismemberscore) {

        replayButton.SetActive(false);
        tomenuButton.SetActive(false);

        x2Group.SetActive(false);
        highScoreBonus.gameObject.SetActive(false);
        bestScore = PlayerPersistentData.instance.setBestScore(GameController.instance.currentLevel.levelID, totalscore);
        
        
        // Coins are the total divided by coinExchangeRate: 90000 points at 30 give 3000. Above
        // coinCeilValue, e.g. 20000, the amount becomes 15000 plus a random 11 to 999.
        coinEarnedAmount = (int)((int)totalscore / coinExchangeRate);


        if (coinEarnedAmount > coinCeilValue) {
            coinEarnedAmount = coinCeilValue + Random.Range(11, 1000);
        }

        // A new best adds highScoreExchangeRate of the amount, kept between 1 and the amount, so
        // 3000 becomes 3150.
        if (bestScore) {
            coinEarnedAmount += Mathf.Clamp((int)(coinEarnedAmount * highScoreExchangeRate), 1, coinEarnedAmount);
        }

        foreach (UILabel l in new UILabel[] { damage, air, flip, bone, vehicle, dismember, coin }) {
            l.text = "0";
        }
        // Values follow the order of the label array passed below, with the coin reward last.
        long[] scores = new long[] { damagescore, airscore, flipscore, bonescore, vehiclescore, dismemberscore, coinEarnedAmount };
        // Stops any earlier counting run so two coroutines never write the labels at once.
        StopAllCoroutines();

        if (GameController.instance.currentLevel.specialUnlock.amount > 0 && !GameController.instance.currentLevel.specialUnlock.doneFromStart) {
            GameController.instance.pMission.ShowMission(GameController.instance.currentLevel.specialUnlock);
        }

        cRunAnimated = StartCoroutine(animateLabels(new UILabel[] { damage, air, flip, bone, vehicle, dismember, coin }, scores, coinEarnedAmount));
    }

    private IEnumerator animateLabels(UILabel[] labels, long[] values, int coinEarnedAmount) {
		float currRun = 0;
		float step = 0;
		for (int i = 0; i < labels.Length; i++) {
			currRun = 0;
			// The step is fixed per label from this frame's delta time: 900 with a 0.02 delta and
			// a 0.18 timeRun climbs 100 per fixed update and ends after nine. A zero value is
			// written once and the loop moves on.
			step = values[i] * Time.deltaTime / timeRun;
			do {
				currRun = Mathf.Clamp(currRun + step, currRun, values[i]);
				labels[i].text = ((int)(currRun)) + "";
				yield return new WaitForFixedUpdate();
			} while(currRun < values[i]);
		}


        PlayerPersistentData.instance.Coin += coinEarnedAmount;

        yield return new WaitForSeconds(0.15f);	
        

        // Only rewards above 250 coins get the doubling offer.
        if (coinEarnedAmount > 250)
        {
            moreCoin.text = "+" + coinEarnedAmount;
            x2Group.SetActive(true);
            x2Button.ResetToBeginning();
            x2Button.PlayForward();
        }
        else
        {
            x2Group.SetActive(false);
        }

        yield return new WaitForSeconds(0.15f);	
        replayButton.SetActive(true);

        yield return new WaitForSeconds(0.15f);
        tomenuButton.SetActive(true);
    }

    public void X2Coin()
    {
        UnityEngine.Events.UnityEvent eEarnX2 = new UnityEngine.Events.UnityEvent();

        eEarnX2.AddListener(delegate {
            PlayerPersistentData.instance.Coin += coinEarnedAmount;
            x2Group.SetActive(false);
        });

        UnityEngine.Object.FindObjectOfType<GOAD>().ShowRewarded(eEarnX2);
    }
}
