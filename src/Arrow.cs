/*
 * Moves a fired projectile straight along its aim each frame and, on its first valid hit, turns it
 * into a gravity-driven rigidbody joined to what it struck. A one-unit raycast ahead in Update
 * finds colliders without a rigidbody, while trigger contact covers the rest; both paths end in
 * attach, and canAttach allows one successful attachment. Explosive and Bomb targets are blown up
 * instead, and the arrow is destroyed.
 */
using UnityEngine;

public class Arrow : GroundDetector
{
  bool flying, canAttach = true;
  public float speed;
  new Collider collider;

  public string attachedName = string.Empty;

  private Rigidbody rigidbody
  {
    get { return GetComponent<Rigidbody>(); }
  }

  private void Awake()
  {
    collider = GetComponent<Collider>();
    arrowAudio = gameObject.AddComponent<AudioSource>();
    arrowAudio.volume = 0.1f;
    arrowAudio.playOnAwake = false;
  }

  RaycastHit hitR;
  Vector3 shootVector;

  private void Update()
  {
    if (!flying) return;

    transform.position += shootVector * speed * Time.deltaTime;

    // Only hits without a rigidbody are handled here, so targets with a rigidbody rely on the
    // trigger path.
    if (Physics.Raycast(transform.position, shootVector, out hitR, 1)) {
      if (hitR.collider.attachedRigidbody == null) {
        attach(hitR.collider);
      }
    }
  }

  private void OnTriggerEnter(Collider other)
  {
    if (flying) {
      attach(other);
    }
  }

  public AudioClip shootClip;
  public AudioClip hitClip;
  private AudioSource arrowAudio;

  public void shoot()
  {
    // The arrow travels along its local right axis, which the turrets aim at the target before
    // calling this.
    shootVector = transform.right;
    flying = true;
    transform.parent = null;

    if (!PlayerPersistentData.instance.Sound) return;

    arrowAudio.PlayOneShot(shootClip);
  }

  void attach(Collider c)
  {
    if (!canAttach) return;

    if (c.gameObject.GetComponent<Explosive>()) {
      c.gameObject.GetComponent<Explosive>().BlowUp();
      Destroy(gameObject);
      return;
    }

    if (c.gameObject.GetComponent<Bomb>()) {
      c.gameObject.GetComponent<Bomb>().BlowUp();
      Destroy(gameObject);
      return;
    }

    if (c.isTrigger) return;

    attachedName = c.name;

    collider.isTrigger = false;
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    // Keeps the stuck arrow in the XY plane, turning only about Z.
    rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    canAttach = false;
    flying = false;
    // With a null connectedBody, the joint pins the arrow to a fixed point in the world.
    var j = gameObject.AddComponent<FixedJoint>();
    j.connectedBody = c.attachedRigidbody;

    if (c.attachedRigidbody == null) {
      Physics.IgnoreCollision(collider, c, true);
    }

    j.enablePreprocessing = false;




    if (c.GetComponent<DollPart>() != null) {
      DollPart d = c.GetComponent<DollPart>();
      d.IgnoreCollider(collider);
      // Damage is speed times the part multiplier, truncated: speed 20 and multiplier 1.5 give 30.
      d.Damage((int)(speed * d.partDamageMulti), c.transform.position);
      d.doll.NoVelocity();
    }



    if (PlayerPersistentData.instance.Sound) {
      arrowAudio.PlayOneShot(hitClip);
    }

    if (c.attachedRigidbody != null)
      c.attachedRigidbody.AddForce(shootVector * 300, ForceMode.Impulse);
  }

  private void OnDrawGizmosSelected()
  {
    Gizmos.color = Color.blue;

    if (hitR.collider == null) return;

    if (hitR.collider.gameObject != null)
      Gizmos.DrawWireSphere(hitR.collider.gameObject.transform.position, 1);
  }
}
