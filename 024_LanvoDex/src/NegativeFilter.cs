/// <summary>
/// Negative：负片效果，将以下参数替换到公式中：red = 255 - red
/// </summary>
internal class NegativeFilter : FilterBase
{

    /// <summary>
    /// Converts the color to effect.
    /// </summary>
    /// <param name="color">
    /// A <see cref="Color"/>
    /// </param>
    /// <returns>
    /// A <see cref="Color"/>
    /// </returns>
    public override Color Invert(Color color)
    {
        // Alpha passes through unchanged so transparency is kept; each channel maps c to 255 - c,
        // so 200 becomes 55.
        return new Color(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="Filter"/>
    /// </returns>
    public override Filter Clone()
    {
        return new NegativeFilter();
    }
}

internal class OpacityFilter : ColorFilter
{

    /// <summary>
    /// Converts the color to effect.
    /// </summary>
    /// <param name="color">
    /// A <see cref="Color"/>
    /// </param>
    /// <returns>
    /// A <see cref="Color"/>
    /// </returns>
    public override Color ApplyOpacity(Color color)
    {
        // The opacity level is multiplied by 255 to give the new alpha, so 0.5 yields 127.5 before
        // rounding; the colour's other channels come from the given colour.
        return new Color(MathUtil.Round((double)255 * GetOpacity().GetValue()), color);
    }

    protected override ColorFilter Clone()
    {
        return new OpacityFilter();
    }
}
