using UnityEngine;
using SimpleJSON;

/// <summary>
/// Empty, with no state or behaviour of its own.
/// </summary>
public class DailyUIController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
 
    }
}
