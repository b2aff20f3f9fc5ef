/*
 * Base vehicle. Awake turns each child Rigidbody not tagged CustomItem into a VehiclePart, or a
 * VehicleWheel when its name contains Wheel, gives each part an audio prefab instance, and starts
 * the engine sound on the first part. Start hands each part the break limits and this vehicle, and
 * subscribes to game time changes to repitch the part sounds. startEngine releases the parts,
 * drives the wheel motors and lets Update raise the engine pitch; stopEngine halts the wheels and
 * the sound. Subclasses override startEngine for other launches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Vehicle : InstantiateObject
{
    [SerializeField]
    protected List<VehiclePart> parts;
    public AudioSource engineAudio;
    public float breakForce;
    public float breakTorque;
    public float targetVelocity;
    public float force;
    public string prefix;
    public int totalBreaks;
    public AudioClip vehicleEngine;
    public GameObject vehicleAudioPrefab;

    public int holdMultiple = 1;

    private bool running;
    private float timeRun = 0;

    private List<VehicleWheel> wheels = new List<VehicleWheel>();
    /// <summary>
    /// The first part found in Awake is the one subclasses push and the one the engine sound is
    /// taken from.
    /// </summary>
    public VehiclePart PartToPush { get { return parts[0]; } }

    public bool allowSound = true;

    void Awake()
    {
        // Any serialized list is replaced, so parts holds exactly the children found at this
        // point.
        parts = new List<VehiclePart>();
        Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody bodyPart in rbs)
        {
            if (bodyPart.gameObject.CompareTag("CustomItem")) continue;
            VehiclePart partScript = null;
            if (bodyPart.gameObject.name.Contains("Wheel"))
            {
                partScript = bodyPart.gameObject.AddComponent<VehicleWheel>();
            }
            else
            {
                partScript = bodyPart.gameObject.AddComponent<VehiclePart>();
            }
            if (partScript != null)
                parts.Add(partScript);

            GameObject audioComponent = Instantiate(vehicleAudioPrefab, partScript.transform);

            partScript.setAudioComponent(audioComponent);
        }
        // Without parts, or with sound disallowed, engineAudio keeps whatever the inspector
        // assigned.
        if (parts.Count == 0) { return; }
        if (!allowSound) { return; }
        engineAudio = parts[0].GetComponent<AudioSource>();
        if (engineAudio != null)
        {
            engineAudio.clip = vehicleEngine;
            if (PlayerPersistentData.instance.Sound)
                engineAudio.Play();
        }
    }

    // Use this for initialization
    void Start()
    {
        foreach (VehiclePart vp in parts)
        {
            vp.setVehiclePart(breakForce, breakTorque, this);
        }

        if (GameTimeManager.instance != null)
            GameTimeManager.instance.OnGameTimeChange += OnGameTimeChange;
    }

    void OnDestroy()
    {
        if (GameTimeManager.instance != null)
            GameTimeManager.instance.OnGameTimeChange -= OnGameTimeChange;
    }

    void Update()
    {
        if (engineAudio == null)
            return;
        if (running)
        {
            timeRun += Time.deltaTime;
            // Pitch starts at 1 and rises by one for each second of running, capped at 5; for
            // example, 2.5 s in gives 3.5.
            engineAudio.pitch = Mathf.Clamp(1 + timeRun, 0, 5);
        }
    }

    void OnGameTimeChange(float timeScale)
    {
        foreach (VehiclePart vp in parts)
        {
            vp.ChangePitch(timeScale);
        }
    }

    public virtual void startEngine(float amount, Doll d)
    {
        foreach (VehiclePart vp in parts)
            vp.transform.parent = this.transform;
        foreach (VehiclePart vp in parts)
        {
            vp.rigidbody.isKinematic = false;
            var vw = vp.GetComponent<VehicleWheel>();
            if (vw != null)
                wheels.Add(vw);
        }
        // Each wheel's motor speed and force are scaled by the launch amount.
        foreach (VehicleWheel vw in wheels)
        {
            vw.startWheel(targetVelocity, force, amount);
        }

        running = true;
    }

    /// <summary>
    /// Before startEngine, the wheels list is empty, so only the engine sound stops.
    /// </summary>
    public void stopEngine()
    {
        foreach (VehicleWheel vw in wheels)
        {
            vw.stopWheel();
        }
        if (engineAudio != null)
            engineAudio.Stop();
        running = false;
    }
}
