/*
 * Runs the sliding player. Update turns editor keys or the first touch into jump flags and a speed
 * bonus from holding right, and FixedUpdate applies them as velocity, jumps and a ground check.
 * Each physics step gives the player and camera rigidbodies the same forward speed. DoDamage, Heal
 * and Die update health, the heart display, sounds and animations, and once Die clears active both
 * bodies are held still. Awake publishes the instance as player and starts the countdown audio.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlidingPlayer : MonoBehaviour
{
    public static SlidingPlayer player;

    /// <summary>
    /// Start overwrites this with the rigidbody on the object named Camera.
    /// </summary>
    public Rigidbody2D cam;
    /// <summary>
    /// y is the upward launch velocity of a jump; z is the impulse added each physics step while
    /// the jump is held.
    /// </summary>
    public Vector3 jumpForce;
    public float afterJumpForceTime;
    /// <summary>
    /// Counts down from afterJumpForceTime after takeoff; holding jump only gives a boost while it
    /// is positive.
    /// </summary>
    float currTime;
    
    public int Health;
    public bool grounded;
    public LayerMask terrainLayer;

    public float movespeed;
    public float accelerationRate;
    /// <summary>
    /// Speed bonus gained by holding right; it is halved on each jump and set to zero on a hit.
    /// </summary>
    float acceleration;
    public ParticleSystem jumpDust;

    public HeartDisplayController HPController;

    public AudioSource hitEffect;
    public AudioSource deathEffect;
    public AudioSource jumpEffect;

    Rigidbody2D body;
    Animator anim;

    /// <summary>
    /// Update sets these from input and FixedUpdate consumes them, which carries presses between
    /// the two loops.
    /// </summary>
    bool jumpPressed;
    bool jumpHeld;
    float xPos;
    bool Iframe;
    bool active;


    public List<AudioSource> enemySounds;

    private void Awake()
    {
        Input.multiTouchEnabled = false;
        player = this;
        AudioManager.controller.PlayCountDown();
    }

    void DisableAllSounds()
    {
        foreach(AudioSource s in enemySounds)
        {
            if (s != null)
            {
                s.volume = 0;
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();

        cam = GameObject.Find("Camera").GetComponent<Rigidbody2D>();
        // FixedUpdate pins the local x position to this value every step.
        xPos = transform.localPosition.x;
        active = true;
        anim.Play("Slide");
    }


    public bool getActive()
    {
        return active;
    }

    public void SetVelocity(Vector3 v)
    {
        body.velocity = v;
        cam.velocity = v;
    }
    public void SetIFrame()
    {
        Iframe = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            cam.velocity = Vector2.zero;
            body.velocity = Vector2.zero;
            return;
        }
        
        if (Application.isEditor)
        {
            if (Input.GetAxis("Horizontal") > 0)
            {
                acceleration += accelerationRate * Time.deltaTime;
            }
            if (Input.GetButtonDown("Jump") && grounded)
            {
                jumpPressed = true;
            }
            // Releasing the button sets the timer to zero, so letting go ends the boost for the
            // rest of that jump.
            if (Input.GetButton("Jump") && !grounded && currTime > 0)
            {
                jumpHeld = true;
            }
            if (Input.GetButtonUp("Jump"))
            {
                jumpHeld = false;
                currTime = 0;
            }
            if (currTime >= 0)
            {
                currTime -= Time.deltaTime;
            }
            else if (currTime < 0)
            {
                jumpHeld = false;
            }
        }
        else
        {
            if (Input.GetAxis("Horizontal") > 0)
            {
                acceleration += accelerationRate * Time.deltaTime;
            }
            // Only the first touch is read, which matches multitouch being disabled in Awake.
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Began && grounded)
                {
                    jumpPressed = true;
                }
                if ((Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary) && !grounded && currTime > 0)
                {
                    jumpHeld = true;
                }
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    jumpHeld = false;
                    currTime = 0;
                }
            }
            if (currTime >= 0)
            {
                currTime -= Time.deltaTime;
            }
            else if (currTime < 0)
            {
                jumpHeld = false;
            }
        }



    }

    private void FixedUpdate()
    {
        if (!active)
        {
            return;
        }

        body.velocity = new Vector2(movespeed + acceleration, body.velocity.y);
        cam.velocity = new Vector2(movespeed + acceleration, cam.velocity.y);

        if (jumpPressed)
        {
            jumpEffect.PlayOneShot(jumpEffect.clip, jumpEffect.volume);
            jumpPressed = false;
            anim.Play("Jump");
            anim.SetBool("Falling", true);
            jumpDust.Emit(1);
            // With movespeed 10 and acceleration 4, the bonus drops to 2 and the jump launches at
            // a horizontal speed of 12.
            acceleration /= 2;
            grounded = false;
            body.velocity = Vector2.up * jumpForce.y + Vector2.right * (movespeed + acceleration);
            currTime = afterJumpForceTime;
        }
        if (jumpHeld)
        {
            body.AddForce(Vector2.up * jumpForce.z, ForceMode2D.Impulse);
        }
        // When the ray hits terrain within 0.5 units, the player is snapped to a local height of
        // 1.95.
        if (Physics2D.Raycast(transform.position, Vector2.down, 0.5f, terrainLayer))
        {
            anim.SetBool("Falling", false);
            grounded = true;
            transform.localPosition = new Vector3(xPos, 1.95f, 0);
        }
        else
        {
            anim.SetBool("Falling", true);
            grounded = false;
            
        }

        transform.localPosition = new Vector3(xPos, transform.localPosition.y, 0);
    }

    public void CancelIFrame()
    {
        Iframe = false;
    }

    // Do Damage 
    public void DoDamage(int d)
    {
        // A hit grants 0.5 s of invulnerability, which CancelIFrame ends through Invoke; hits
        // during that time, or after SetIFrame, are ignored.
        if (!Iframe)
        {
            Iframe = true;
            Invoke("CancelIFrame", 0.5f);
        }
        else
        {
            return;
        }


        HPController.TakeDamage(d);
        // With Health 3, a d of 1 leaves 2 and applies knockback; a d of 3 calls Die, and Health
        // itself is not lowered.
        if (Health - d > 0)
        {
            body.velocity += Vector2.right * -1f + Vector2.up * 8;
            hitEffect.PlayOneShot(hitEffect.clip, hitEffect.volume);
            Health -= d;
            acceleration = 0;
            anim.Play("Hurt");
        }
        else
        {
            Die();
        }

    }
    public void Heal()
    {
        // Restores 3 health whatever the current value is.
        Health = 3;
        HPController.HealDamage(3);
    }

    public void Die()
    {
        // Clearing active makes Update zero both velocities each frame and stops FixedUpdate;
        // GameOver is a separate call.
        active = false;
        DisableAllSounds();
        anim.Play("Death");
        deathEffect.PlayOneShot(deathEffect.clip, deathEffect.volume);
        AudioManager.controller.PlayDeathTrack();
    }
    
    public void GameOver()
    {
        GameController.controller.GameOver();
        AudioManager.controller.PlayHighScore();
    }

}
