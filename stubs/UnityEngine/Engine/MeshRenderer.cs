// Part of the stand-in for the Unity engine: MeshRenderer (the Renderer of a MeshFilter's mesh).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
