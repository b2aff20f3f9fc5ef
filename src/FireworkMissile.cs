/*
 * Launches the missile by releasing its parts, then pushes the first part from a coroutine on
 * every physics step for launchDuration seconds. The push runs along the line from endpush to
 * startpush, and the attached explosive blows up once the time is over.
 */
using UnityEngine;
using System.Collections;

public class FireworkMissile : Vehicle
{
	public float launchDuration;
	public float launchForce;
	public Transform startpush;
	public Transform endpush;
	public Explosive explo;

	public override void startEngine(float amount, Doll d)
	{
		foreach (VehiclePart vp in parts)
			vp.transform.parent = this.transform;
		foreach (VehiclePart vp in parts)
			vp.rigidbody.isKinematic = false;

		// Stopping earlier coroutines keeps a second start from running two pushes at the same
		// time.
		StopAllCoroutines();
		StartCoroutine(coroLaunch(amount));
	}

	IEnumerator coroLaunch(float amount)
	{
		float time = 0;
		while (time < launchDuration)
		{
			// The force grows with the distance between the two markers and with the time scale,
			// so slow motion weakens the push.
			PartToPush.rigidbody.AddForce((startpush.position - endpush.position) * launchForce * amount * Time.timeScale, ForceMode.Force);
			time += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		explo.BlowUp();
	}
}
