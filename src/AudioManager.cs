/*
 * Keeps one audio controller that persists across scenes and is reached through the static field.
 * A newer instance takes over by destroying the older one's GameObject. The music methods first
 * stop the menu, game and high-score sources, so only one of those three plays at a time. One-shot
 * effects are layered over whatever is already running.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager controller;
    public AudioSource mainMenu, inGame, HighScore, ButtonSound, OneUpSound, CountDown, DeathSound, SoundFX;

    public void PlayButtonSound()
    {
        ButtonSound.PlayOneShot(ButtonSound.clip, ButtonSound.volume);
    }

    public void StopAllAudio()
    {
        mainMenu.Stop();
        inGame.Stop();
        HighScore.Stop();
    }

    public void PlayMainMenu()
    {
        StopAllAudio();
        mainMenu.Play();
    }

    public void PlayInGame()
    {
        StopAllAudio();
        inGame.Play();
    }

    public void PlayDeathTrack()
    {
        StopAllAudio();
        DeathSound.Play();
    }

    public void PlayGivenSound(AudioClip c, float v)
    {
        SoundFX.PlayOneShot(c, v);
    }

    public void PlayCountDown()
    {
        StopAllAudio();
        CountDown.PlayOneShot(CountDown.clip, CountDown.volume);
        // Starts the game music by method name once the countdown clip's length in seconds has
        // passed, so it begins as the countdown ends.
        Invoke("PlayInGame", CountDown.clip.length);
    }

    public void PlayHighScore()
    {
        StopAllAudio();
        HighScore.Play();
    }

    public void PlayOneUpSound()
    {
        OneUpSound.PlayOneShot(OneUpSound.clip, OneUpSound.volume);
    }

    private void Awake()
    {
        if(controller == null)
        {
            controller = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(controller.gameObject);
            controller = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        
    }
}
