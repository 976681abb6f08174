// Stand-in for TouchScript.InputSources.InputSource (TouchScript): base of the input source components; they read no device here.
using UnityEngine;

namespace TouchScript.InputSources
{
    public abstract class InputSource : MonoBehaviour
    {
    }
}
