/*
 * Turns on the assigned object when a collider tagged Player enters this 2D trigger.
 */
using UnityEngine;

public class ActivationTrigger : MonoBehaviour
{
    public GameObject Object;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            Object.SetActive(true);
        }
    }
}
