// Stand-in for tk2dTextMesh (2D Toolkit): a text mesh; it keeps its text and draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    //重建网格: 替身没有网格
    public void ForceBuild()
    {
    }
}
