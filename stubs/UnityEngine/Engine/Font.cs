// Part of the stand-in for the Unity engine: Font (a name and a size; no glyphs).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font()
        {
            name = "";
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material { get; set; }

        public bool dynamic
        {
            get { return true; }
        }

        public int fontSize { get; set; }

        public bool HasCharacter(char c)
        {
            return true;
        }

        public void RequestCharactersInTexture(string characters)
        {
        }

        public void RequestCharactersInTexture(string characters, int size)
        {
        }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }
    }
}
