// Part of the stand-in for the Unity engine: AssetBundleRequest (done at once).
namespace UnityEngine
{
    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset
        {
            get { return loaded; }
        }
    }
}
