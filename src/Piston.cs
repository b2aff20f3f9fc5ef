/*
 * Drives the mover body back and forth along its local up axis without end. It moves amount units
 * down, waits delay seconds, moves amount units back up and starts again with no pause at the top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Piston : MonoBehaviour
{
    public Rigidbody mover;
    public float amount;

    public float time;
    public float delay;

    float speed;
    public bool random;

    void Start()
    {

        // Random pistons replace both inspector timings with values from fixed ranges.
        if (random)
        {
            time = Random.Range(0.3f, 0.65f);
            delay = Random.Range(0f, 0.12f);
        }
        // Sets each stroke to last about time seconds: an amount of 2 over 0.5 s gives 4 units per
        // second.
        speed = amount / time;
        StopAllCoroutines();
        StartCoroutine(coroMove());
    }

    IEnumerator coroMove()
    {
        // Starts from the local origin before the first stroke.
        mover.transform.localPosition = Vector3.zero;
        float moved = 0;
        while (true)
        {
            moved = 0;
            do
            {
                yield return new WaitForFixedUpdate();
                Vector3 diff = speed * -mover.transform.up * Time.deltaTime;
                mover.MovePosition(mover.position + diff);
                // A stroke ends on the first step that reaches amount, so it can go past it by up
                // to one step's travel.
                moved += Mathf.Abs(speed * Time.deltaTime);
            } while (moved < amount);
            yield return new WaitForSeconds(delay);
            moved = 0;
            do
            {
                yield return new WaitForFixedUpdate();
                Vector3 diff = speed * mover.transform.up * Time.deltaTime;
                mover.MovePosition(mover.position + diff);
                moved += Mathf.Abs(speed * Time.deltaTime);
            } while (moved < amount);
        }
    }
}
