/*
 * A blade that, once shot, moves along its right axis each frame until it hits a non-trigger
 * collider. It then explodes at once on a collider without a rigidbody, or sticks to the body with
 * a FixedJoint, damages doll parts and explodes a second later. The forward raycast in Update and
 * OnTriggerEnter both lead into attach, which canAttach limits to a single hit.
 */
using UnityEngine;

public class ExplodingBlade : Explosive
{
    bool flying = false;
    public float speed;
    new Collider collider;
    Vector3 shootVector;
    RaycastHit hitR;
    bool canAttach = true;
    /// <summary>
    /// Looked up on every access instead of cached, and hides the inherited member.
    /// </summary>
    new Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

    void Awake()
    {
        collider = GetComponent<Collider>();
    }

    void Update()
    {
        if (flying == false)
        {
            return;
        }

        // Movement is set by hand, not by physics, so speed is in units per second along the
        // direction fixed when shoot was called.
        transform.position += shootVector * speed * Time.deltaTime;
        // get a ray forward
        if (Physics.Raycast(transform.position, shootVector, out hitR, 1f))
        {
            if (hitR.collider.attachedRigidbody == null)
            {
                attach(hitR.collider);
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (flying)
        {
            attach(other);
        }
    }

    public void shoot()
    {
        shootVector = transform.right;
        flying = true;

        // Unparenting stops the blade from following its launcher once it is in flight.
        transform.parent = null;
    }

    void attach(Collider c)
    {
        if (!canAttach)
        {
            return;
        }

        // Triggers are passed over without using up the single attach.
        if (c.isTrigger)
        {
            return;
        }

        canAttach = false;
        flying = false;

        if(c.attachedRigidbody == null)
        {
            BlowUp();
            return;
        }
        FixedJoint joint = gameObject.AddComponent<FixedJoint>();

        // Turns the blade into a gravity-driven solid body so it hangs from the joint; the
        // constraints keep it in the XY plane.
        collider.isTrigger = false;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

        joint.connectedBody = c.attachedRigidbody;


        if (c.attachedRigidbody == null)
        {
            Physics.IgnoreCollision(collider, c, true);
        }

        joint.enablePreprocessing = false;

        if (c.GetComponent<DollPart>() != null)
        {
            DollPart dp = c.GetComponent<DollPart>();
            dp.IgnoreCollider(collider);
            // Damage scales with flight speed: speed 20 and partDamageMulti 1.5 give 30.
            dp.Damage((int)(speed * dp.partDamageMulti), c.transform.position);
            dp.doll.NoVelocity();
        }

        if (c.attachedRigidbody != null)
        {
            c.attachedRigidbody.AddForce(shootVector * 200, ForceMode.Impulse);
        }
        Invoke("BlowUp", 1.0f);
        Invoke("SlowEffect", 1.0f);
    }

    /// <summary>
    /// Returns early when the joint no longer has a connected body; otherwise it slows time if the
    /// player's Slow setting is on and a GameTimeManager exists.
    /// </summary>
    void SlowEffect()
    {
        // check if attach
        if (GetComponent<FixedJoint>().connectedBody == null)
            return;


        if (PlayerPersistentData.instance.Slow && GameTimeManager.instance != null)
        {
            GameTimeManager.instance.slowTime(0.5f);
        }
    }
}
