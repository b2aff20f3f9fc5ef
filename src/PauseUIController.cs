using UnityEngine;

/// <summary>
/// Has no behaviour of its own. IngameUIController toggles the pause panel.
/// </summary>
public class PauseUIController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
