using UnityEngine;

public class CoinGrab : MonoBehaviour
{
    public float magnetism;
    public int score = 1;
    private Transform target;
    private AudioSource source;
    public CoinGrab[] nearbyCollectedCoins;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Magnetize(collision.transform);
        }
    }

    /// <summary>
    /// The collider is turned off first so the same coin cannot trigger and score twice before it
    /// is destroyed; a coin whose collider is already off, as when its group's circle pulls it in
    /// after a grab, is left alone.
    /// </summary>
    public void Magnetize(Transform t)
    {
        if (!GetComponent<CircleCollider2D>().enabled)
        {
            return;
        }
        GetComponent<CircleCollider2D>().enabled = false;
        source.Play();

        target = t;

        GameController.controller.OnGotCoin(score);

        // The short delay lets the pickup sound start before the object is destroyed.
        Invoke("Cleanup", 0.1f);
    }

    void Cleanup()
    {
        Destroy(gameObject);
    }
}
