// Part of the stand-in for the Unity engine: Event, the GUI event (a type only: the code keeps one in a field).
namespace UnityEngine
{
    public sealed class Event
    {
    }
}
