// Stand-in for the Unity engine's animation, audio, video and effects: states and clips kept as
// names and lengths, played in step with the frame. It leaves out all sound, pictures, blending
// and particles (an Emit only counts).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly List<(string state, float time, string method)> events = new List<(string, float, string)>();
        readonly List<string> trueBools = new List<string>();
        float stateTime;
        int plays;
        public float speed = 1;

        /// <summary>The current state's name, for a host to read.</summary>
        public string state { get; private set; } = "";

        public void Play(string stateName)
        {
            state = stateName;
            stateTime = 0;
            plays++;
        }

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value)
            {
                trueBools.Add(name);
            }
        }

        /// <summary>Host: when the state's time passes this time, the method is sent to this object.</summary>
        public void AddEvent(string stateName, float time, string method)
        {
            events.Add((stateName, time, method));
        }

        internal override void Advance(float deltaTime)
        {
            float from = stateTime;
            int play = plays;
            stateTime += deltaTime * speed;
            foreach (var e in events.ToArray())
            {
                if (e.state == state && e.time >= from && e.time < stateTime)
                {
                    gameObject.SendMessage(e.method);
                    if (plays != play)
                    {
                        return;
                    }
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played with PlayOneShot, in order, for a host to read.</summary>
        public static readonly List<AudioClip> playedOneShots = new List<AudioClip>();
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => playedOneShots.Add(clip);

        internal override void Awaken()
        {
            isPlaying |= playOnAwake && clip != null;
        }
    }

    public class ParticleSystem : Component
    {
        public int emitted;

        public void Emit(int count) => emitted += count;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class MeshRenderer : Component
    {
        Material own;

        public Material material => own ??= new Material();
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;
        public VideoClip clip;
        public double time;

        internal override void Advance(float deltaTime)
        {
            time += deltaTime;
            if (clip != null && time >= clip.length)
            {
                time -= clip.length;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
