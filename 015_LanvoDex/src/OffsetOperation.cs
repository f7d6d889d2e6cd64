    /// <summary>
    /// Color effect that adds the parameter to the HSL value component, then rebuilds the color
    /// with the original alpha unchanged.
    /// </summary>
    internal class OffsetOperation : ColorEffect
    {
        public override ColorValue ApplyOffset(ColorValue color)
        {
            HslColor hslColor = new HslColor(color);
            hslColor.SetValue(hslColor.Value() + Parameter().Value());
            return new ColorValue(color.A(), hslColor.ToColor());
        }

        protected override ColorEffect CreateOperation()
        {
            return new OffsetOperation();
        }
    }
