using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents media condition that compares a device value with the expected value.
/// </summary>
internal class PropertyValueCondition : ComponentMatcherBase, IMediaCondition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyValueCondition"/> class.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="data">The data.</param>
    /// <exception cref="CssParseException">Expected value is less than zero.</exception>
    public PropertyValueCondition(CssTerm token, CssTerm data)
        : base(token, data)
    {
        if (this.GetExpectedValue() < 0)
        {
            throw new CssParseException(data);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyValueCondition"/> class.
    /// </summary>
    /// <param name="token">The token.</param>
    public PropertyValueCondition(CssTerm token) : base(token, 0) { }

    /// <summary>
    /// Verifies that specified context meets criteria of condition.
    /// </summary>
    /// <param name="context">Media context</param>
    /// <returns>Result of verification</returns>
    public override bool IsMatch(MediaContext context)
    {
        if (this.GetExpectedValue() == 0)
        {
            return context.GetDevice().GetValue() > this.GetExpectedValue();
        }
        return context.GetDevice().GetValue() == this.GetExpectedValue();
    }
}
