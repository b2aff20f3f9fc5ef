/*
 * A kit that, on each use while uses remain, turns on a fan and lifts the body upward for
 * launchDuration, then turns the fan off.
 */
using UnityEngine;
using System.Collections;

public class PinWheel : Kit {

    public GameObject fan;
    public float launchDuration;
    public float launchForce;

    public override int useKit()
    {
        if (useCount > 0)
        {
            // Stopping the earlier lift first prevents its coroutine from turning the fan off
            // partway through the new one.
            StopAllCoroutines();
            StartCoroutine(coroLaunch());
            useCount--;
        }   


        return useCount;
    }


    IEnumerator coroLaunch()
    {
        fan.SetActive(true);
        float time = 0;
        while (time < launchDuration)
        {
            rigidbody.AddForce(Vector3.up * launchForce * Time.timeScale, ForceMode.Force);
            time += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        fan.SetActive(false);
    }
}
