// Part of the stand-in for the Unity engine: the Unity 4 component shortcuts of GameObject
// (each is GetComponent of its type: null when the object has none).
namespace UnityEngine
{
    public partial class GameObject
    {
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }
    }
}
