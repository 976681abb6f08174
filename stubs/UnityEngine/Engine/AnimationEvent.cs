// Part of the stand-in for the Unity engine: AnimationEvent (a message sent when a clip's time passes it).
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            functionName = "";
            stringParameter = "";
        }

        public float time { get; set; }

        public string functionName { get; set; }

        public string stringParameter { get; set; }

        public float floatParameter { get; set; }

        public int intParameter { get; set; }

        public Object objectReferenceParameter { get; set; }

        public SendMessageOptions messageOptions { get; set; }

        /// The state that fired the event (set while it is being sent).
        public AnimationState animationState { get; internal set; }

        internal AnimationEvent Copy()
        {
            return (AnimationEvent)MemberwiseClone();
        }
    }
}
