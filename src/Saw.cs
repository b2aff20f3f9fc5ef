/*
 * Spins a blade visual and shoves, twists and damages any rigidbody it touches, both when contact
 * begins and on every physics step the contact lasts. Entering a contact also plays the hit sound.
 */
using UnityEngine;

public class Saw : MonoBehaviour
{

	public Transform rotator;
	public int rotateSide;
	public float rotateSpeed;
	public float torqueHit;
	private AudioSource sawAudio;
	public AudioClip sawHitClip;

	void Awake()
	{
		if (rotateSide == 0) {
			// A zero rotateSide is replaced by 1 or -1 at random.
			rotateSide = (Random.Range(-1.0f, 1.0f) > 0 ? 1 : -1);
		}
		sawAudio = gameObject.AddComponent<AudioSource>();
		sawAudio.playOnAwake = false;
		sawAudio.volume = 0.1f;
		sawHitClip = Resources.Load("SawActive") as AudioClip;
	}

	// Update is called once per frame
	void Update()
	{
		rotator.eulerAngles += new Vector3(0, 0, rotateSide * rotateSpeed * Time.deltaTime);
	}

	private void OnCollisionEnter(Collision collision)
	{
		slice(collision);
		if (!PlayerPersistentData.instance.Sound) return;

		sawAudio.PlayOneShot(sawHitClip);
	}

	private void OnCollisionStay(Collision collision)
	{
		slice(collision);
	}

	private void slice(Collision collision)
	{

		if (collision.rigidbody == null) return;

		// Rotating the contact normal by -90 degrees gives a tangent along the blade edge, for
		// example a normal of (0, 1) gives (1, 0).
		var torqueDir = new Vector3(collision.contacts[0].normal.y, -collision.contacts[0].normal.x);
		torqueDir.Normalize();
		torqueDir *= Mathf.Sign(rotateSide) * torqueHit;
		collision.rigidbody.AddForce(torqueDir);
		collision.rigidbody.AddTorque(0, 0, Mathf.Sign(rotateSide) * torqueHit);

		DollPart doll = collision.gameObject.GetComponent<DollPart>();

		if (doll != null) {
			// Damage is rounded: minDamage 5, relative speed 4 and multiplier 2 give 13.
			doll.Damage(Mathf.RoundToInt(doll.minDamage + (collision.relativeVelocity.magnitude * doll.partDamageMulti)), collision.contacts[0].point);
		}
	}
}
