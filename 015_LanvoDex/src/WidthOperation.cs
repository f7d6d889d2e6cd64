    /// <summary>
    /// Color effect that scales only alpha by the parameter through ClampToByte, keeping the rest
    /// of the color; alpha 200 at 0.5 gives 100.
    /// </summary>
    internal class WidthOperation : ColorEffect
    {
        public override ColorValue ApplyWidthScale(ColorValue color)
        {
            return new ColorValue(MathHelper.ClampToByte(color.A() * Parameter().Value()), color);
        }

        protected override ColorEffect CreateOperation()
        {
            return new WidthOperation();
        }
    }
