/*
 * Plays the AudioSource's own clip at its own volume as a one-shot whenever the player enters the
 * trigger, so quick repeated entries can overlap.
 */
using UnityEngine;

public class PlaySoundOnTrigger : MonoBehaviour
{
    private AudioSource sound;

    private void Start()
    {
        sound = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            sound.PlayOneShot(sound.clip, sound.volume);
        }
    }
}
