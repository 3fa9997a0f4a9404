// Stand-in for Unity's audio, video, scene management and analytics (UnityEngine, UnityEngine.Audio,
// UnityEngine.Video, UnityEngine.SceneManagement, UnityEngine.Analytics): no device, so what plays
// and what is sent is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_PlayOnAwake = true;
        bool m_Playing;
        double m_PlayStart;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => m_Playing && m_Clip && (m_Loop || Time.s_Time - m_PlayStart < m_Clip.length);

        public void Play()
        {
            if (!m_Clip) return;
            m_Playing = true;
            m_PlayStart = Time.s_Time;
            Console.WriteLine($"[Audio] {name} plays {m_Clip.name}{(m_Loop ? " (loop)" : "")} at volume {m_Volume:0.##}");
        }

        public void Stop() => m_Playing = false;

        /// <summary>
        /// Only enabling is handled: there is no OnDisable, so disabling the source or deactivating
        /// its object leaves isPlaying true until the clip's length has passed, whereas Unity stops
        /// playback on disable.
        /// </summary>
        void OnEnable()
        {
            if (m_PlayOnAwake && !m_Playing) Play();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip) Console.WriteLine($"[Audio] {name} plays one shot {clip.name} at volume {m_Volume * volumeScale:0.##}");
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Only the parameters that the mixer exposes can be set or read.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Exposed = new Dictionary<string, float>();

        /// <summary>The host's part (not a Unity name): a mixer asset exposing these parameters.</summary>
        public AudioMixer(string name, params (string parameter, float value)[] exposed)
        {
            this.name = name;
            foreach (var (parameter, value) in exposed) m_Exposed[parameter] = value;
        }

        public bool SetFloat(string name, float value)
        {
            if (!m_Exposed.ContainsKey(name)) return false;
            m_Exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_Exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; private set; }

        /// <summary>The host's part (not a Unity name): a blank placeholder clip of that length.</summary>
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] VideoClip m_Clip;
        double m_EndTime = -1;

        public VideoClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        public event EventHandler loopPointReached;

        public void Prepare()
        {
            // Preparation completes at once, inside this call, whereas Unity prepares a clip
            // asynchronously.
            isPrepared = true;
            texture = new Texture2D(16, 9) { name = m_Clip ? m_Clip.name : "video" };
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            m_EndTime = Time.s_Time + (m_Clip ? m_Clip.length : 0);
            Console.WriteLine($"[Video] {name} plays {texture.name}");
        }

        void Update()
        {
            if (m_EndTime < 0 || Time.s_Time < m_EndTime - 1e-6) return;
            m_EndTime = -1;
            Console.WriteLine($"[Video] {name} reached its end");
            loopPointReached?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; }
        internal Scene(int buildIndex) { this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.s_PendingScene = sceneBuildIndex;

        internal static void RaiseSceneLoaded(Scene scene)
        {
            Console.WriteLine("[Scene] loaded scene " + scene.buildIndex);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    /// <summary>A service, not rebuilt: each event is printed on one line.</summary>
    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("[Analytics] " + customEventName + data);
            // Ok is returned whatever the data, while Unity's service can report results such as
            // NotInitialized or InvalidData.
            return AnalyticsResult.Ok;
        }
    }
}
