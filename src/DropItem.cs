/*
 * Component that only attaches a public integer ID to its GameObject.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
    public int ID;
}
