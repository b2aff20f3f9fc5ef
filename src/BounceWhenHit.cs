/*
 * Knocks doll parts back with a fixed impulse when they hit this object, and plays a bounce clip
 * if sound is on.
 */
using UnityEngine;

public class BounceWhenHit : MonoBehaviour
{
    public float force;
    private AudioSource ballAudio;
    public AudioClip bounceClip;

    void Awake()
    {
        ballAudio = gameObject.AddComponent<AudioSource>();
        ballAudio.playOnAwake = false;
        // Loading here replaces any clip assigned in the inspector.
        bounceClip = Resources.Load<AudioClip>("Bounce");
    }
    void OnCollisionEnter(Collision collision)
    {
        DollPart dollpart = collision.gameObject.GetComponent<DollPart>();
        if (dollpart != null)
        {
            Vector3 hitpoint = collision.contacts[0].point;
            // The direction runs from the contact point to the doll part's body and is normalised,
            // so only force sets the impulse size.
            dollpart.rigidbody.AddForce((collision.rigidbody.position - hitpoint).normalized * force, ForceMode.Impulse);

            if (!PlayerPersistentData.instance.Sound)
            {
                return;
            }

            ballAudio.PlayOneShot(bounceClip);
        }
    }
}
