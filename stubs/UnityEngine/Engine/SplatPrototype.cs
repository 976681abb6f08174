// Part of the stand-in for the Unity engine: SplatPrototype (a texture layer of a terrain's alphamaps).
namespace UnityEngine
{
    public sealed class SplatPrototype
    {
        private Vector2 m_TileSize = new Vector2(15f, 15f);

        public Texture2D texture { get; set; }

        public Texture2D normalMap { get; set; }

        public Vector2 tileSize
        {
            get { return m_TileSize; }
            set { m_TileSize = value; }
        }

        public Vector2 tileOffset { get; set; }
    }
}
