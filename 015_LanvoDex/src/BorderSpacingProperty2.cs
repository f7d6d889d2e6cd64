using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a two-dimensional length.
/// </summary>
internal class BorderSpacingProperty2 : CssExpression
{
	private readonly CssLength horizontal;

	private readonly CssLength vertical;

	private Token secondToken;

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="token">The token.</param>
	/// <param name="x">The x-value.</param>
	/// <param name="secondToken">The second token.</param>
	/// <param name="y">The y-value.</param>
	internal BorderSpacingProperty2(Token token, CssLength x, Token secondToken, CssLength y) : base(token)
	{
		horizontal = x;
		vertical = y;
		this.secondToken = secondToken;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="token">The token.</param>
	/// <param name="x">The value for both directions.</param>
	internal BorderSpacingProperty2(Token token, CssLength x) : this(token, x, token, x)
	{
	}

	/// <summary>
	/// Gets the horizontal value.
	/// </summary>
	public CssLength GetHorizontal()
	{
		return horizontal;
	}

	/// <summary>
	/// Gets the vertical value.
	/// </summary>
	public CssLength GetVertical()
	{
		return vertical;
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		return GetVertical() + StringConstants.Whitespace + GetHorizontal();
	}

	/// <summary>
	/// Gets the default length.
	/// </summary>
	/// <returns>The default length.</returns>
	public static BorderSpacingProperty2 CreateDefault()
	{
		return new BorderSpacingProperty2(Token.CreateEmpty(), new CssLength(0.0f, CssUnitType.Px), Token.CreateEmpty(), new CssLength(0.0f, CssUnitType.Px));
	}
}
