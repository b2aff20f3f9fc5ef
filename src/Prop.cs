/*
 * Adds no members to InstantiateObject; the turrets, Boxing and Steam derive from it.
 */
using UnityEngine;

public class Prop : InstantiateObject
{



}
