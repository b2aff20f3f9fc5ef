/*
 * Fires volleys of arrows when a doll part enters this trigger, then stays disarmed until
 * allowShoot is called again. OnTriggerEnter clears canAttack and starts the shoot coroutine,
 * which spawns two arrows per round for arrowCount rounds, delayShoot seconds apart.
 */
using UnityEngine;
using System.Collections;

public class ArrowShower : MonoBehaviour {

    public Arrow arrowPrefab;
    public int arrowCount;
    public float delayShoot;
    public float shootRange;
    /// <summary>
    /// Set false on the first hit so later doll parts start no new volley; only allowShoot sets it
    /// back.
    /// </summary>
    bool canAttack = true;


    public void allowShoot()
    {
        canAttack = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<DollPart>() && canAttack)
        {
            canAttack = false;

            StartCoroutine(shoot(other.transform, delayShoot));
        }
    }

    IEnumerator shoot(Transform target, float delay)
    {
        for (int i = 0; i < arrowCount; i++)
        {
            // Each arrow spawns at a random offset of up to shootRange along the shower's right
            // axis, rotated 90 degrees about Z and parented to the shower.
            Arrow arrow1 = Instantiate(arrowPrefab, transform.position + transform.right * Random.Range(-shootRange, shootRange), Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, 90)));
            arrow1.transform.parent = transform;
            arrow1.shoot();

            Arrow arrow2 = Instantiate(arrowPrefab, transform.position + transform.right * Random.Range(-shootRange, shootRange), Quaternion.Euler(transform.eulerAngles + new Vector3(0, 0, 90)));
            arrow2.transform.parent = transform;
            arrow2.shoot();
            yield return new WaitForSeconds(delay);
        }
    }
}
