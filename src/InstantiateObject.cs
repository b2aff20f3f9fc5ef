/*
 * Holds an item's id, price and display name; it has no behaviour of its own.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour
{
    public int id;
    public int price;
    public string itemName;
}
