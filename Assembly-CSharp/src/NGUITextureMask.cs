/*
 * Runs the camera's rendered image through mat as a full-screen effect.
 */
using UnityEngine;

public class NGUITextureMask : MonoBehaviour {

    public Material mat;

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        Graphics.Blit(source, destination, mat);
    }

}
