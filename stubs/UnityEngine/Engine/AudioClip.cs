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
    }
}
