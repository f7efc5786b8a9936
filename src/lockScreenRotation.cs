using UnityEngine;

public class lockScreenRotation : MonoBehaviour
{
	
	// Update is called once per frame
	void Update ()
    {
        // Runs every frame; DontDestroyOnLoad keeps this object alive across scene loads.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        DontDestroyOnLoad(gameObject);
	}
}
