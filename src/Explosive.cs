/*
 * Blows itself up when hit hard enough or when BlowUp is called directly, as Arrow does. The blast
 * pushes nearby bodies outward, shows particles, shakes the camera and plays a sound, then
 * destroys its GameObject. Start must run first, since it fetches the audio source that BlowUp
 * plays through.
 */
using UnityEngine;

public class Explosive : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		rigidbody = GetComponent<Rigidbody>();
		explodeAudio = GameController.instance.explodeAudio;
	}

	Rigidbody rigidbody;
	public float triggerForce;
	public float blowForce;
	public float blowRadius;
	public float shakeDuration;
	private AudioSource explodeAudio;
	public AudioClip explosionClip;
	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.rigidbody != null) {
			// The sum is truncated before the strict comparison: 3.7 plus 2.6 gives 6, which does
			// not exceed a triggerForce of 6.
			int force = (int)(collision.relativeVelocity.magnitude + collision.rigidbody.velocity.magnitude);
			if (force > triggerForce) {
				BlowUp();
			}
		}
	}

	public void BlowUp()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position, blowRadius);
		bool addedForce = false;
		foreach (Collider item in colliders) {
			if (item.gameObject == gameObject) {
				continue;
			}

			if (item.gameObject.GetComponent<DollPart>() != null) {
				// After the first doll part found, every other doll part is skipped, so the blast
				// pushes one hip once instead of each limb separately.
				if (addedForce) {
					continue;
				}
				addedForce = true;
				item.gameObject.GetComponent<DollPart>().doll.NoVelocity();
				DollPart hip = item.gameObject.GetComponent<DollPart>().doll.getPart("Hip");
				hip.rigidbody.AddForce((hip.transform.position - transform.position).normalized * blowForce, ForceMode.Impulse);
			} else if (item.attachedRigidbody != null) {
				// The push direction uses the collider's transform position, not the body's centre
				// of mass.
				item.attachedRigidbody.AddForce((item.gameObject.transform.position - transform.position).normalized * blowForce, ForceMode.Impulse);
			} else if (item.transform.parent != null && item.transform.parent.GetComponent<Rigidbody>() != null) {
				Rigidbody parentBody = item.transform.parent.GetComponent<Rigidbody>();
				Debug.Log(parentBody.name);
				parentBody.AddForce((parentBody.position - transform.position).normalized * blowForce, ForceMode.Impulse);
			}
		}

		FindObjectOfType<GameParticlesManager>().showExplodeParticle(transform.position);

		FindObjectOfType<IngameCamera>().Shake(shakeDuration, 0.5f);

		if (PlayerPersistentData.instance.Sound) {
			explodeAudio.PlayOneShot(explosionClip);
		}

		Destroy(this.gameObject);
	}
}
