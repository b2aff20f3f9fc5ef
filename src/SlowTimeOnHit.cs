/*
 * The first trigger contact slows time to 0.1 and the physics step to 0.002 for 40 real seconds;
 * slowing is never cleared, so later contacts are ignored.
 */
using UnityEngine;
using System.Collections;

public class SlowTimeOnHit : MonoBehaviour
{
	private bool slowing = false;
	public Doll menuDummy;

	private void OnTriggerEnter(Collider other) {
		if (!slowing) {
			slowing = true;
			StopAllCoroutines();
			StartCoroutine(coroSlow());
		}
	}

	IEnumerator coroSlow() {
		Time.timeScale = 0.1f;
		Time.fixedDeltaTime = 0.002f;
		yield return new WaitForSecondsRealtime(40);
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}
}
