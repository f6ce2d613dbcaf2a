/*
 * Size.x spaces the copies in a row and Size.y is the length the row adds along z.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public Vector2 Size = Vector2.one * 100;
    public float RandomX = 100;
}
