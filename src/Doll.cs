/*
 * Drives a ragdoll built from child rigidbodies. Awake wraps each one in a DollPart and listens to
 * its hit, bone-break and tear events, which feed the score and the lists of broken and torn part
 * names. StartSimulate hands the body from the animator to physics, then either fixes the holder
 * points to a vehicle or pushes the body with an impulse. While the game state is SIMULATING,
 * FixedUpdate tracks air time, flips, distance and end-of-run timing, and CheckState picks a pose
 * state whose hinge spring targets updateDollBehavior applies once per change. Update animates the
 * fly-down pose and releases the vehicle when no holder joint remains, while pose selection before
 * the run goes through DollAnima by prefix and index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Doll : InstantiateObject
{
    DollAnima anima;

    /// <summary>
    /// Parts keyed by GameObject name; every lookup below by a fixed name (Hip, Spine, Head, limbs)
    /// throws KeyNotFoundException if the rig lacks that name.
    /// </summary>
    Dictionary<string, DollPart> parts = new Dictionary<string, DollPart>();
    public Color mainColor;
    public Color alterColor;
    public int partBreakForce;
    public int partJointBreakForce;
    public int minDamage;
    public float pushForce;

    /// <summary>
    /// Names of torn parts, each at most once; the count scales the dismember score, and a torn
    /// Head, Chest or Spine forces the RELAX state.
    /// </summary>
    public List<string> listTearedPart;
    /// <summary>
    /// Names of parts with a broken bone, each at most once; a Head entry makes IsAlive false and
    /// forces RELAX.
    /// </summary>
    public List<string> listBreakPart;

    DollPart hip;
    public Transform pushStart;
    public Transform pushEnd;
    public Transform[] Holders;
    public AudioSource scream;
	public AudioSource ouch;

    /// <summary>
    /// Start of the current half-second air interval, reset on leaving the ground and after each
    /// air award.
    /// </summary>
    float startAirTime = 0f;
    /// <summary>
    /// Air awards paid in the current jump; each one raises the next award by 100.
    /// </summary>
    int airCount = 0;
    /// <summary>
    /// Sum of hip z angular velocity over physics steps, reset after each counted flip.
    /// </summary>
    float rotation = 0f;

    /// <summary>
    /// Hip speed above which a doll near the ground takes the GROUND_DEFEND pose.
    /// </summary>
    float relaxVelocity = 6f;
    float maxVelocity = 0f;

    public float TotalAirTime = 0;
    public float TotalFlipCount = 0;
    public float TotalDistance = 0;

    public bool isGrounded = false;
    bool onVehicle = false;

    /// <summary>
    /// Fixed joints made by startHoldVehicle; Unity destroys a joint that breaks, so entries turn
    /// null as holds fail or eject runs.
    /// </summary>
    private List<Joint> holderJoints;

    /// <summary>
    /// True while at least one holder joint still exists; false when none were made or all are
    /// gone.
    /// </summary>
    private bool holdVehicle
    {
        get
        {
            int connectCount = 0;
            foreach (Joint j in holderJoints)
            {
                if (j != null)
                {
                    connectCount++;
                }
            }
            return connectCount > 0;
        }
    }

    public Transform transformToFollow
    {
        get
        {
            return parts["Spine"].transform;
        }
    }

    public bool IsAlive
    {
        get
        {
            return !listBreakPart.Contains("Head");
        }
    }

    public int TearedCount
    {
        get
        {
            return listTearedPart.Count;
        }
    }

    private List<GroundDetector> checkGD;

    /// <summary>
    /// Set only in the FLY_DOWN state; Update then cycles flyDownPhase through flyDownPhaseTime to
    /// swap two arm and leg poses.
    /// </summary>
    bool flyingDown = false;
    float flyDownPhase = 0f;

    public float flyDownPhaseTime;
    public float springForce;

    /// <summary>
    /// Last state applied by updateDollBehavior; CheckState compares against it so springs change
    /// only on transitions.
    /// </summary>
    DOLL_SIMULATE_STATE state;

    private GameController gc;
    public int currentPose = 0;
    public LayerMask groundLayer;

    public float holderBreakForce;
    /// <summary>
    /// Set by StartSimulate; FixedUpdate measures the 1 s and 90 s run limits from it.
    /// </summary>
    float startSimulateTime;

    /// <summary>
    /// Vehicle passed to StartSimulate, or null; Update stops its engine once no holder joint is
    /// left.
    /// </summary>
    Vehicle holdingVehicle;

    const float STICK_AIR_SCORE = 100f;
    const float STICK_FLIP_SCORE = 200f;
    private float minPitch = 0.75f, maxPitch = 1f;

    void Awake()
    {
        // Every child rigidbody becomes a part; freezing Z position and X/Y rotation keeps motion
        // in the XY plane with spin only about Z.
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody p in bodies)
        {
            p.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            DollPart dollPart = p.gameObject.AddComponent<DollPart>();
            dollPart.OnHit += OnPartHit;
            dollPart.OnBoneBreak += OnPartBreak;
            dollPart.OnTear += OnPartTear;
            // Each part gets its own audio object, whose children DollPart reads as its hit and
            // bone-break sources.
            var audio = Object.Instantiate(dollAudioPrefab, dollPart.transform);
            dollPart.setAudioComponent(audio);
            DontGoThroughThings dnt = p.gameObject.AddComponent<DontGoThroughThings>();
            dnt.layerMask = groundLayer;
            // Dictionary.Add throws on a second body with the same name, so part names must be
            // unique.
            this.parts.Add(dollPart.name, dollPart);
        }
        // Hip must exist; grounding, speed, air, flip and end-of-run checks all read it.
        hip = this.parts["Hip"];
        checkGD = new List<GroundDetector>();
        anima = GetComponent<DollAnima>();
        holderJoints = new List<Joint>();

        this.ouch.clip = this.ouchClip;
        this.scream.clip = this.screamClip;
    }

    void Start()
    {
        gc = GameController.instance;
        isGrounded = true;
        onVehicle = false;
        state = DOLL_SIMULATE_STATE.RELAX;
        foreach (DollPart part in parts.Values)
        {
            float multi = getPartDamageMultiplier(part.gameObject.name);
            // Left parts take alterColor and sorting order 0, Right parts order 10 and the rest 5,
            // so right limbs draw over the torso and left limbs behind it.
            Color c = part.name.Contains("Left") ? alterColor : mainColor;
            int orderInLayer = 5;
            if (part.name.Contains("Left"))
            {
                orderInLayer = 0;
            }
            else if (part.name.Contains("Right"))
            {
                orderInLayer = 10;
            }
            // setPart gives the part its owner; until this runs the part ignores collisions.
            part.setPart(this, multi, c, orderInLayer, partJointBreakForce);
        }

        if (GameTimeManager.instance != null)
        {
            GameTimeManager.instance.OnGameTimeChange += OnGameTimeChange;
        }
    }

    private void OnGameTimeChange(float timeScale)
    {
        // Audio pitch follows the time scale so slowed time lowers every voice; Scream later
        // overrides scream.pitch with its own random value.
        this.scream.pitch = timeScale;
        this.ouch.pitch = timeScale;
        foreach (var p in this.parts.Values)
        {
            p.ChangePitch(timeScale);
        }
    }
    void OnDestroy()
    {
        // Unsubscribes from every part and the time manager so no handler runs on a destroyed
        // doll.
        foreach (DollPart part in parts.Values)
        {
            part.OnHit -= this.OnPartHit;
            part.OnBoneBreak -= this.OnPartBreak;
            part.OnTear -= this.OnPartTear;
        }

        if (GameTimeManager.instance != null)
        {
            GameTimeManager.instance.OnGameTimeChange -= OnGameTimeChange;
        }
    }


    void Update()
    {
        if (gc == null)
        {
            return;
        }
        if (gc.State != GAMESTATE.SIMULATING)
        {
            return;
        }
        // Example with flyDownPhaseTime 1: from phase 0 to 0.5 the right arm targets 130 and the
        // left 100 degrees, from 0.5 to 1 they swap, and past 1 the phase restarts at 0; the
        // targets are rewritten every frame while flying down.
        if (flyingDown)
        {
            flyDownPhase += Time.deltaTime;
            if (flyDownPhase > flyDownPhaseTime)
            {
                flyDownPhase = 0f;
            }
            if (flyDownPhase < flyDownPhaseTime * 0.5f)
            {
                //first
                //flyDown
                parts["Spine"].SetSpring(springForce, 0f, -5);
                parts["Chest"].SetSpring(springForce, 0f, -5);
                parts["Head"].SetSpring(springForce, 0f, -10);
                parts["RightArm"].SetSpring(springForce, 0f, 130);
                parts["RightHand"].SetSpring(springForce, 0f, 45);
                parts["LeftArm"].SetSpring(springForce, 0f, 100f);
                parts["LeftHand"].SetSpring(springForce, 0f, 55);
                parts["RightLeg"].SetSpring(springForce, 0f, 15);
                parts["RightKnee"].SetSpring(springForce, 0f, -10);
                parts["LeftLeg"].SetSpring(springForce, 0f, 75);
                parts["LeftKnee"].SetSpring(springForce, 0f, -10);
                parts["LeftFoot"].SetSpring(springForce, 0f, -15);
                parts["RightFoot"].SetSpring(springForce, 0f, -15);
            }
            else
            {
                //second
                //flyDown
                parts["Spine"].SetSpring(springForce, 0f, -5);
                parts["Chest"].SetSpring(springForce, 0f, -5);
                parts["Head"].SetSpring(springForce, 0f, -10);
                parts["RightArm"].SetSpring(springForce, 0f, 100f);
                parts["RightHand"].SetSpring(springForce, 0f, 55);
                parts["LeftArm"].SetSpring(springForce, 0f, 130);
                parts["LeftHand"].SetSpring(springForce, 0f, 45);
                parts["RightLeg"].SetSpring(springForce, 0f, 75);
                parts["RightKnee"].SetSpring(springForce, 0f, -10);
                parts["LeftLeg"].SetSpring(springForce, 0f, 15);
                parts["LeftKnee"].SetSpring(springForce, 0f, -10);
                parts["LeftFoot"].SetSpring(springForce, 0f, -15);
                parts["RightFoot"].SetSpring(springForce, 0f, -15);
            }
        }

        // With no holder joint left, through eject, broken joints or no hold at all, the eject
        // button is hidden and the held vehicle's engine stopped, repeated each frame.
        if (!holdVehicle)
        {
            gc.ejectButton.SetActive(false);
            if (holdingVehicle != null)
            {
                holdingVehicle.stopEngine();
            }
        }
    }

    void FixedUpdate()
    {
        if (gc == null)
        {
            return;
        }
        if (gc.State != GAMESTATE.SIMULATING)
        {
            return;
        }
        // A run ends after 90 s; from 1 s on, hip speed under 7 starts the end countdown and
        // faster motion stops it, so the run ends once the body settles.
        float timeAfterSimulating = Time.time - startSimulateTime;
        if (timeAfterSimulating > 90f)
        {
            gc.endGame();
            return;
        }
        else if (timeAfterSimulating > 1f)
        {
            if (hip.rigidbody.velocity.magnitude < 7f)
            {
                gc.startCountEndGame();
            }
            else
            {
                gc.stopCountEndgame();
            }
        }
        //check grounded
        checkGD.Clear();
        bool beforeGrounded = isGrounded;
        isGrounded = hip.CheckForGrounded(checkGD);

        // Leaving the ground starts a fresh air timer and resets the air combo.
        if (beforeGrounded && !isGrounded)
        {
            //out Ground 
            startAirTime = Time.time;
            airCount = 0;
        }
        //in air?
        if (!isGrounded && Time.time - startAirTime > 0.5f)
        {
            startAirTime = Time.time;
            gc.score.addScore(Mathf.RoundToInt(STICK_AIR_SCORE * (1 + airCount)), SCORE_TYPE.AIR);
            airCount++;
            // Integer Random.Range excludes its upper bound, so this compares against 2 or 3; a
            // scream can start on the second or third award of a jump.
            if (airCount == Random.Range(2, 4))
            {
                Scream(Random.Range(minPitch, maxPitch));
            }
        }
        //total time in the air
        if (!isGrounded)
        {
            TotalAirTime += Time.fixedDeltaTime;
        }

        // total rotation
        rotation += hip.rigidbody.angularVelocity.z;
        if (Mathf.Abs(rotation) > 360)
        {
            rotation = 0f;
            gc.score.addScore(Mathf.RoundToInt(STICK_FLIP_SCORE * (1 + TotalFlipCount)), SCORE_TYPE.FLIP);
            TotalFlipCount++;
        }

        TotalDistance += hip.rigidbody.velocity.magnitude * Time.deltaTime;

        //max speed
        if (hip.rigidbody.velocity.magnitude > maxVelocity)
        {
            maxVelocity = hip.rigidbody.velocity.magnitude;
        }
        // Runs after the grounded check so CheckState sees this step's isGrounded.
        CheckState();
    }

    /// <summary>
    /// The animator is turned off so it stops driving the bones, and parts are reparented to the
    /// root and made non-kinematic before any force, since impulses on kinematic bodies have no
    /// effect.
    /// </summary>
    public void StartSimulate(float amount, Vehicle v)
    {
        anima.disable();
        foreach (DollPart part in parts.Values)
        {
            part.transform.parent = transform;
        }
        foreach (DollPart p in parts.Values)
        {
            p.rigidbody.isKinematic = false;
        }

        // Set before startHoldVehicle, which reads its holdMultiple.
        holdingVehicle = v;
        if (v != null)
        {
            startHoldVehicle();
            v.startEngine(amount, this);
            onVehicle = true;
        }
        else
        {
            AddArrowForce(amount);
            startAirTime = Time.time;
        }

        startSimulateTime = Time.time;
    }

    /// <summary>
    /// Every doll-part collider within 2 units of pushStart gets an impulse along pushEnd minus
    /// pushStart, unnormalized so the marker spacing scales it; pushForce 100, amount 2 and
    /// multiplier 1.0 give 50 per unit of that vector. With no collider nearby it returns before
    /// hiding pushStart.
    /// </summary>
    private void AddArrowForce(float amount)
    {
        Collider[] colls = Physics.OverlapSphere(pushStart.position, 2f);
        if (colls.Length == 0)
        {
            return;
        }
        float multi = Random.Range(0.9f, 1.1f);
        float addforce = multi * pushForce * amount / 4f;
        for (int i = 0; i < colls.Length; i++)
        {
            DollPart p = colls[i].GetComponent<DollPart>();
            if (p != null)
            {
                Vector3 dir = pushEnd.position - pushStart.position;
                p.rigidbody.AddForceAtPosition(dir * addforce, pushStart.position, ForceMode.Impulse);
            }
        }
        pushStart.gameObject.SetActive(false);
    }

    /// <summary>
    /// For each holder point, the first collider within 2 units that is not a doll part and has a
    /// rigidbody is fixed to the holder's parent at the holder's local position; a holder with no
    /// such collider makes no joint.
    /// </summary>
    private void startHoldVehicle()
    {
        foreach (Transform t in Holders)
        {
            Collider[] colls = Physics.OverlapSphere(t.position, 2f);
            Rigidbody r = null;
            foreach (Collider c in colls)
            {
                if (c.GetComponent<DollPart>() == null && c.attachedRigidbody != null)
                {
                    r = c.attachedRigidbody;
                    break;
                }
            }
            if (r != null)
            {
                FixedJoint joint = t.parent.gameObject.AddComponent<FixedJoint>();
                joint.anchor = t.localPosition;
                joint.connectedBody = r;
                // Break force and torque both equal holderBreakForce scaled by the vehicle's
                // holdMultiple.
                var breakTorque = holderBreakForce * holdingVehicle.holdMultiple;
                joint.breakTorque = breakTorque;
                joint.breakForce = breakTorque;
                holderJoints.Add(joint);
                joint.enablePreprocessing = false;
                onVehicle = true;
            }
        }
    }

    /// <summary>
    /// Destroying the joints leaves holdVehicle false, so a following Update hides the eject button
    /// and stops the engine; the upward hip impulse throws the body clear.
    /// </summary>
    public void eject()
    {
        foreach (FixedJoint f in holderJoints)
        {
            if (f != null)
            {
                Destroy(f);
            }
        }
        hip.rigidbody.AddForce(Vector3.up * 450f, ForceMode.Impulse);
    }

    public AudioClip ouchClip;
    public AudioClip screamClip;

    /// <summary>
    /// Hit damage always scores; the ouch sound plays only for Head or Chest hits when the sound
    /// setting and allowSound are both on.
    /// </summary>
    void OnPartHit(int damage, DollPart part)
    {
        if (PlayerPersistentData.instance.Sound)
        {
            if (part.name == "Head" || part.name == "Chest")
            {
                if (allowSound)
                {
                    ouch.Play();
                }
            }
        }

        if (gc != null)
        {
            gc.score.addScore(damage, SCORE_TYPE.DAMAGE);
        }
    }

    /// <summary>
    /// Every break scores, even a repeat on the same part; the name is recorded once.
    /// </summary>
    void OnPartBreak(int damage, DollPart part)
    {
        if (gc != null)
        {
            gc.score.addScore(damage, SCORE_TYPE.BONEBREAK);
        }
        if (!listBreakPart.Contains(part.name))
        {
            listBreakPart.Add(part.name);
        }
    }
    /// <summary>
    /// A torn head stops any scream and Scream refuses to start again. The score is multiplier × 75
    /// × (4 + torn count including this part): a Head torn first gives 1.25 × 75 × 5 = 468.75,
    /// rounded to 469.
    /// </summary>
    void OnPartTear(DollPart part)
    {
        if (part.name == "Head")
        {
            StopScream();
        }
        if (!listTearedPart.Contains(part.name))
        {
            listTearedPart.Add(part.name);
        }
        float damage = part.partDamageMulti * 75f * (4 + listTearedPart.Count);
        if (gc != null)
        {
            gc.score.addScore(Mathf.RoundToInt(damage), SCORE_TYPE.DISMEMBER);
        }
    }

    /// <summary>
    /// Core parts take 1.25, names containing Foot 0.75, everything else 1.
    /// </summary>
    float getPartDamageMultiplier(string pName)
    {
        if (pName == "Head" || pName == "Hip" || pName == "Spine" || pName == "Chest")
        {
            return 1.25f;
        }
        else if (pName.Contains("Foot"))
        {
            return 0.75f;
        }
        return 1f;
    }

    /// <summary>
    /// Linear scan by name; returns null where getPart would throw.
    /// </summary>
    DollPart findPart(string pName)
    {
        foreach (DollPart dp in parts.Values)
        {
            if (dp.name == pName)
            {
                return dp;
            }
        }
        return null;
    }

    /// <summary>
    /// Plays only when sound is allowed and enabled, no scream is already playing and the head is
    /// still attached.
    /// </summary>
    public void Scream(float pitch = 1f)
    {
        if (!allowSound)
        {
            return;
        }
        if (!PlayerPersistentData.instance.Sound)
        {
            return;
        }
        if (scream.isPlaying)
        {
            return;
        }
        if (listTearedPart.Contains("Head"))
        {
            return;
        }
        scream.pitch = pitch;
        scream.Play();
    }

    public void StopScream()
    {
        if (!scream.isPlaying)
        {
            return;
        }
        scream.Stop();
    }

    /// <summary>
    /// States are picked in priority order: a broken head or a torn head, chest or spine relaxes
    /// the body; holding a nearby vehicle gives ON_VEHICLE; otherwise ground near a predicted point
    /// decides between flying and ground states.
    /// </summary>
    void CheckState()
    {
        if (gc.State != GAMESTATE.SIMULATING)
        {
            return;
        }
        DOLL_SIMULATE_STATE c = DOLL_SIMULATE_STATE.RELAX;
        bool nearVehicle = false;

        // onVehicle clears once no VehiclePart collider, or child of one, lies within 5 units of
        // the hip; this method never sets it back.
        if (onVehicle)
        {
            Collider[] colls = Physics.OverlapSphere(parts["Hip"].transform.position, 5f);
            foreach (Collider col in colls)
            {
                if (col.GetComponent<VehiclePart>() != null || (col.transform.parent != null && col.transform.parent.GetComponent<VehiclePart>() != null))
                {
                    nearVehicle = true;
                    break;
                }
            }
        }

        if (onVehicle && !nearVehicle)
        {
            onVehicle = false;
        }
        if (listBreakPart.Contains("Head") || listTearedPart.Contains("Head") || listTearedPart.Contains("Chest") || listTearedPart.Contains("Spine"))
        {
            c = DOLL_SIMULATE_STATE.RELAX;
        }
        else if (nearVehicle && holdVehicle)
        {
            //hold vehicle
            c = DOLL_SIMULATE_STATE.ON_VEHICLE;
        }
        else
        {
            bool checkGround = false;
            // The probe is centred half a second ahead of the head along the hip velocity; any
            // Ground within 3.2 units of that point counts as landing soon.
            Collider[] cols = Physics.OverlapSphere(parts["Head"].transform.position + parts["Hip"].rigidbody.velocity * 0.5f, 3.2f);
            foreach (Collider col in cols)
            {
                if (col.GetComponent<Ground>() != null)
                {
                    checkGround = true;
                    break;
                }
            }
            if (!checkGround && !isGrounded)
            {
                //in the air
                if (hip.rigidbody.velocity.y > 3f)
                {
                    c = DOLL_SIMULATE_STATE.FLY_UP;
                }
                else
                {
                    c = DOLL_SIMULATE_STATE.FLY_DOWN;
                }
            }
            //if hit ground
            else if (parts["Hip"].rigidbody.velocity.magnitude > relaxVelocity)
            {
                c = DOLL_SIMULATE_STATE.GROUND_DEFEND;
            }
            else
            {
                c = DOLL_SIMULATE_STATE.RELAX;
            }
        }

        // Springs change only on a transition, so a steady state does not rewrite the joints each
        // step.
        if (c != state)
        {
            state = c;
            updateDollBehavior(c);
        }
    }

    /// <summary>
    /// flyingDown is cleared first so leaving FLY_DOWN ends the alternating pose in Update; angles
    /// are hinge spring targets per part.
    /// </summary>
    void updateDollBehavior(DOLL_SIMULATE_STATE newState)
    {
        flyingDown = false;
        switch (newState)
        {
            case DOLL_SIMULATE_STATE.RELAX:
                {
                    foreach (DollPart part in parts.Values)
                    {
                        // Every hinge is pulled toward angle 0 with three quarters of springForce.
                        part.SetSpring(springForce * 0.75f, 0f, 0f);
                    }
                }
                break;
            case DOLL_SIMULATE_STATE.GROUND_DEFEND:
                {
                    parts["Spine"].SetSpring(springForce, 0f, -25);
                    parts["Chest"].SetSpring(springForce, 0f, -25);
                    parts["Head"].SetSpring(springForce, 0f, -25);
                    parts["RightArm"].SetSpring(springForce, 0f, 100f);
                    parts["RightHand"].SetSpring(springForce, 0f, 30);
                    parts["LeftArm"].SetSpring(springForce, 0f, 140);
                    parts["LeftHand"].SetSpring(springForce, 0f, 60);
                    parts["RightLeg"].SetSpring(springForce, 0f, 120);
                    parts["RightKnee"].SetSpring(springForce, 0f, -90);
                    parts["LeftLeg"].SetSpring(springForce, 0f, 120);
                    parts["LeftKnee"].SetSpring(springForce, 0f, -90);
                    parts["LeftFoot"].SetSpring(springForce, 0f, 0);
                    parts["RightFoot"].SetSpring(springForce, 0f, 0);
                }
                break;
            case DOLL_SIMULATE_STATE.ON_VEHICLE:
                {
                    // Each jointed part is stiffened at double force around its current angle,
                    // holding whatever pose it has.
                    foreach (DollPart part in parts.Values)
                    {
                        if (part.partHingeJoint != null)
                        {
                            part.SetSpring(springForce * 2f, 0f);
                        }
                    }
                }
                break;
            case DOLL_SIMULATE_STATE.FLY_UP:
                {
                    parts["Spine"].SetSpring(springForce, 0f, 10);
                    parts["Chest"].SetSpring(springForce, 0f, 10);

                    parts["Head"].SetSpring(springForce, 0f, 15);
                    parts["RightArm"].SetSpring(springForce, 0f, 140);
                    parts["RightHand"].SetSpring(springForce, 0f, 60);
                    parts["LeftArm"].SetSpring(springForce, 0f, 100f);
                    parts["LeftHand"].SetSpring(springForce, 0f, 30);
                    parts["RightLeg"].SetSpring(springForce, 0f, -5);
                    parts["RightKnee"].SetSpring(springForce, 0f, -15);
                    parts["LeftLeg"].SetSpring(springForce, 0f, -20);
                    parts["LeftKnee"].SetSpring(springForce, 0f, -15);
                    parts["LeftFoot"].SetSpring(springForce, 0f, 0);
                    parts["RightFoot"].SetSpring(springForce, 0f, 0);
                }
                break;
            case DOLL_SIMULATE_STATE.FLY_DOWN:
                {
                    //lift hands up and down
                    flyingDown = true;
                    flyDownPhase = 0f;
                }
                break;
        }
    }

    /// <summary>
    /// A new prefix restarts at pose 0, while the same prefix replays currentPose.
    /// </summary>
    public void loadPose(string prefix)
    {
        if (prefix != savedPrefix)
        {
            currentPose = 0;
        }
        savedPrefix = prefix;
        anima.playPose(prefix, currentPose);
    }

    /// <summary>
    /// The index is ignored when the prefix changes: with savedPrefix Ball, loadPose("Bicycle", 2)
    /// plays pose 0.
    /// </summary>
    public void loadPose(string prefix, int index)
    {
        if (prefix != savedPrefix)
        {
            index = 0;
        }
        savedPrefix = prefix;
        currentPose = index;
        anima.playPose(prefix, index);
    }

    /// <summary>
    /// Wraps past the last pose to 0; for a prefix with two poses the order is 0, 1, 0.
    /// </summary>
    public void nextPose()
    {
        currentPose++;
        if (!anima.checkHasPose(savedPrefix, currentPose))
        {
            currentPose = 0;
        }
        anima.playPose(savedPrefix, currentPose);
    }

    /// <summary>
    /// Stepping below 0 wraps to the last pose, count minus one.
    /// </summary>
    public void prevPose()
    {
        currentPose--;
        if (!anima.checkHasPose(savedPrefix, currentPose))
        {
            currentPose = anima.getMaxPose(savedPrefix) - 1;
        }
        anima.playPose(savedPrefix, currentPose);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown name.
    /// </summary>
    public DollPart getPart(string partName)
    {
        return parts[partName];
    }

    /// <summary>
    /// Each part needs a Collider on its own GameObject for this call.
    /// </summary>
    public void IgnoreCollider(Collider c)
    {
        foreach (DollPart part in parts.Values)
        {
            Physics.IgnoreCollision(part.GetComponent<Collider>(), c);
        }
    }

    /// <summary>
    /// Clears linear velocity only; angular velocity is kept.
    /// </summary>
    public void NoVelocity()
    {
        foreach (DollPart part in parts.Values)
        {
            part.rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Only sets linear and angular drag of every part to 0.4.
    /// </summary>
    public void FreezeDoll()
    {
        foreach (DollPart part in parts.Values)
        {
            part.rigidbody.drag = 0.4f;
            part.rigidbody.angularDrag = 0.4f;
        }
    }

    public GameObject dollCustomFace;
    [SerializeField]
    private RawImage dollFace;

    /// <summary>
    /// A null image hides the custom face object, but the texture and aspect ratio are still
    /// assigned.
    /// </summary>
    public void SetFace(Texture image, float aspectRatio)
    {
        if (image == null)
        {
            dollCustomFace.SetActive(false);
        }
        else
        {
            dollCustomFace.SetActive(true);
        }

        dollFace.texture = image;
        dollFace.GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;
    }
    public string savedPrefix;
    public GameObject bloodPrefab;
    public GameObject bloodTearPrefab;
    public GameObject dollAudioPrefab;
    /// <summary>
    /// When false, the doll's scream and ouch and every part's hit and bone sounds stay silent.
    /// </summary>
    public bool allowSound = true;
}
