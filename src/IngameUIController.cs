/*
 * Switches the in-game panels as GameController changes state and keeps the score labels current.
 * Start subscribes to the controller's state and score events and applies the current language
 * pack; OnDestroy removes both handlers. Each state shows one of the simulating, pause or endgame
 * panels and sets the power bar and button groups to match; POSTGAME also hands the score
 * breakdown to EndgameUIController.
 */
using UnityEngine;

public class IngameUIController : MonoBehaviour
{
	private GameController gameController;
    private PlayerPersistentData playerData;
    private GameFlowData data;

    public PowerBar pBar;
	public GameObject groupBottomPropPlacing, groupBottomSimulating;
	public GameObject simulating, pause, endgame;
	public EndgameUIController endgameController;

	public UILabel lbScore, lbBest;

	public IngameMultilang iMultilang;


	public UIGrid buttonGrid, simulatingGrid;


    #region GameControllerCallback

    void Start()
    {
        gameController = GameController.instance;

        data = GameFlowData.instance;
        playerData = PlayerPersistentData.instance;

        gameController.OnStateChange += OnGameStateChange;
        gameController.score.OnScoreChange += ShowScore;

        iMultilang.ChangeLanguage(data.selectedLangpack);
    }

    void OnDestroy()
    {
        // gameController is set only in Start, so this skips the removal when Start never ran.
        if (gameController != null)
        {
            gameController.OnStateChange -= OnGameStateChange;
            gameController.score.OnScoreChange -= ShowScore;
        }
    }
    #endregion

    public void WatchAdsFreeCoin()
    {
        UnityEngine.Events.UnityEvent eFreeCoin = new UnityEngine.Events.UnityEvent();
        eFreeCoin.AddListener(delegate {
            // Adds 200 to 999 coins, since int Random.Range excludes its upper bound, when
            // ShowRewarded invokes the event.
            playerData.Coin += Random.Range(200, 1000);
        });
        UnityEngine.Object.FindObjectOfType<GOAD>().ShowRewarded(eFreeCoin);
    }

    void OnGameStateChange(GAMESTATE state)
    {
        switch (state)
        {
            case GAMESTATE.PREGAME_READY: //Placing Pose



			simulating.SetActive (true);
			endgame.SetActive(false);
			pause.SetActive(false);

			groupBottomPropPlacing.SetActive (false);
			groupBottomSimulating.SetActive (false);
			pBar.gameObject.SetActive (true);
			pBar.prepare ();

			buttonGrid.gameObject.SetActive (true);
			// The button grid is repositioned after it is activated.
			buttonGrid.Reposition();

			break; //End Placing Pose


            case GAMESTATE.PREGAME_PROPS: //Placing Props



			simulating.SetActive (true);
			endgame.SetActive(false);
			pause.SetActive(false);
			groupBottomPropPlacing.SetActive (true);
			groupBottomSimulating.SetActive (false);
			pBar.gameObject.SetActive (true);
			pBar.propsplacing ();

			buttonGrid.gameObject.SetActive (false);
			break; //End pregame props


            case GAMESTATE.SIMULATING: //Simulating


			simulating.SetActive (true);
			endgame.SetActive(false);
			pause.SetActive(false);

			groupBottomPropPlacing.SetActive (false);
			groupBottomSimulating.SetActive (true);
			pBar.gameObject.SetActive (true);
			pBar.simulating ();

			buttonGrid.gameObject.SetActive (false);
			simulatingGrid.Reposition();
			break; //End Simulating

            case GAMESTATE.POSTGAME: //End Game


			simulating.SetActive (false);
			endgame.SetActive(true);
			pause.SetActive(false);

			// show runs before ShowScore, so a new best stored by setBestScore already appears in
			// the best label.
			var score = gameController.score;
			endgameController.show (score.totalScore, score.damageScore, score.airScore, score.flipScore, score.boneBreakScore, score.vehicleScore, score.dismemberScore);
			// Called directly so the labels show the final total even without a score change
			// event.
			ShowScore (gameController.score.totalScore);
			break; //End end game

            case GAMESTATE.PAUSE:

			simulating.SetActive (false);
			endgame.SetActive(false);
			pause.SetActive(true);
			break;
        }
    }

    /// <summary>
    /// The best score is read for the current level from PlayerPersistentData.
    /// </summary>
    void ShowScore(long total) {
        lbScore.text = "" + total;
        lbBest.text = "" + playerData.getBestScore(gameController.currentLevel.levelID);
    }

    public void FaceCapture()
    {
        WebCamTexture webcam = new WebCamTexture();
        webcam.Play();
        // Passes the screen aspect ratio with the started camera: 1920 by 1080 gives about 1.78.
        gameController.ShowFace(webcam, (float)Screen.width / (float)Screen.height);
    }
}
