/*
 * Plays a clip through the shared AudioManager whenever Play is called. The first call that finds
 * the player inactive also stops this object's Animator by setting its speed to 0, and frozen
 * keeps that from repeating.
 */
using UnityEngine;

public class PlaySoundOnAnimation : MonoBehaviour
{
    public AudioClip sound;
    bool frozen;

    [Range(0.0f, 1f)]
    public float volume =  1f;

        public void Play()
    {
        if (SlidingPlayer.player != null && !SlidingPlayer.player.getActive() && !frozen)
        {
            GetComponent<Animator>().speed = 0;
            frozen = true;
        }
        AudioManager.controller.PlayGivenSound(sound, volume);
    }
}
