/*
 * Plain inspector data for a model: a material record keyed by pid, a default material, and wall
 * vertices.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class Model3DController : MonoBehaviour {
    public FixMaterialAttribute fma;
    public Material defaultMaterial;
    public List<Vector3> wallVs;
}

[System.Serializable]
public class FixMaterialAttribute {
    public string pid;
}
