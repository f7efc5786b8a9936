/*
 * Turns its own GameObject on or off; the private Deactivate can only be reached through
 * name-based calls such as SendMessage or animation events.
 */
using UnityEngine;

public class DeactivateObject : MonoBehaviour
{
    void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }
}
