    /// <summary>
    /// Color effect that replaces the red channel with 255 times the parameter through ClampToByte,
    /// so 0.4 gives 102; alpha, green and blue stay.
    /// </summary>
    internal class OpacityOperation : ColorEffect
    {
        public override ColorValue ApplyOpacity(ColorValue color)
        {
            return new ColorValue(color.A(), MathHelper.ClampToByte(255 * Parameter().Value()), color.G(), color.B());
        }

        protected override ColorEffect CreateOperation()
        {
            return new OpacityOperation();
        }
    }
