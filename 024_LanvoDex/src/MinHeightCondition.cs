using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents media condition that compares the feature value with the device size.
/// </summary>
internal class MinHeightCondition : DimensionCondition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MinHeightCondition"/> class.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="data">The data.</param>
    public MinHeightCondition(CssTerm token, CssTerm data)
        : base(token, data) { }
    /// <summary>
    /// Verifies that specified context meets criteria of condition.
    /// </summary>
    /// <param name="context">Media context</param>
    /// <returns>Result of verification</returns>
    public override bool IsMatch(MediaContext context)
    {
        return this.GetFeatureValue().ToPixels() >= context.GetDeviceSize().Width;
    }
}
