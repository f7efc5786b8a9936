/*
 * Resets this object's world rotation to zero in LateUpdate, after that frame's parent movement
 * and rotation.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        transform.eulerAngles = Vector3.zero;
    }
}
