/*
 * Fires arrowCount ExplodingBlade instances at a doll part that enters its trigger, re-aiming at
 * the part's current position before every shot, with delayShoot seconds between shots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BladeTurret : Prop
{
  public ExplodingBlade arrowPrefab;
  public Transform aimer;
  public Transform barrel;
  bool canAttack = true;
  public int arrowCount;
  public float delayShoot;

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.GetComponent<DollPart>() && canAttack) {
      // canAttack is set back to true only by allowShoot, so a second volley needs that call.
      canAttack = false;
      StartCoroutine(shoot(other.transform, delayShoot));
    }
  }

  private IEnumerator shoot(Transform target, float delay)
  {
    // arrowCount is read on each pass, so changing it mid-volley changes the shot count.
    for (var i = 0; i < arrowCount; i++) {
      look(target.position);
      ExplodingBlade iBlade = Instantiate(arrowPrefab, barrel.position, Quaternion.Euler(aimer.eulerAngles));
      iBlade.transform.parent = transform;
      iBlade.shoot();
      yield return new WaitForSeconds(delay);
    }
  }

  private void look(Vector3 target)
  {
    Vector3 diff = target - aimer.position;
    float ang = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
    aimer.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
  }

  public void allowShoot()
  {
    canAttack = true;
  }
}
