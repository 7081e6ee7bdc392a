// Stand-in for the Unity engine: placeholder assets, audio, cameras, canvases, 2D light and video.
// Nothing is drawn or heard: audio sources print (sound: name), video players keep time.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // Nothing plays in this stub, and isPlaying stays true after Play with a clip because
            // no playback time passes; in Unity, isPlaying turns false when a clip that does not
            // loop ends.
            playing = clip != null;
        }

        public void PlayOneShot(AudioClip c)
        {
            Console.WriteLine("(sound: " + c.name + ")");
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; !ReferenceEquals(t, null); t = t.parent)
                {
                    Canvas c = t.gameObject.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
        public double frameRate = 30.0;
        public ulong frameCount { get { return (ulong)(length * frameRate); } }
    }

    // Keeps the time of its clip: a playing player advances by the frame's deltaTime; at the end it
    // loops or stops, and raises loopPointReached.
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public bool isLooping;

        VideoClip videoClip;
        bool prepared, playing;
        double playbackTime;

        public VideoClip clip
        {
            get { return videoClip; }
            set
            {
                videoClip = value;
                Stop();
            }
        }

        public bool isPrepared { get { return prepared; } }
        public bool isPlaying { get { return playing; } }
        public double time { get { return playbackTime; } }
        public double length { get { return videoClip == null ? 0.0 : videoClip.length; } }
        public ulong frameCount { get { return videoClip == null ? 0UL : videoClip.frameCount; } }
        double Rate { get { return videoClip == null ? 30.0 : videoClip.frameRate; } }

        public long frame
        {
            set { playbackTime = value / Rate; }
        }

        /// <summary>
        /// In this stub, preparing finishes at once, so isPrepared is true as soon as a clip is
        /// set; in Unity, Prepare is asynchronous and isPrepared turns true later.
        /// </summary>
        public void Prepare() { prepared = videoClip != null; }

        public void Play()
        {
            Prepare();
            playing = prepared;
        }

        public void Pause()
        {
            Prepare();
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            prepared = false;
            playbackTime = 0.0;
        }

        void OnDisable() { Stop(); }

        internal void Advance(float dt)
        {
            if (!playing) return;
            playbackTime += dt;
            if (playbackTime < length) return;
            if (isLooping) playbackTime -= length;
            else
            {
                playbackTime = length;
                playing = false;
            }
            if (loopPointReached != null) loopPointReached(this);
        }
    }
}
