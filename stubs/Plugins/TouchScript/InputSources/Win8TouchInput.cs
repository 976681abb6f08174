// Stand-in for TouchScript.InputSources.Win8TouchInput (TouchScript): the Windows 8 touch input source; only its enabled state is kept.
namespace TouchScript.InputSources
{
    public class Win8TouchInput : InputSource
    {
    }
}
