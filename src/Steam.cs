using UnityEngine;

public class Steam : Prop
{
	public float windForce;
	private void OnTriggerStay(Collider other)
	{
		Rigidbody ridigbody = other.GetComponent<Rigidbody>();
		if (ridigbody != null) {
			// Multiplied by timeScale so the push keeps up with the sped-up menu simulation.
			ridigbody.AddForce(transform.up * windForce * Time.timeScale, ForceMode.Acceleration);
		}
	}
}
