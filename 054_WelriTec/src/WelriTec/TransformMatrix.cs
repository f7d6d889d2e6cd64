/*
 * Six public float fields in a partial class; because it is a reference type, a change made
 * through one holder is seen by every holder of the same instance.
 */
namespace WelriTec
{
    internal partial class TransformMatrix
    {
        public float M11;

        public float M12;

        public float M21;

        public float M22;

        public float OffsetX;

        public float OffsetY;
    }
}
