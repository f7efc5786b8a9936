/*
 * Shows health as heart objects, hiding or restoring them in array order.
 */
using UnityEngine;

public class HeartDisplayController : MonoBehaviour
{
    public GameObject[] hearts;

    /// <summary>
    /// Hides the first d active hearts. If d is 0 or negative, the count never hits zero, so every
    /// active heart is hidden.
    /// </summary>
    public void TakeDamage(int d)
    {
        foreach(GameObject heart in hearts)
        {
            if (heart.activeInHierarchy)
            {
                heart.SetActive(false);
                d -= 1;
                if(d == 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Restores the first d inactive hearts in the same way; a d of zero or less restores all of
    /// them.
    /// </summary>
    public void HealDamage(int d)
    {
        foreach (GameObject heart in hearts)
        {
            if (!heart.activeInHierarchy)
            {
                heart.SetActive(true);
                d -= 1;
                if (d == 0)
                {
                    break;
                }
            }
        }
    }
}
