using UnityEngine;

/// <summary>
/// Keeps a fast body from passing through colliders on layerMask: the path since the last physics
/// step is cast as a ray, and a solid hit puts the body back at the hit point.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{
    public LayerMask layerMask;

    Rigidbody myRigidbody;
    Vector3 previousPosition;

    void Awake()
    {
        myRigidbody = GetComponent<Rigidbody>();
        previousPosition = myRigidbody.position;
    }

    void FixedUpdate()
    {
        Vector3 movement = myRigidbody.position - previousPosition;
        RaycastHit hitInfo;
        if (movement.magnitude > 0f
            && Physics.Raycast(previousPosition, movement, out hitInfo, movement.magnitude, layerMask.value)
            && !hitInfo.collider.isTrigger)
        {
            myRigidbody.position = hitInfo.point;
        }
        previousPosition = myRigidbody.position;
    }
}
