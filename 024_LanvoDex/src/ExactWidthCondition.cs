using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents media condition that matches an exact viewport width.
/// </summary>
internal class ExactWidthCondition : MediaFeatureCondition, IMediaCondition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExactWidthCondition"/> class.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="data">The data.</param>
    public ExactWidthCondition(CssTerm token, CssTerm data)
        : base(token, data) { }

    /// <summary>
    /// Verifies that specified context meets criteria of condition.
    /// </summary>
    /// <param name="context">Media context</param>
    /// <returns>Result of verification</returns>
    public override bool IsMatch(MediaContext context)
    {
        return this.GetFeatureValue().ToPixels() == context.GetViewportSize().Width;
    }
}
