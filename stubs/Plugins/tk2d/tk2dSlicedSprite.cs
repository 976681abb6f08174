// Stand-in for tk2dSlicedSprite (2D Toolkit): a nine-sliced sprite; keeps its dimensions (in pixels) and draws nothing.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField]
    Vector2 _dimensions = new Vector2(50.0f, 50.0f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
