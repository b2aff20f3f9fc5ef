/*
 * A wheel part whose hinge motor startWheel turns on, with speed and force scaled by the launch
 * amount, and stopWheel turns off.
 */
using UnityEngine;

public class VehicleWheel : VehiclePart
{
    private HingeJoint wheelHingeJoint;
    void Awake()
    {
        wheelHingeJoint = GetComponent<HingeJoint>();
    }

    public void startWheel(float targetVelocity, float force, float amount)
    {
        // For example, targetVelocity 600 with amount 0.5 gives 300. freeSpin lets the motor only
        // drive the wheel, never brake it.
        wheelHingeJoint.motor = new JointMotor
        {
            targetVelocity = targetVelocity * amount,
            force = force * amount,
            freeSpin = true
        };
        wheelHingeJoint.useMotor = true;
    }

    public void stopWheel()
    {
        if (wheelHingeJoint != null)
            wheelHingeJoint.useMotor = false;
    }
}
