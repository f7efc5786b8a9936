/*
 * Scrolls the renderer's texture horizontally at offsetSpeed per second while the player is
 * active.
 */
using UnityEngine;

public class mountainScroller : MonoBehaviour
{
    private MeshRenderer mat;
    public float offsetSpeed;
    // Start is called before the first frame update
    void Start()
    {
        mat = GetComponent<MeshRenderer>();
    }

    private void FixedUpdate()
    {
        if(SlidingPlayer.player.getActive())
        {
            // Reading .material gives this renderer its own material instance, so other objects
            // that share the original material do not scroll.
            mat.material.mainTextureOffset += new Vector2(offsetSpeed * Time.deltaTime, 0);
        }
    }
}
