// Part of the stand-in for the Unity engine: Light (state only; nothing is lit).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        private LightType m_Type = LightType.Point;
        private Color m_Color = Color.white;
        private float m_Intensity = 1f;
        private float m_Range = 10f;
        private float m_SpotAngle = 30f;
        private float m_ShadowStrength = 1f;
        private int m_CullingMask = -1;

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

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public float range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }

        public float spotAngle
        {
            get { return m_SpotAngle; }
            set { m_SpotAngle = value; }
        }

        public LightShadows shadows { get; set; }

        public float shadowStrength
        {
            get { return m_ShadowStrength; }
            set { m_ShadowStrength = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public Texture cookie { get; set; }

        public Flare flare { get; set; }

        public LightRenderMode renderMode { get; set; }
    }
}
