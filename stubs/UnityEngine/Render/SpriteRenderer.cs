// Stand-in for UnityEngine.SpriteRenderer: keeps its sprite (and the Renderer values); nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}
