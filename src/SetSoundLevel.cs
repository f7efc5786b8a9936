/*
 * Sets master volume on startup. When the FirstTime key is missing, PlayerPrefs.GetInt returns 0,
 * so the volume is set to 0.7, stored, and the flag is written. On later launches the stored
 * VolumeLevel is restored.
 */
using UnityEngine;

public class SetSoundLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
        if(PlayerPrefs.GetInt("FirstTime") == 0)
        {
            AudioListener.volume = 0.7f;
            PlayerPrefs.SetFloat("VolumeLevel", 0.7f);
            PlayerPrefs.SetInt("FirstTime", 1);
        }
        else
        {
            AudioListener.volume = PlayerPrefs.GetFloat("VolumeLevel");
        }
    }
}
