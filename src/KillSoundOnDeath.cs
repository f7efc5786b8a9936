/*
 * Adds this object's AudioSource to the player's enemySounds list in Start, so
 * SlidingPlayer.player must already be set by then.
 */
using UnityEngine;

public class KillSoundOnDeath : MonoBehaviour
{
    public AudioSource source;

    void Start()
    {
        SlidingPlayer.player.enemySounds.Add(source);
    }
}
