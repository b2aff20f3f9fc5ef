/*
 * Attaches a kit to a named part of a Doll. Attach parents it to that part at localAttachPosition
 * with zero local rotation. StartSimulate unparents it, ties it to the part's rigidbody with a
 * FixedJoint and lets physics move it. Detach removes a joint. useKit returns 0 unless a subclass
 * overrides it.
 */
using UnityEngine;

public class Kit : InstantiateObject
{
    public bool canUse = false;
    public int useCount = 0;

    public string partToAttach;

    public Vector3 localAttachPosition = Vector3.zero;
 
    
    public Rigidbody rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }
    public virtual int useKit()
    {
        return 0;

    }

    public void StartSimulate(Doll d)
    {
        DollPart dollpart = d.getPart(partToAttach);
        // Unparenting keeps the world pose set by Attach, so the joint holds the kit where it
        // already sits on the part.
        transform.parent = null;
        FixedJoint joint =  gameObject.AddComponent<FixedJoint>();
        joint.connectedBody = dollpart.rigidbody;
        rigidbody.isKinematic = false;
    }
    public void Attach(Doll d)
    {
        DollPart dollpart = d.getPart(partToAttach);
        transform.parent = dollpart.transform;
        transform.localEulerAngles = Vector3.zero;
        transform.localPosition = localAttachPosition;
    }
    public void Detach()
    {
        Joint joint = GetComponent<Joint>();
        if (joint != null)
        {
            Destroy(joint);
        }
        
    }
}
