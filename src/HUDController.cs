/*
 * Drives the menu panels through a single Animator on this object. DisableAllUI hides every
 * assigned panel, and each Enable method shows one panel and plays its matching opening state.
 * Null checks let a scene leave panels it does not use unassigned.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {
	public GameObject mainMenu, optionsMenu, soundMenu, creditsMenu, highscoreMenu;
	public float UIDelay;
	private Animator anim;

	private void Awake () {
		// Every Enable method plays its state through this Animator, so it must sit on the same
		// object.
		anim = GetComponent<Animator>();
	}

	public void PlayButtonFX()
    {
		AudioManager.controller.PlayButtonSound();
	}

	public void PlayMainMenu()
    {
	    AudioManager.controller.PlayMainMenu();
    }

    public void DisableAllUI () {
        Debug.Log ("Turning All UI OFF");

        if (mainMenu != null)
        {
            mainMenu.SetActive(false);
        }

        if (optionsMenu != null)
        {
            optionsMenu.SetActive(false);
        }

        if (soundMenu != null)
        {
            soundMenu.SetActive(false);
        }

        if (creditsMenu != null)
        {
            creditsMenu.SetActive(false);
        }

        if (highscoreMenu != null)
        {
            highscoreMenu.SetActive(false);
        }
    }

	/// <summary>
	/// menuFunction must exactly name a parameterless method on this component, for example
	/// "EnableCreditsMenu", which then runs UIDelay seconds later.
	/// </summary>
	public void EnableOnDelay (string menuFunction) {
		Invoke (menuFunction, UIDelay);
	}

	public void EnableMainMenu () {
		Debug.Log ("Open Main Menu");

        if (mainMenu != null)
        {
            mainMenu.SetActive(true);
            anim.Play("OpenMainMenu");
        }
	}

	public void EnableOptionsMenu () {
		Debug.Log ("Open Options Menu");

        if (optionsMenu != null)
        {
            optionsMenu.SetActive(true);
            anim.Play("OpenOptionsMenu");
        }
    }

	public void EnableSoundMenu()
	{
		Debug.Log ("Open Sound Menu");

        if (soundMenu != null)
        {
            soundMenu.SetActive(true);
            anim.Play("OpenSoundMenu");
        }
    }

    public void EnableCreditsMenu()
    {
        Debug.Log("Open Credits Menu");

        if (creditsMenu != null)
        {
            creditsMenu.SetActive(true);
            anim.Play("OpenCreditsMenu");
        }
    }
    public void EnableHighScoreMenu()
    {
        Debug.Log("Open High Score Menu");

        if (highscoreMenu != null)
        {
            highscoreMenu.SetActive(true);
            anim.Play("OpenHighScoreMenu");
        }
    }
}
