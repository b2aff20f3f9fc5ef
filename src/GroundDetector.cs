/*
 * Tracks whether a body touches Ground, either directly or through a chain of linked or touching
 * detectors. The collision callbacks keep a touchGround flag and the last detector touched.
 * CheckForGrounded searches listNext links and that detector depth-first, with a shared visited
 * list that stops cycles.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundDetector : MonoBehaviour
{

    [SerializeField]
    private bool touchGround;
    [SerializeField]
    GroundDetector colliding;

    public List<GroundDetector> listNext = new List<GroundDetector>();

    void Start()
    {
        touchGround = false;
        colliding = null;
    }

    public void AddLink(GroundDetector gd)
    {
        if (!listNext.Contains(gd))
        {
            listNext.Add(gd);
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Once grounded, new contacts change neither the flag nor the colliding link.
        if (touchGround)
        {
            return;
        }

        touchGround = collision.gameObject.GetComponent<Ground>() != null;

        colliding = collision.gameObject.GetComponent<GroundDetector>();
        if (colliding == null && collision.transform.parent != null)
        {
            colliding = collision.transform.parent.GetComponent<GroundDetector>();
        }
    }
    protected virtual void OnCollisionExit(Collision collision)
    {
        colliding = null;

        if (!touchGround)
        {
            return;
        }

        if (collision.gameObject.GetComponent<Ground>() == null)
        {
            return;
        }

        touchGround = false;

    }
    /// <summary>
    /// Start with an empty list. Each detector adds itself before searching further, so a loop A to
    /// B to A returns false at the second A instead of recursing forever.
    /// </summary>
    public bool CheckForGrounded(List<GroundDetector> listCheckedGD)
    {
        if (!listCheckedGD.Contains(this))
        {
            listCheckedGD.Add(this);

            if (touchGround)
            {
                return true;
            }

            foreach (GroundDetector gd in listNext)
            {
                if (gd.CheckForGrounded(listCheckedGD))
                {
                    return true;
                }
            }

            if (colliding != null)
            {
                if (!listCheckedGD.Contains(colliding))
                {
                    if (colliding.CheckForGrounded(listCheckedGD))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }
}
