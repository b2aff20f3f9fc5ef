/*
 * Fires the doll by applying one impulse along its hip's up axis, then plays the shot sound if
 * sound is enabled.
 */
using UnityEngine;

public class Canon : Vehicle
{
	public float shootForce;
    public AudioSource shootAudio;

    public override void startEngine(float amount, Doll d)
	{
        DollPart p = d.getPart("Hip");
        // Amount 1 gives 1.5 × shootForce, and amount 0 still gives the base force.
        p.rigidbody.AddForce(p.transform.up * (shootForce + shootForce*amount*0.5f), ForceMode.Impulse);
        if (PlayerPersistentData.instance.Sound && allowSound)
            shootAudio.Play();
    }
}
