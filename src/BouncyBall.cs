/*
 * Launches the ball by releasing its parts from kinematic control and giving the first part one
 * impulse.
 */
using UnityEngine;

public class BouncyBall : Vehicle {

    public float bounceForce = 400;

    public override void startEngine(float amount, Doll d)
    {
        foreach (VehiclePart vp in parts)
            vp.transform.parent = transform;
        foreach (VehiclePart vp in parts)
            vp.rigidbody.isKinematic = false;
        // The direction (1,2,0) is not normalized, so with the default bounceForce and amount 1
        // the impulse is (400,800,0).
        parts[0].rigidbody.AddForce((Vector3.up + Vector3.right * 2)* bounceForce * amount, ForceMode.Impulse);
    }
}
