/*
 * Punches a doll part that touches it: the glove tween restarts and, 0.03 seconds later, the
 * part's rigidbody gets an impulse pointing away from the prop.
 */
using UnityEngine;

public class Boxing : Prop
{
  public float punchForce;
  public TweenPosition glove;

  bool canActive = true;

  private void OnCollisionEnter(Collision collision)
  {
    DollPart dollPart = collision.gameObject.GetComponent<DollPart>();

    if (dollPart != null && canActive) {
      // Only one punch happens until ResetBoxing re-arms it.
      canActive = false;
      savedRB = dollPart.rigidbody;
      Invoke("addForce", 0.03f);
      glove.ResetToBeginning();
      glove.PlayForward();
    }
  }

  Rigidbody savedRB;

  void addForce()
  {
    if (savedRB != null) {
      Vector3 direction = (savedRB.position - transform.position);
      savedRB.AddForce(direction.normalized * punchForce, ForceMode.Impulse);
    }
  }

  public void ResetBoxing()
  {
    glove.ResetToBeginning();
    canActive = true;
  }
}
