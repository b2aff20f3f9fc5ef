/*
 * One breakable body of a vehicle. setVehiclePart, called from Vehicle.Start, links the part to
 * its vehicle, collects child sprites, applies break limits to its joint and marks it as core when
 * its parent has no Joint. When the joint breaks, Unity calls OnJointBreak, which stops the engine
 * for a core part, counts the break, shows particles and adds VEHICLE score. Collisions faster
 * than a threshold play the hit sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclePart : GroundDetector
{
	private Vehicle vehicle;
	public Joint partJoint;
	public new Rigidbody rigidbody;
    public List<SpriteRenderer> listSprite;
    public AudioSource hitAudio;
    public AudioSource crashAudio;
    public bool corePart;
    float minDamageToSound = 70;
    
    public void setAudioComponent(GameObject audioComponent)
    {
        // The audio prefab must have the hit source as child 0 and the crash source as child 1.
        hitAudio = audioComponent.transform.GetChild(0).GetComponent<AudioSource>();
        crashAudio = audioComponent.transform.GetChild(1).GetComponent<AudioSource>();
    }

    private void OnJointBreak(float breakForce)
	{
		if(corePart)
        {
            vehicle.stopEngine();
        }
		vehicle.totalBreaks++;
        GameParticlesManager.instance.showGearParticle(transform.position);
        // Only break force above 1.1e9 earns points: the excess is divided by 1e7 and doubled,
        // then a quarter of the mass is added. For example, 1.3e9 with mass 4 gives 20·2+1 = 41,
        // which is scored as 4100.
        float score = Mathf.Clamp(breakForce / 10000000 - 110,0,float.MaxValue) * 2 + GetComponent<Rigidbody>().mass * 0.25f;
        if (GameController.instance != null)
        {
            GameController.instance.score.addScore(Mathf.RoundToInt(score * 100), SCORE_TYPE.VEHICLE);
        }
        if (PlayerPersistentData.instance.Sound)
            if (vehicle.allowSound)
                crashAudio.Play();
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);
        // Only impacts with a relative speed above 70 play the hit sound.
        if (collision.relativeVelocity.magnitude > minDamageToSound)
            if (PlayerPersistentData.instance.Sound)
                if (vehicle.allowSound)
                    hitAudio.Play();
    }

    public void setVehiclePart(float breakForce, float breakTorque, Vehicle v)
	{
		vehicle = v;
        listSprite = new List<SpriteRenderer>();
        for (int i = 0; i< transform.childCount; i++)
        {
            var spr = transform.GetChild(i).GetComponent<SpriteRenderer>();
            if (spr != null)
            {
                listSprite.Add(spr);
            }
        }

        partJoint = GetComponent<Joint>();
		rigidbody = GetComponent<Rigidbody>();
        // Caps the part's spin at 20 radians per second.
        rigidbody.maxAngularVelocity = 20;

        if (partJoint != null)
        {
            partJoint.breakForce = breakForce;
            partJoint.breakTorque = breakTorque;
            
        }

        // A part whose parent has no Joint counts as core; breaking any core part's joint stops
        // the engine.
        if (transform.parent.GetComponent<Joint>() == null)
            corePart = true;
    }

	public void setColor(Color c)
    {
        foreach (var spr in listSprite)
        {
            spr.color = c;
        }
    }

    public void ChangePitch(float pitch)
    {
        // The audio sources are set only through setAudioComponent, so parts without them are
        // skipped.
        if (crashAudio == null || hitAudio == null)
            return;
        crashAudio.pitch = pitch;
        hitAudio.pitch = pitch;
    }
}
