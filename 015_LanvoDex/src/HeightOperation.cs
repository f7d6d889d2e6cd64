    /// <summary>
    /// Color effect that multiplies only the blue channel by the parameter through ClampToByte; for
    /// example, blue 200 at 0.5 gives 100.
    /// </summary>
    internal class HeightOperation : ColorEffect
    {
        public override ColorValue ApplyHeightScale(ColorValue color)
        {
            return new ColorValue(color.A(), color.R(), color.G(), MathHelper.ClampToByte(color.B() * Parameter().Value()));
        }

        protected override ColorEffect CreateOperation()
        {
            return new HeightOperation();
        }
    }
