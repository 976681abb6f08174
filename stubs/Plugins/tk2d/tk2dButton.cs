// Stand-in for tk2dButton (2D Toolkit): a button with its ButtonUpEvent.
// Nothing hit-tests here, so nothing raises the event.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonUpEvent;
}
