/*
 * When a doll part enters its trigger, the turret fires a timed volley of Arrow instances at that
 * part and re-aims before each shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowTurret : Prop
{
  public Arrow arrowPrefab;
  public Transform aimer;
  public Transform barrel;
  bool canAttack = true;
  int arrowCount = 10;
  public float delayShoot;

  public void ResetObject()
  {
    // Fires up to ten arrows per trigger, from the first round on; ResetObject restores this count
    // and canAttack.
    arrowCount = 10;
    canAttack = true;
    StopAllCoroutines();
  }

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.GetComponent<DollPart>() && canAttack) {
      canAttack = false;
      StartCoroutine(shoot(other.transform, delayShoot));
    }
  }

  private IEnumerator shoot(Transform target, float delay)
  {
    for (var i = 0; i < arrowCount; i++) {
      look(target.position);
      // Copying the aimer's rotation points the arrow's right axis at the target; shoot then
      // clears the parent set below.
      Arrow iArrow = Instantiate(arrowPrefab, barrel.position, Quaternion.Euler(aimer.eulerAngles));
      iArrow.transform.parent = transform;
      iArrow.shoot();
      yield return new WaitForSeconds(delay);
    }
  }

  private void look(Vector3 target)
  {
    Vector3 diff = target - aimer.position;
    // The angle about Z comes from the XY offset, for example an offset of (1, 1) gives 45
    // degrees.
    float ang = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
    aimer.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
  }
}
