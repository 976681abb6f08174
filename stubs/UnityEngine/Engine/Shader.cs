// Part of the stand-in for the Unity engine: Shader (a name; Find gives one shader per name).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        /// The shader of that name (the same object each time); null for a null or empty name.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader(name);
                    s_Shaders[name] = s;
                }
                return s;
            }
        }

        public bool isSupported
        {
            get { return true; }
        }

        public int renderQueue
        {
            get { return 2000; }
        }

        public static int PropertyToID(string name)
        {
            return name == null ? 0 : name.GetHashCode();
        }

        public static void SetGlobalColor(string propertyName, Color color)
        {
        }

        public static void SetGlobalFloat(string propertyName, float value)
        {
        }

        public static void SetGlobalTexture(string propertyName, Texture tex)
        {
        }
    }
}
