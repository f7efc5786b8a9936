/*
 * Moves the object dir units per second along its own right axis (x) and up axis (y).
 */
using UnityEngine;

public class MovingObstacle : MonoBehaviour
{
    public Vector2 dir;

    public void FixedUpdate()
    {
        transform.position += transform.up * dir.y * Time.deltaTime + transform.right * dir.x * Time.deltaTime;
    }
}
