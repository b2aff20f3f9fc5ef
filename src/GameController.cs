/*
 * Runs one gameplay scene as a singleton. It spawns the level once and then, for each round,
 * rebuilds the doll, vehicle and kit from GameFlowData prefab pools by id, reusing the last ids
 * and the doll's pose. The state moves from PREGAME_READY (or PREGAME_PROPS) to SIMULATING, then
 * to POSTGAME after a three-second countdown, and can detour through PAUSE. OnStateChange fires
 * only on a real change. endGame feeds the round's statistics into special-unlock progress and the
 * achievements. Score collects points only while the state is SIMULATING.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour {
    public static GameController instance;
    [HideInInspector]
    public Doll currentDoll;
    [HideInInspector]
    public Vehicle currentVehicle;
    [HideInInspector]
    public Level currentLevel;
    private Kit currentKit;
    public Score score = new Score();
    /// <summary>
    /// -1 means no vehicle or no kit, and the create methods skip instantiation for negative ids.
    /// </summary>
    private int lastVehicleID = -1;
    private int lastKitID = -1;
    private GAMESTATE _currentState;
    /// <summary>
    /// Assigning the current value raises no event.
    /// </summary>
    public GAMESTATE State {
        get {
            return _currentState;
        }
        set {
            if (_currentState != value) {
                _currentState = value;
                if (OnStateChange != null) OnStateChange(value);
            }
        }
    }
    public event Action<GAMESTATE> OnStateChange;

    public GameObject propsButton;
    public GameObject useKitButton;
    public GameObject ejectButton;
    public IngameCamera iCamera;

    private float lastTimeShowVideo;

    private int lastSelectedPose;
    private int lastDollID;
    public GameParticlesManager gameParticles;
    public RandomHexagon hexaLevel1;
    public RandomHexagon hexaLevel2;
    public RandomHexagon hexaLevel3;
    public AudioSource explodeAudio;
    GameFlowData gFData;
    public GameObject UIs;
    public PanelMission pMission;
    public GameObject rateDialog;
    int playCount;
    public IngameShopUI ingameShopUI;
    public UILabel lbCount;
    bool counting;
    Coroutine counter;
    GAMESTATE prevPause;
    Texture capturedFace;
    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }
        gFData = GameFlowData.instance;
    }
    /// <summary>
    /// spawnLevel must run first because startNewGame uses currentLevel and its spawn points.
    /// </summary>
    void Start() {
        spawnLevel();
        startNewGame();
        Application.targetFrameRate = 60;
    }
    /// <summary>
    /// Keyboard shortcuts for hiding the UI, resetting, ejecting and using the kit.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.S))
			showUIs(false);
		if (Input.GetKeyDown(KeyCode.D))
			resetSimulate();
		if (Input.GetKeyDown(KeyCode.E))
			Eject();
		if (Input.GetKeyDown(KeyCode.R))
			UseKit();
    }

    private void showUIs(bool flag) {
        UIs.SetActive(flag);
        ShopCoinUI.instance.gameObject.SetActive(flag);
    }

    /// <summary>
    /// The order matters. The doll is built before the vehicle because createVehicle moves
    /// currentDoll and reloads its pose, and the kit attaches to that doll. Time is set back to
    /// normal because pauseGame may have stopped it. The mission panel appears only when the
    /// level's special unlock has a positive amount and is not done from the start.
    /// </summary>
    public void startNewGame() {
        GameTimeManager.instance.normalTime();
        gameParticles.ResetParticles();
        currentLevel.ResetLevel();
        createDoll(lastDollID);
        createVehicle(lastVehicleID);
        createKit(lastKitID);
        score.reset();
        hexaLevel1.Reposition();
        hexaLevel2.Reposition();
        hexaLevel3.Reposition();
        showUIs(true);
        if (currentLevel.specialUnlock.amount > 0 && !currentLevel.specialUnlock.doneFromStart) {
            pMission.ShowMission(currentLevel.specialUnlock);
        }
        State = GAMESTATE.PREGAME_READY;
    }
    public void spawnLevel() {
        currentLevel = Instantiate(gFData.levelPrefab, Vector3.zero, Quaternion.identity);
        
        currentLevel.exportPropPlacers(iCamera);
        propsButton.SetActive(currentLevel.hasPlacers);
    }

    // MAIN CREATOR
    public void createDoll(int id) {
        // Stays empty when no doll existed before, for example on the first round.
        string prefix = string.Empty;
        
        // Keeps the replaced doll's pose index and prefix so the new doll takes the same pose.
        if (currentDoll != null) {
            lastSelectedPose = currentDoll.currentPose;
            prefix = currentDoll.savedPrefix;
            
            Destroy(currentDoll.gameObject);
        }
        
        currentDoll = Instantiate(getPrefab(gFData.dollPoolPrefab, id) as Doll, 
            Vector3.zero, Quaternion.identity);
        currentDoll.name = "Doll";
        createGDLinks(currentDoll.transform);
        // During startNewGame this still sees the previous round's vehicle. createVehicle then
        // places the doll again.
        if (currentVehicle != null) {
            currentDoll.transform.position = currentLevel.vehicleSpawn.position;
            currentDoll.pushStart.gameObject.SetActive(false);
        } else {
            currentDoll.transform.position = currentLevel.noVehicleSpawn.position;
            currentDoll.pushStart.gameObject.SetActive(true);
        }
        currentDoll.loadPose(prefix, lastSelectedPose);
        
        // Reapplies the last captured face, so each new doll keeps it.
        ShowFace(capturedFace, (float)Screen.width/(float)Screen.height);
        lastDollID = id;
    }

    public void createVehicle(int id) {
        if (currentVehicle != null) {
            // Switching to a different vehicle id resets the pose to 0. Rebuilding the same id, as
            // startNewGame does, keeps the pose. No reset happens when there was no vehicle
            // before.
            if (lastVehicleID != id) {
                lastSelectedPose = 0;
            }
            Destroy(currentVehicle.gameObject);
            currentVehicle = null;
        }

        lastVehicleID = id;
        // A negative id means the doll starts on foot at noVehicleSpawn with pushStart enabled.
        if (id >= 0) {
            currentVehicle = Instantiate(getPrefab(gFData.vehiclePoolPrefab, id) as Vehicle,
                Vector3.zero, Quaternion.identity);

            createGDLinks(currentVehicle.transform);

            currentDoll.transform.position = currentLevel.vehicleSpawn.position;
            currentDoll.pushStart.gameObject.SetActive(false);
            currentVehicle.transform.position = currentLevel.vehicleSpawn.position;
            
            currentVehicle.name = "Vehicle";
        } else {
            currentDoll.transform.position = currentLevel.noVehicleSpawn.position;
            currentDoll.pushStart.gameObject.SetActive(true);
        }
        // The pose set is chosen by the vehicle's prefix, or "NoVehicle" when on foot.
        string prefix = (currentVehicle == null) ? "NoVehicle" : currentVehicle.prefix;
        currentDoll.loadPose(prefix, lastSelectedPose);
    }

    public void createKit(int id) {
        if (currentKit != null) {
            Destroy(currentKit.gameObject);
        }
        
        lastKitID = id;
        if (id >= 0) {
            currentKit = Instantiate(getPrefab(gFData.kitPoolPrefab, id) as Kit,
                Vector3.zero, Quaternion.identity);
            // Needs currentDoll, which is why createDoll runs before createKit.
            currentKit.Attach(currentDoll);
        }
    }

    public void placeProp(int id, PropPlacer propPlacer) {
        Prop prop = null;
        // When no pool entry matches the id, PlaceProp receives null.
        if (getPrefab(gFData.propPoolPrefab, id) != null) {
            prop = Instantiate(getPrefab(gFData.propPoolPrefab, id) as Prop,
                Vector3.zero, Quaternion.identity);
        }

        propPlacer.PlaceProp(prop);
    }

    /// <summary>
    /// Links each GroundDetector to the GroundDetector on its direct parent. Detectors whose parent
    /// has none stay unlinked.
    /// </summary>
    public void createGDLinks(Transform t) {
        if (t == null) {
            return;
        }
        GroundDetector[] detectors = t.GetComponentsInChildren<GroundDetector>();
        foreach (GroundDetector gd in detectors) {
            if (gd.transform.parent != null) {
                GroundDetector parent = gd.transform.parent.GetComponent<GroundDetector>();
                if (parent != null) {
                    parent.AddLink(gd);
                }
            }
        }
    }

    // SIMULATION

    public void startSimulate(float amount) {
        currentDoll.StartSimulate(amount, currentVehicle);
        if (currentKit != null)
            currentKit.StartSimulate(currentDoll);

        // The kit and eject buttons appear only when a kit or a vehicle exists.
        useKitButton.SetActive(currentKit != null);
        ejectButton.SetActive(currentVehicle != null);

        State = GAMESTATE.SIMULATING;
    }
    private void ClickResetSimulate() {
        FindObjectOfType<GOAD>().ShowInterstial();
        resetSimulate();
    }
    /// <summary>
    /// Stops the countdown first so a pending coroutine cannot call endGame after the new round
    /// starts.
    /// </summary>
    public void resetSimulate() {
        stopCountEndgame();
        startNewGame();
    }
    public void readySimulate() {
        iCamera.propsView = false;
        currentLevel.hidePropPlacers();
        State = GAMESTATE.PREGAME_READY;
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching id, or null. Callers cast with
    /// 'as', so an entry of the wrong type also ends up null.
    /// </summary>
    public InstantiateObject getPrefab(InstantiateObject[] pool, int id) {
        foreach (InstantiateObject iObject in pool) {
            if (iObject.id == id) {
                return iObject;
            }
        }
        return null;
    }
    
    /// <summary>
    /// 0 keeps the rating prompt active, and RateNow and NeverRate store 1 to end it.
    /// </summary>
    int RateTheGame {
        get { return PlayerPrefs.GetInt("RateTheGame", 0); }
        set { PlayerPrefs.SetInt("RateTheGame", value); }
    }
    /// <summary>
    /// playCount lives only in memory, so every tenth endGame in this controller's lifetime opens
    /// the dialog and then restarts the count from 0.
    /// </summary>
    public void CheckShowRate() {
        if (RateTheGame == 0) {
            this.playCount += 1;
            if (playCount >= 10) {
                this.rateDialog.SetActive(true);
                playCount = 0;
            }
        }
    }
    void RateNow() {
        RateTheGame = 1;
        rateDialog.SetActive(false);
    }
    /// <summary>
    /// Leaves the flag at 0, so the dialog comes back after ten more rounds.
    /// </summary>
    void RateLater() {
        rateDialog.SetActive(false);
    }
    void NeverRate() {
        RateTheGame = 1;
        rateDialog.SetActive(false);
    }
	public void nextPose() {
		currentDoll.nextPose();
	}
	public void prevPose() {
		currentDoll.prevPose();
	}
    public void selectDolls() {
        ingameShopUI.showList(SHOP_TYPE.DOLL, null);
    }
    public void selectVehicles() {
        ingameShopUI.showList(SHOP_TYPE.VEHICLE, null);
    }
    public void selectKits() {
        ingameShopUI.showList(SHOP_TYPE.KIT, null);
    }
    public void selectProps() {
        iCamera.propsView = true;
        currentLevel.showPropPlacers();
        State = GAMESTATE.PREGAME_PROPS;
    }
    public void ClearProps() {
        currentLevel.clearProps();
    }
    public void Eject() {
        Debug.Log("Call Eject");
        currentDoll.eject();
    }
    public void UseKit() {
        // Does nothing without a kit. The button hides once no uses remain.
        if (currentKit == null) return;
        int remain = currentKit.useKit();
        useKitButton.SetActive(remain > 0);
    }


    public void startCountEndGame() {
        // The counting guard keeps a second call from restarting a countdown that is already
        // running.
        if (counting) return;
        counting = true;
        lbCount.gameObject.SetActive(true);
        if (counter != null) StopCoroutine(counter);
        counter = StartCoroutine(coroCount());
    }
    /// <summary>
    /// Also works when no countdown is running. counter may then be null or refer to a finished
    /// coroutine.
    /// </summary>
    public void stopCountEndgame() {
        counting = false;
        if (counter != null) StopCoroutine(counter);
        lbCount.gameObject.SetActive(false);
    }
    /// <summary>
    /// Waits 1 second blank, then shows 3, 2 and 1 for 1 second each with the tween restarted, so
    /// endGame runs about 4 seconds after the start.
    /// </summary>
    IEnumerator coroCount() {
        lbCount.text = string.Empty;
        yield return new WaitForSeconds(1f);
        lbCount.text = "3";
        lbCount.GetComponent<UITweener>().ResetToBeginning();
        lbCount.GetComponent<UITweener>().PlayForward();
        yield return new WaitForSeconds(1f);
        lbCount.text = "2";
        lbCount.GetComponent<UITweener>().ResetToBeginning();
        lbCount.GetComponent<UITweener>().PlayForward();
        yield return new WaitForSeconds(1f);
        lbCount.text = "1";
        lbCount.GetComponent<UITweener>().ResetToBeginning();
        lbCount.GetComponent<UITweener>().PlayForward();
        yield return new WaitForSeconds(1f);
        lbCount.gameObject.SetActive(false);
        endGame();
    }
    public void endGame() {
        CheckShowRate();
        showUIs(true);
        // The special unlock receives the final score and whether a vehicle was used this round
        // (lastVehicleID is not -1).
        currentLevel.specialUnlock.AddUnlock(score.totalScore, lastVehicleID != -1);

        // After this the state is no longer SIMULATING, so Score.addScore ignores further points
        // and the totals below are final.
        State = GAMESTATE.POSTGAME;

        // Achievement 0 counts one per finished round. Air time is rounded to whole units and the
        // flip count is truncated. Vehicle breaks count as 0 when on foot.
        gFData.UpdateAchievement(0, 1);
        gFData.UpdateAchievement(1, score.totalScore);
        gFData.UpdateAchievement(2, currentDoll.listBreakPart.Count);
        gFData.UpdateAchievement(3, currentDoll.listTearedPart.Count);
        gFData.UpdateAchievement(4, Mathf.RoundToInt(currentDoll.TotalAirTime));
        gFData.UpdateAchievement(5, (int)currentDoll.TotalFlipCount);
        gFData.UpdateAchievement(6, currentVehicle != null ? currentVehicle.totalBreaks : 0);

        gFData.simulateCount += 1;
    }

    /// <summary>
    /// toLevels and toMenu both restore normal time before loading the menu and differ only in the
    /// loadLevelsList flag.
    /// </summary>
    public void toLevels() {
        GameTimeManager.instance.normalTime();
        gFData.loadLevelsList=true;
        LoadUIAsync.instance.LoadMenu ();
    }
    public void toMenu() {
        GameTimeManager.instance.normalTime();
        gFData.loadLevelsList = false;
        LoadUIAsync.instance.LoadMenu ();
    }
    public void pauseGame() {
        // Stores the state to return to. resumeGame restores it and restarts time.
        prevPause = State;
        GameTimeManager.instance.StopTime();
        State = GAMESTATE.PAUSE;
    }
    public void resumeGame() {
        State = prevPause;
        GameTimeManager.instance.normalTime();
    }
    
    // CAPTURED INFO
    public void ShowFace(Texture texture, float aspectRatio) {
        this.capturedFace = texture;
        currentDoll.SetFace(capturedFace, aspectRatio);
    }
}

/// <summary>
/// Keeps a running total plus one subtotal per SCORE_TYPE. A type without a case adds only to the
/// total. OnScoreChange receives totalScore after each accepted add and on reset.
/// </summary>
public class Score {
    public event Action<long> OnScoreChange;
    public long totalScore = 0;
    public long damageScore = 0;
    public long airScore = 0;
    public long flipScore = 0;
    public long boneBreakScore = 0;
    public long vehicleScore = 0;
    public long dismemberScore = 0;

    public void addScore(long amount, SCORE_TYPE type) {
        // Points arriving before or after simulation, for example during the end countdown's
        // aftermath or in POSTGAME, are dropped.
        if (GameController.instance.State != GAMESTATE.SIMULATING) return;

        totalScore += amount;
        switch (type) {
            case SCORE_TYPE.DAMAGE:
                damageScore += amount;
                break;
            case SCORE_TYPE.AIR:
                airScore += amount;
                break;
            case SCORE_TYPE.FLIP:
                flipScore += amount;
                break;
            case SCORE_TYPE.BONEBREAK:
                boneBreakScore += amount;
                break;
            case SCORE_TYPE.VEHICLE:
                vehicleScore += amount;
                break;
            case SCORE_TYPE.DISMEMBER:
                dismemberScore += amount;
                break;
        }
        if (OnScoreChange != null) OnScoreChange(totalScore);
    }
    public void reset() {
        totalScore = 0;
        damageScore = 0;
        airScore = 0;
        flipScore = 0;
        boneBreakScore = 0;
        vehicleScore = 0;
        dismemberScore = 0;
        if (OnScoreChange != null) OnScoreChange(totalScore);
    }
}
