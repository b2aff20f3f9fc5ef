/*
 * Lifts bodies inside its trigger along its up axis, using a mass-independent acceleration scaled
 * by timeScale.
 */
using UnityEngine;

public class Steam : Prop
{
	public float windForce;
	private void OnTriggerStay(Collider other)
	{
		Rigidbody body = other.GetComponent<Rigidbody>();
		if (body != null) {
			body.AddForce(transform.up * windForce * Time.timeScale, ForceMode.Acceleration);
		}
	}
}
