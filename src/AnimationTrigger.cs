/*
 * Plays the Animator state named in animationName when a collider tagged Player enters this
 * object's 2D trigger.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{
    private Animator anim;
    public string animationName;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            anim.Play(animationName);
        }
    }
}
