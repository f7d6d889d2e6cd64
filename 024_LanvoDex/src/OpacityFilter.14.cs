internal class OpacityFilter : ParameterizedColorFilter
{
    /// <summary>
    /// A transform that increases the alpha of a pixel by the parameter.
    /// </summary>
    /// <param name="color">A value of a pixel in the source image.</param>
    /// <returns>A transformed value.</returns>
    public override Color Apply(Color color)
    {
        // A parameter of 0.2 adds 51, so alpha 100 becomes 151. The sum is not limited here, and a
        // negative parameter lowers alpha.
        return new Color(color.GetAlpha() + MathUtil.Round(255d * GetParameter().GetValue()), color);
    }

    /// <summary>
    /// Initializes a new instance of the OpacityFilter class.
    /// </summary>
    /// <returns>The color transformation to use.</returns>
    protected override ParameterizedColorFilter CreateInstance()
    {
        return new OpacityFilter();
    }
}
