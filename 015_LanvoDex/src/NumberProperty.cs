using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a numeric value.
/// </summary>
internal class NumberProperty : CssExpression
{
	private LengthOrKeyword number;

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="token">The current token.</param>
	/// <param name="numericValue">The numeric value.</param>
	internal NumberProperty(Token token, LengthOrKeyword numericValue) : base(token)
	{
		number = numericValue;
	}

	/// <summary>
	/// Constructor based on a length.
	/// </summary>
	/// <param name="term">The length.</param>
	internal NumberProperty(Token token, CssLength term) : this(token, LengthOrKeyword.FromLength(term))
	{
	}

	/// <summary>
	/// Constructor based on a token.
	/// </summary>
	/// <param name="token">The token.</param>
	internal NumberProperty(Token token) : base(token)
	{
		number = new LengthOrKeyword(token);
	}

	/// <summary>
	/// Gets the numeric value.
	/// </summary>
	public LengthOrKeyword GetNumber()
	{
		return number;
	}

	/// <summary>
	/// Gets the numeric value as a length (the name the computed style's accessors read it by).
	/// </summary>
	public CssLength GetLength()
	{
		return GetNumber();
	}

	/// <summary>
	/// Gets the numeric value (the name the PropertyResolverBase groups read it by).
	/// </summary>
	public LengthOrKeyword Inner()
	{
		return GetNumber();
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		return GetNumber().ToString();
	}

	/// <summary>
	/// Default value for a number of zero.
	/// </summary>
	/// <returns></returns>
	public static NumberProperty CreateZero()
	{
		return new NumberProperty(Token.CreateEmpty(), new LengthOrKeyword(0.0f, CssUnitType.Number));
	}

	/// <summary>
	/// Default value for a number of one.
	/// </summary>
	/// <returns></returns>
	public static NumberProperty CreateOne()
	{
		return new NumberProperty(Token.CreateEmpty(), new LengthOrKeyword(1f, CssUnitType.Number));
	}

	/// <summary>
	/// Gets the initial value.
	/// </summary>
	public static NumberProperty CreateInitial()
	{
		return new NumberProperty(Token.CreateEmpty(), LengthOrKeyword.None());
	}

	/// <summary>
	/// Gets the normal value.
	/// </summary>
	public static NumberProperty CreateNormal()
	{
		return new NumberProperty(Token.CreateEmpty(), LengthOrKeyword.Auto());
	}
}
