// Engine stand-in: sound is not played here. AudioSource is never playing; AudioMixer remembers
// its floats and has the engine's one "Master" group.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying
        {
            get { return false; }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        readonly AudioMixerGroup[] Groups = { new AudioMixerGroup { name = "Master" } };

        public bool SetFloat(string name, float value)
        {
            Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return Floats.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return System.Array.FindAll(Groups, g => g.name.StartsWith(subPath));
        }
    }
}
