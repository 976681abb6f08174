// Stand-in for TouchScript.InputSources.Win7TouchInput (TouchScript): the Windows 7 touch input source; only its enabled state is kept.
namespace TouchScript.InputSources
{
    public class Win7TouchInput : InputSource
    {
    }
}
