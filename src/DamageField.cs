/*
 * Damages the player once with Damage; the enabled check is needed because Unity still sends
 * trigger messages to disabled components.
 */
using UnityEngine;

public class DamageField : MonoBehaviour
{
    public int Damage;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && enabled)
        {
            enabled = false;
            SlidingPlayer.player.DoDamage(Damage);
        }
    }
    }
