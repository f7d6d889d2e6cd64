using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents media condition that matches when the viewport width is not less than the feature value.
/// </summary>
internal class MaxWidthCondition : ExactWidthCondition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MaxWidthCondition"/> class.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="data">The data.</param>
    public MaxWidthCondition(CssTerm token, CssTerm data)
        : base(token, data) { }

    /// <summary>
    /// Verifies that specified context meets criteria of condition.
    /// </summary>
    /// <param name="context">Media context</param>
    /// <returns>Result of verification</returns>
    public override bool IsMatch(MediaContext context)
    {
        return this.GetFeatureValue().ToPixels() <= context.GetViewportSize().Width;
    }
}
