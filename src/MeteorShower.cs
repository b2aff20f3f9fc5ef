/*
 * Spawns meteors at random X offsets between boundLeft and boundRight from this object, at its
 * height, only while the game is simulating.
 */
using UnityEngine;

public class MeteorShower : MonoBehaviour {

    public GameObject meteorPrefab;
    public float boundLeft, boundRight;

    public int numSpawn;

    void Start () {
        CancelInvoke();
        for (int i =0; i < numSpawn; i++) {
            // Each pass adds another repeating spawner with its own interval of 0.25 to 0.75
            // seconds, so numSpawn 3 gives three overlapping streams after one second.
            InvokeRepeating("spawnMeteor", 1, Random.Range(0.25f, 0.75f));
        }
		
	}
	void spawnMeteor () {
		if(GameController.instance.State != GAMESTATE.SIMULATING)
		{
			return;
		}

        Vector3 pos = new Vector3(transform.position.x + Random.Range(boundLeft, boundRight), transform.position.y, 0);
        GameObject meteor = Instantiate(meteorPrefab, pos, Quaternion.identity);
        meteor.transform.localScale = Random.Range(0.75f, 1f) * Vector3.one;
	}
}
