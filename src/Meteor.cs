/*
 * An explosive that shows a meteor particle and blows up on its first collision with anything.
 */
using UnityEngine;

public class Meteor : Explosive
{
    protected override void OnCollisionEnter(Collision collision)
    {
        FindObjectOfType<GameParticlesManager>().showMeteorParticle(transform.position);
        BlowUp();
    }
}
