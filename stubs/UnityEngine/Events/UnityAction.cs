// Part of the stand-in for the Unity engine: the namespace UnityEngine.Events (imported by the code).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
