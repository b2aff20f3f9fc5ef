/*
 * Lifts the UFO by releasing its parts, then pushes the first part up and to the right on every
 * physics step until flyTime seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class UFO : Vehicle {

    public float flyForce;
    public float flyTime;

    public override void startEngine(float amount, Doll d)
    {
        foreach (VehiclePart vp in parts)
            vp.transform.parent = transform;
        foreach (VehiclePart vp in parts)
            vp.rigidbody.isKinematic = false;

        StopAllCoroutines();
        StartCoroutine(coroFlyUp(parts[0].rigidbody));
    }

    IEnumerator coroFlyUp(Rigidbody pushUp)
    {
        float cFlyTime = 0;
        while (cFlyTime < flyTime)
        {
            // The force per step is scaled by deltaTime: with flyForce 1000 and a 0.02 s step,
            // that is 20 along each of up and right.
            pushUp.AddForce((Vector3.up + Vector3.right) * flyForce * Time.deltaTime, ForceMode.Force);
            cFlyTime += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
