// Stand-in for tk2dBaseSprite (2D Toolkit): base of the sprites, with their colour; draws nothing.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    //重建网格: 替身没有网格
    public virtual void ForceBuild()
    {
    }
}
