// A plain stand-in for the game engine's UI, not the engine itself: nothing is drawn; the host reads
// the values.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
        private float fill = 1f;

        /// <summary>
        /// Kept within 0..1, as the engine does.
        /// </summary>
        public float fillAmount
        {
            get => fill;
            set => fill = System.Math.Clamp(value, 0f, 1f);
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }
}
