/*
 * A point transform that keeps X, adds the scale value divided by 360 to a Fixed built from the
 * point, and returns that sum as the new Y.
 */
namespace Convert
{
    internal class Fixed_Scale : Scale
    {
        private Fixed zoomValue;

        public Fixed ScaleValue
        {
            get { return zoomValue; }
            set { zoomValue = value; }
        }

        public override CGPoint Resize(CGPoint point)
        {
            Fixed nextValue = new Fixed(point);
            // For example, a ScaleValue of 90 adds 0.25 to the double form.
            nextValue.ValueAsDouble = nextValue.ValueAsDouble + ScaleValue.ValueAsDouble / 360;
            return new CGPoint(point.X, nextValue.Value);
        }


        public override PointTransform Clone()
        {
            Fixed_Scale _copy=new Fixed_Scale ();
            _copy.ScaleValue =ScaleValue;
            return _copy;
        }

        public Fixed_Scale()
        {
            // Gives ScaleValue a default Fixed before any caller sets it.
            zoomValue = new Fixed();
        }
    }
}
