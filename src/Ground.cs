/*
 * Spawns dust at the first contact point when a rigidbody lands on or grinds against the ground
 * hard enough.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    float minForceToParticle = 65;
    void OnCollisionEnter(Collision collision)
    {
        if (collision.rigidbody == null)
			return;

		// Strength is relative speed plus the body's own speed, truncated to int, and must reach
		// 65 on first contact.
		int force = (int)(collision.relativeVelocity.magnitude + collision.rigidbody.velocity.magnitude);

        if (force < minForceToParticle)
		{
			return;
		}

        GameParticlesManager.instance.showDustParticle(collision.contacts[0].point);

    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.rigidbody == null)
			return;

		int force = (int)(collision.relativeVelocity.magnitude + collision.rigidbody.velocity.magnitude);

        // Ongoing contact needs 25% more, 81.25, so the integer strength must be 82 or more.
        if (force < minForceToParticle * 1.25f)
		{
			return;
		}

        GameParticlesManager.instance.showDustParticle(collision.contacts[0].point);
    }
}
