/*
 * Gives a box of the set size centred on the object's x and y, as a Rect built from its minimum
 * corner.
 */
using UnityEngine;

public class BoxCollisionMask : MonoBehaviour
{
    public Vector2 size;

    public Rect rectangleCollider
    {
        get
        {
            return new Rect(transform.position.x - size.x * 0.5f, transform.position.y - size.y * 0.5f, size.x, size.y);
        }
    }
}
