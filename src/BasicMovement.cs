/*
 * Moves this object along dir by speed units per second, scaled by frame time.
 */
using UnityEngine;

public class BasicMovement : MonoBehaviour
{
    public float speed;
    public Vector3 dir;

    private void Start()
    {

    }

    private void LateUpdate()
    {
        transform.position += dir * speed * Time.deltaTime;
    }
}
