// Stand-in for MirrorReflection (the Unity community mirror script): keeps its settings and renders no reflection.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    public int m_TextureSize = 256;
    public LayerMask m_ReflectLayers = -1;
}
