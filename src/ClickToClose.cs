/*
 * On a click, a jump press or any screen touch, restarts the main-menu music and hides this
 * object.
 */
using UnityEngine;

public class ClickToClose : MonoBehaviour
{
    void Update()
    {
        if(Input.GetButtonDown("Fire1") || Input.GetButtonDown("Jump") || Input.touchCount > 0)
        {
            AudioManager.controller.PlayMainMenu();
            gameObject.SetActive(false);
        }
    }
}
