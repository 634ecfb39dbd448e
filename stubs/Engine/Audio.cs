// Stand-in for Unity's engine (not the real UnityEngine): audio sources and the mixer keep their state; no sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A sound that plays until it is stopped (there are no clips, so it never ends by itself).
    /// Play restarts a playing sound; it does nothing while the source is disabled or its object
    /// is inactive, and a source that is disabled or inactive is not playing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing && enabled && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer asset: exposed parameters are kept by name and can be read back.
    /// </summary>
    public class AudioMixer : ScriptableObject
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
