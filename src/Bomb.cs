/*
 * A kit that explodes when used or when it strikes Ground hard enough. The explosion pushes nearby
 * rigidbodies away, shakes the camera, shows a particle, plays a clip if sound is on and destroys
 * the bomb.
 */
using UnityEngine;

public class Bomb : Kit
{
    public float triggerForce;
    public float blowForce;
    public float blowRadius;
    public float shakeDuration;
    private AudioSource explodeAudio;

    public AudioClip explosionClip;
    void Start()
    {
        explodeAudio = GameController.instance.explodeAudio;
    }

    public override int useKit()
    {
        useCount--;
        BlowUp();
        return useCount;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Ground>() == null)
		{
			return;
		}

        // Impact strength is relative speed plus own speed, truncated to int: 7.9 and 4.5 give 12,
        // which explodes only if triggerForce is below 12.
        int force = (int)(collision.relativeVelocity.magnitude + rigidbody.velocity.magnitude);
        if (force > triggerForce)
        {
            BlowUp();
        }
    }

    public void BlowUp()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, blowRadius);
        foreach (Collider c in colliders)
        {
            if (c.attachedRigidbody != null)
            {
                // The offset is not normalised, so push grows with distance: a body 2 units away
                // gets twice the impulse of one 1 unit away.
                c.attachedRigidbody.AddForce((c.gameObject.transform.position - transform.position) * blowForce * 1.5f, ForceMode.Impulse);
            }
        }
        rigidbody.AddExplosionForce(blowForce * 5, transform.position, blowRadius);
        FindObjectOfType<IngameCamera>().Shake(shakeDuration, 1f);
        FindObjectOfType<GameParticlesManager>().showExplodeParticle(transform.position);
        if (PlayerPersistentData.instance.Sound)
        {
            explodeAudio.PlayOneShot(explosionClip);
        }

        Destroy(gameObject);
    }
}
