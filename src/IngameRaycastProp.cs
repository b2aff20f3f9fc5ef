/*
 * Turns the last UI touch into a world point and casts 100 units along this object's forward axis
 * against propPlacerMask; the first hit carrying a PropPlacer is chosen and the search stops.
 */
using UnityEngine;

public class IngameRaycastProp : MonoBehaviour
{
	public LayerMask propPlacerMask;

	public void InteractScreen() {
		Vector2 touchPosition = UICamera.lastEventPosition;
		Vector3 testingPoint = Camera.main.ScreenToWorldPoint (touchPosition);

		RaycastHit[] hits = Physics.RaycastAll (testingPoint, transform.forward, 100, propPlacerMask);
		foreach (RaycastHit hit in hits) {
			if (hit.collider.gameObject.GetComponent<PropPlacer> () != null) {
				hit.collider.gameObject.GetComponent<PropPlacer> ().Choose ();
				return;
			}
		}
	}

}
