/*
 * When the player enters this trigger, it raises player speed by 0.4 and background parallax by
 * 0.25 while speed is below the cap, asks for a new biome of Length, and then disables itself.
 */
using UnityEngine;

public class SlideGenerator : MonoBehaviour
{
    public int Length = 20;
    public int MaxMovespeed = 10;


    /// <summary>
    /// Generates the next biome needed
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Unity still sends trigger events to disabled components, so enabled is checked to make
        // this fire only once.
        if (collision.tag == "Player" && enabled)
        {
            //Speed up every so often
            if (InfiniteSlide.slide.level >= 7)
            {
                MaxMovespeed = 14;
            }
            if (SlidingPlayer.player.movespeed < MaxMovespeed)
            {
                SlidingPlayer.player.movespeed += 0.4f;
                InfiniteSlide.slide.backgroundParallax += 0.25f;
            }
            

            InfiniteSlide.slide.GenerateNewSlideBiome(Length);

            this.enabled = false;
        }
    }
}
