// Stand-in for TouchScript.InputSources.MouseInput (TouchScript): the mouse input source; only its enabled state is kept.
namespace TouchScript.InputSources
{
    public class MouseInput : InputSource
    {
    }
}
