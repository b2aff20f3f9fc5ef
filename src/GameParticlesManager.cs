/*
 * Spawns short-lived particle effects as a singleton and keeps every live instance in a list so
 * ResetParticles can clear them at the start of a round. Each showParticle call runs a coroutine
 * that instantiates the prefab, waits its lifetime, then removes the instance from the list and
 * destroys it. Tear bleeding repeats that spawn at a moving part for a fixed time. The named show
 * methods differ only in prefab and lifetime.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GameParticlesManager : MonoBehaviour {
    public static GameParticlesManager instance;

    public GameObject bloodParticlePrefab;
    public GameObject dustParticlePrefab;
    public GameObject gearParticlePrefab;
    public GameObject meteorParticle;
    public GameObject explodeParticle;
    public GameObject exploSmallParticle;

	private List<GameObject> instantiatedParticles;

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
        }
        instantiatedParticles = new List<GameObject>();
    }

	public void ResetParticles() {
        // Stopping the coroutines first also stops bleed loops, and it keeps waiting coroutines
        // from removing or destroying entries later.
        StopAllCoroutines();
		foreach(GameObject particle in instantiatedParticles) {
			// An entry may already be destroyed, for instance along with a parent passed to
			// showParticle.
			if (particle != null) {
				Destroy(particle);
			}
		}
		instantiatedParticles.Clear();
	}

    public void showTearParticle(GameObject particle, DollPart part) {
        StartCoroutine(coroShowTear(particle, part));
    }
    /// <summary>
    /// With a 0.04 step and a 3 second bleed the loop runs about 75 times, and each spawn lives 1
    /// second. Each step reads the position of the part's child at index 2 so the blood follows the
    /// part, which needs at least three children.
    /// </summary>
    IEnumerator coroShowTear(GameObject particle, DollPart part) {
        float timeRun = 0;
        float timeStep = 0.04f;
        float bleedTime = 3f;
        while (timeRun < bleedTime) {
            timeRun += timeStep;
            Vector3 euler = part.transform.eulerAngles;
            Vector3 pos = part.transform.GetChild(2).position;
            showParticle(particle, pos, euler, null, 1f);
            yield return new WaitForSeconds(timeStep);
        }
        yield return null;
    }

    public void showParticle(GameObject particle, Vector3 position, Vector3 euler, Transform parent, float aliveTime = 2f) {
        StartCoroutine(coroShowParticle(particle, position, euler, parent, aliveTime));
    }
    IEnumerator coroShowParticle(GameObject particle, Vector3 position, Vector3 euler, Transform parent, float aliveTime) {
        var par = Instantiate(particle, position, Quaternion.Euler(euler));
			instantiatedParticles.Add(par);
        // The particle is placed at the world position first and then parented, so it keeps that
        // spot while following the parent afterwards.
        par.transform.parent = parent;
        yield return new WaitForSeconds(aliveTime);
			instantiatedParticles.Remove(par);
        Destroy(par);
    }

    /// <summary>
    /// Lifetimes by effect: blood 3 seconds, dust 2, gear 1, meteor 1.5, explosion 5, small
    /// explosion 1.
    /// </summary>
    public void showBloodParticle(Vector3 position) {
        showParticle(bloodParticlePrefab, position, Vector3.zero, null, 3f);
    }

    public void showDustParticle(Vector3 position) {
        showParticle(dustParticlePrefab, position, Vector3.zero, null, 2f);
    }

    public void showGearParticle(Vector3 position) {
        showParticle(gearParticlePrefab, position, Vector3.zero, null, 1f);
    }

    public void showMeteorParticle(Vector3 position) {
        showParticle(meteorParticle, position, Vector3.zero, null, 1.5f);
    }
    public void showExplodeParticle(Vector3 position) {
        showParticle(explodeParticle, position, Vector3.zero, null, 5f);
    }

    public void showExplodeSmallParticle(Vector3 position) {
        showParticle(exploSmallParticle, position, Vector3.zero, null, 1f);
    }
}
