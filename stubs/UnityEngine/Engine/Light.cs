// Part of the stand-in for the Unity engine: Light (state only; nothing is lit).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        private LightType m_Type = LightType.Point;
        private Color m_Color = Color.white;
        private float m_Range = 10f;

        public LightType type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }

        public Texture cookie { get; set; }
    }
}
