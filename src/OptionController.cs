/*
 * Applies the quality level and the pause state. Pausing sets timeScale to 0, zeroes the player's
 * velocity and calls SetIFrame. Resuming restores timeScale to 1 and calls CancelIFrame.
 */
using UnityEngine;

public class OptionController : MonoBehaviour
{
    private Vector3 velocity;

    public void SetGraphicsLevel(int i)
    {
        QualitySettings.SetQualityLevel(i);
    }

    public void PauseGame(bool state)
    {
        if(state)
        {
            Time.timeScale = 0;
            SlidingPlayer.player.SetVelocity(Vector3.zero);
            SlidingPlayer.player.SetIFrame();
        } else
        {
            Time.timeScale = 1;
            SlidingPlayer.player.CancelIFrame();
        }
    }
}
