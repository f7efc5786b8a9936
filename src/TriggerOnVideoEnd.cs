/*
 * When the VideoPlayer on this object reaches its end, sends the Function message to Target and
 * cancels the fallback; if that has not happened by 1.1 times the clip length, failsafe.Load runs
 * instead.
 */
using UnityEngine;
using UnityEngine.Video;

public class TriggerOnVideoEnd : MonoBehaviour
{
    VideoPlayer player;
    public GameObject Target;
    public string Function;

    public LoadScene failsafe;

    // Start is called before the first frame update
    void Start()
    {
        player = GetComponent<VideoPlayer>();
        Invoke("Failsafe", (float)player.clip.length * 1.1f);
        player.loopPointReached += Trigger;
        
    }

    void Trigger(VideoPlayer vp)
    {
        Debug.Log("Trigger Video End");
        CancelInvoke();
        Target.SendMessage(Function);
    }

    void Failsafe()
    {
        failsafe.Load();
    }
}
