// Part of the stand-in for the Unity engine: AudioClip (length and state only; no sound).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
            name = "";
        }

        public float length { get; set; }

        public int samples { get; set; }

        public int channels { get; set; }

        public int frequency { get; set; }

        /// Nothing streams: a clip is ready at once.
        public bool isReadyToPlay
        {
            get { return true; }
        }
    }
}
