/*
 * Builds a menu background: a random vehicle is spawned here beside the doll, both are muted, the
 * doll takes the vehicle's pose, and 0.1 seconds later the simulation starts.
 */
using UnityEngine;

public class PhysicVisualMenu : MonoBehaviour
{



	// Use this for initialization
	void Start()
	{
		doll.transform.localPosition = new Vector3(-60, -15, 0);
		doll.allowSound = false;

		vehicle = Instantiate(spawnableVehiclePrefabs[Random.Range(0, spawnableVehiclePrefabs.Length)], transform);
		vehicle.transform.localPosition = new Vector3(-60, -15, 0);
		vehicle.allowSound = false;

		if (vehicle.engineAudio != null) {
			vehicle.engineAudio.Stop();
		}

		doll.loadPose(vehicle.prefix, 0);

		Invoke("startSimulate", 0.1f);
	}
	public Doll doll;
	public Vehicle vehicle;
	public Vehicle[] spawnableVehiclePrefabs;

	void startSimulate()
	{
		// timeScale is global, so everything else in the scene also runs four times faster.
		Time.timeScale = 4;
		doll.StartSimulate(Random.Range(0.8f, 1), vehicle);
	}
}
