/*
 * Scrolls each part against this object's right axis at offsetSpeed while the player is active,
 * and wraps a part back once it would pass offsetToResetFrom.x, so the parts loop.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Vector3 offsetToResetFrom;
    public Transform[] parts;
    public float offsetSpeed;

    // Start is called before the first frame update
    void Start()
    {
         
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(!SlidingPlayer.player.getActive())
        {
            return;
        }

        foreach (Transform t in parts)
        {
            if (t.localPosition.x - Time.deltaTime * offsetSpeed < offsetToResetFrom.x)
            {
                // With offsetToResetFrom = (-20, 3, 0), a part about to pass x = -20 jumps to (40,
                // -3, 0).
                t.localPosition = Vector3.zero - new Vector3(offsetToResetFrom.x * 2, offsetToResetFrom.y, 0);
            } else
            {
                t.localPosition -= transform.right * Time.deltaTime * offsetSpeed;
            }
        }
    }
}
