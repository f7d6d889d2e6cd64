/// <summary>
/// Scales a color value by multiplying it with this transform's parameter value, clamping the
/// product, and building a new ColorValue2 alongside the input.
/// </summary>
internal class ColorScaleTransform : ColorTransformBase
{
    public override ColorValue2 Apply(ColorValue2 value)
        {
            return new ColorValue2(MathUtil.Clamp(value.GetValue() * GetParameter().GetValue()), value);
        }

        /// <summary>
        /// Returns a new, separate ColorScaleTransform each time the base class calls Create.
        /// </summary>
        protected override ColorTransformBase Create()
        {
            return new ColorScaleTransform();
        }
}
