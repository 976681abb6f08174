// Part of the stand-in for the Unity engine: the Unity 4 component shortcuts of Component
// (each is GetComponent of its type: null when the object has none).
namespace UnityEngine
{
    public partial class Component
    {
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        public GUITexture guiTexture
        {
            get { return GetComponent<GUITexture>(); }
        }
    }
}
