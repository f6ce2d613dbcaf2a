/*
 * Marks a point with an integer stage id set in the inspector.
 */
using UnityEngine;

public class StagePoint : MonoBehaviour
{
    public int StageID;
}
