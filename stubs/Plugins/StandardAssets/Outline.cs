// Stand-in for Outline (a third-party outline effect component): keeps its colour and enabled state and draws nothing.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public OutlineColor color;
}
