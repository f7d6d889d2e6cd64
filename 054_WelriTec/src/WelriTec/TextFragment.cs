/*
 * A value struct, so assigning it copies all three fields and changes to the copy leave the
 * original alone.
 */
namespace WelriTec
{
    internal struct TextFragment
    {
        public string Text;

        public float Width;

        public Measure2 Style;
    }
}
