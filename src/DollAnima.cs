/*
 * Maps each pose prefix to its number of animator poses and plays states named by prefix plus
 * index; Doll uses the counts to bound and wrap its pose index.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class DollAnima : MonoBehaviour
{
    Animator anima;

    Dictionary<string, int> poseDictionary = new Dictionary<string, int>();

    void Awake()
    {
        anima = GetComponent<Animator>();
        poseDictionary.Add("NoVehicle", 3);
        poseDictionary.Add("Bicycle", 1);
        poseDictionary.Add("Ball", 2);
        poseDictionary.Add("SportBike", 3);
        poseDictionary.Add("Cannon", 1);
        poseDictionary.Add("FashionCar", 3);
        poseDictionary.Add("ArmoredCar", 3);
        poseDictionary.Add("UFO", 3);
        poseDictionary.Add("SchoolBus", 3);
        poseDictionary.Add("Motorbike", 2);
        poseDictionary.Add("OldCar", 2);
        poseDictionary.Add("FireworksMissile", 2);
    }

    public void playPose(string poseName, int index)
    {
        // The state name joins prefix and index: ("Bicycle", 0) plays "Bicycle0".
        anima.Play(poseName + index);
    }

    public bool checkHasPose(string poseName, int index)
    {
        if (!poseDictionary.ContainsKey(poseName))
        {
            Debug.Log("no pose name!");
            return false;
        }
        // Valid indexes run from 0 to count minus one; an unknown prefix logs and returns false.
        if (index >= 0 && index < poseDictionary[poseName])
        {
            return true;
        }
        return false;
    }

    public int getMaxPose(string poseName)
    {
        if (!poseDictionary.ContainsKey(poseName))
        {
            // -1 marks an unknown prefix.
            return -1;
        }
        return poseDictionary[poseName];
    }

    public void disable()
    {
        anima.enabled = false;
    }
}
