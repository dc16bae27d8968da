// Stand-in for the Unity engine's UI Image and RawImage: graphics that hold a sprite or a texture.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
