/*
 * One rigid limb of the ragdoll: it turns collisions into damage, flashes its sprites red, briefly
 * shows a bone sprite, plays sounds, and raises hit, bone-break and tear events for Doll to score.
 * Doll adds it in Awake, then setPart supplies owner, multiplier, colour, sorting order and joint
 * break limits; until then collisions are ignored. The part's HingeJoint links it to a
 * neighbouring part, and that joint turning null after a break is read as a tear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DollPart : GroundDetector
{

    private List<SpriteRenderer> listSprite;
    //doll parts
    private GameObject boneSprite;
    public HingeJoint partHingeJoint;
    //audio
    private AudioSource hitAudio;
    private AudioSource boneBreakAudio;

    public new Rigidbody rigidbody;
    public Doll doll { get; set; }

    public float partDamageMulti = 1f;

    private Color baseColor;
    float lerping;

    /// <summary>
    /// Seconds the bone sprite stays visible and time is slowed, and seconds the red flash takes to
    /// fade.
    /// </summary>
    float boneShowTime = 0.5f;
    float hitTime = 2f;

    public int minDamage
    {
        get
        {
            return doll.minDamage;
        }
    }

    DollPart connected;
    Color hitColor = new Color32(171, 34, 39, 255);

    /// <summary>
    /// Expects the audio object's first child to hold the hit source and its second the bone-break
    /// source.
    /// </summary>
    public void setAudioComponent(GameObject audioComponent)
    {
        hitAudio = audioComponent.transform.GetChild(0).GetComponent<AudioSource>();
        boneBreakAudio = audioComponent.transform.GetChild(1).GetComponent<AudioSource>();
    }

    void Awake()
    {
        listSprite = new List<SpriteRenderer>();
        // Child sprites whose name contains "bone" become the bone sprite; the rest are coloured
        // and sorted.
        for (int i = 0; i < transform.childCount; i++)
        {
            SpriteRenderer sr = transform.GetChild(i).GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                //boneSprite
                if (!sr.name.Contains("bone"))
                {
                    listSprite.Add(sr);
                }
                else
                {
                    boneSprite = sr.gameObject;
                }
            }
        }

        partHingeJoint = GetComponent<HingeJoint>();
        rigidbody = GetComponent<Rigidbody>();
        // A part with no hinge joint counts as torn from the start, so it never raises a tear.
        if (partHingeJoint != null)
        {
            teared = false;
            connected = partHingeJoint.connectedBody.GetComponent<DollPart>();
        }
        else
        {
            teared = true;
        }
    }

    bool teared = true;

    public void setPart(Doll doll, float partDamageMulti, Color baseColor, int orderInLayer, int jointBreakForce)
    {
        this.doll = doll;
        this.partDamageMulti = partDamageMulti;
        this.baseColor = baseColor;
        if (partHingeJoint != null)
        {
            //add break force to joints
            partHingeJoint.breakForce = jointBreakForce;
            partHingeJoint.breakTorque = jointBreakForce;
        }
        //set color and layer orders
        foreach (SpriteRenderer sr in listSprite)
        {
            // Sprites named "rrr" keep their own sorting order and colour.
            if (!sr.gameObject.name.Equals("rrr"))
            {
                sr.sortingOrder = orderInLayer;
            }
        }
        setColor(baseColor);
    }

    void Update()
    {
        // Unity destroys a HingeJoint that exceeds its break limits, and this check then sees
        // null; teared makes the tear event and blood at the connected part happen once.
        if (partHingeJoint == null && !teared)
        {
            teared = true;
            if (OnTear != null)
            {
                OnTear(this);
            }

            GameParticlesManager.instance.showTearParticle(doll.bloodTearPrefab, connected);
        }

        // The flash fades from hitColor back to baseColor over hitTime: with hitTime 2, one second
        // after a hit the colour is halfway.
        if (lerping > 0f)
        {
            lerping -= Time.deltaTime;
            Color c = Color.Lerp(baseColor, hitColor, lerping / hitTime);
            setColor(c);
        }
    }

    public event System.Action<int, DollPart> OnHit;

    public event System.Action<int, DollPart> OnBoneBreak;

    public event System.Action<DollPart> OnTear;

    /// <summary>
    /// Damage is relative speed times the multiplier, truncated: 12.9 × 1.25 = 16.125 gives 16.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        if (doll == null)
        {
            return;
        }

        int damage = (int)(collision.relativeVelocity.magnitude * partDamageMulti);
        Damage(damage, collision.contacts[0].point);
    }

    /// <summary>
    /// Torn parts take no damage. Above minDamage the part flashes, raises OnHit and spawns blood;
    /// above partBreakForce as well it shows the bone and raises OnBoneBreak.
    /// </summary>
    public void Damage(int damage, Vector3 position)
    {
        if (doll.listTearedPart.Contains(this.name))
        {
            return;
        }

        if (damage > doll.minDamage)
        {
            showHit();
            if (OnHit != null)
            {
                OnHit(damage, this);
            }
            GameParticlesManager.instance.showParticle(doll.bloodPrefab, position, Vector3.zero, null, 3f);

            if (damage > doll.partBreakForce && !doll.listTearedPart.Contains(this.name))
            {
                showBone();
                if (OnBoneBreak != null)
                {
                    OnBoneBreak(damage, this);
                }
            }
        }
    }

    public void showBone()
    {
        //head speical
        if (name.Equals("Head") || name.Equals("Hip") || name.Equals("Spine") || name.Equals("Chest"))
        {
            // showBone runs before OnBoneBreak adds the name to listBreakPart, so time slows only
            // on the first break of each core part.
            if (!doll.listBreakPart.Contains(name) && GameTimeManager.instance != null) //only BoneBreak
            {
                GameTimeManager.instance.slowTime(boneShowTime);
            }
        }

        // Started by name so that stopping by name ends an earlier flash.
        this.StopCoroutine("coroShowBone");
        this.StartCoroutine("coroShowBone");

        //sound
        if (!PlayerPersistentData.instance.Sound)
        {
            return;
        }
        if (doll.allowSound)
        {
            boneBreakAudio.Play();
        }
    }

    /// <summary>
    /// Shows the bone sprite for boneShowTime seconds, then hides it.
    /// </summary>
    IEnumerator coroShowBone()
    {
        boneSprite.SetActive(true);
        yield return new WaitForSeconds(boneShowTime);

        boneSprite.SetActive(false);
    }

    public void showHit()
    {
        lerping = hitTime;
        setColor(hitColor);

        //hit sound
        if (!PlayerPersistentData.instance.Sound)
        {
            return;
        }
        if (doll.allowSound)
        {
            hitAudio.Play();
        }

    }

    void setColor(Color c)
    {
        foreach (SpriteRenderer sr in listSprite)
        {
            if (!sr.gameObject.name.Equals("rrr"))
            {
                sr.color = c;
            }
        }
    }

    public void SetSpring(float springForce, float damper, float angle)
    {
        if (partHingeJoint == null)
        {
            return;
        }
        // targetPosition is the hinge angle in degrees the spring pulls toward; damper 0 leaves
        // the motion undamped.
        JointSpring spring = new JointSpring();
        spring.spring = springForce;
        spring.damper = damper;
        spring.targetPosition = angle;

        partHingeJoint.spring = spring;
        partHingeJoint.useSpring = true;
    }

    public void SetSpring(float springForce, float damper)
    {
        if (partHingeJoint == null)
        {
            return;
        }
        JointSpring spring = new JointSpring();
        spring.spring = springForce;
        spring.damper = damper;
        // Targeting the present angle makes the joint hold its current bend.
        spring.targetPosition = partHingeJoint.angle;

        partHingeJoint.spring = spring;
        partHingeJoint.useSpring = true;
    }

    /// <summary>
    /// Applies to every part of the owning doll, not just this one.
    /// </summary>
    public void IgnoreCollider(Collider c)
    {
        doll.IgnoreCollider(c);
    }

    public void ChangePitch(float pitch)
    {
        this.boneBreakAudio.pitch = pitch;
        this.hitAudio.pitch = pitch;
    }
}
