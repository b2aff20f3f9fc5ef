/*
 * A kit that, when used, shows its trail and pushes itself upward for launchDuration. It then
 * detaches and explodes, pushing nearby bodies, showing particles, shaking the camera, hiding the
 * use-kit button and destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Missile : Kit
{
    public TrailRenderer trailRenderer;
    public float launchDuration;
    public float launchForce;

    public float blowForce;
    public float blowRadius;
    public float shakeDuration;

    public override int useKit()
    {
        useCount--;
        StartCoroutine(coroLaunch());
        return useCount;
    }


    IEnumerator coroLaunch()
    {
        trailRenderer.gameObject.SetActive(true);
        float time = 0;
        while (time < launchDuration)
        {
            // Thrust is scaled by timeScale, so it weakens in slowed time, and the loop counts
            // scaled seconds against launchDuration.
            rigidbody.AddForce(Vector3.up * launchForce * Time.timeScale, ForceMode.Force);
            time += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        Detach();
        BlowUp();
    }


    private void BlowUp()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, blowRadius);
        foreach (Collider c in colliders)
        {
            if (c.attachedRigidbody != null)
            {
                // As in Bomb, the offset is not normalised, so farther bodies are pushed harder,
                // but without Bomb's 1.5 factor.
                c.attachedRigidbody.AddForce((c.gameObject.transform.position - transform.position) * blowForce, ForceMode.Impulse);
            }
        }
        rigidbody.AddExplosionForce(blowForce * 5, transform.position, blowRadius);
        FindObjectOfType<GameParticlesManager>().showExplodeParticle(transform.position);
        FindObjectOfType<IngameCamera>().Shake(shakeDuration, 1f);
        GameController.instance.useKitButton.SetActive(false);
        Destroy(gameObject);
    }
}
