using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SoundLevel : MonoBehaviour
{
    public Slider soundSlider;

   

    public void Awake()
    {

        // A VolumeON of 0, which is also the result when the key was never saved, means sound on,
        // at the first launch's level of 0.7 when no level was saved either.
        if (PlayerPrefs.GetInt("VolumeON") == 0)
        {
            AudioListener.volume = PlayerPrefs.GetFloat("VolumeLevel", 0.7f);
            soundSlider.value = AudioListener.volume;
            soundSlider.interactable = true;
        }
        else
        {
            soundSlider.interactable = false;
            AudioListener.volume = 0f;
            soundSlider.value = 0f;
        }

        

    }

    public void SetVolumeLevel(float v)
    {
        AudioListener.volume = v;
        PlayerPrefs.SetFloat("VolumeLevel", v);
    }

    public void SoundEnabled()
    {
        soundSlider.value = PlayerPrefs.GetFloat("VolumeLevel", 0.7f);
        AudioListener.volume = soundSlider.value;
        PlayerPrefs.SetInt("VolumeON", 0);
        soundSlider.interactable = true;
    }

    public void SoundDisabled()
    {
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("VolumeON", 1);
        soundSlider.interactable = false;
    }

    


}
