// Stand-in for tk2dButton (2D Toolkit): a button that raises ButtonUpEvent when released over it.
// Nothing hit-tests here: the host or a test releases the button with RaiseButtonUp.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;

    public event ButtonHandlerDelegate ButtonUpEvent;

    public void RaiseButtonUp()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (ButtonUpEvent != null) ButtonUpEvent(this);
    }
}
