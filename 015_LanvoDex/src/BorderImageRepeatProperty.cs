/// <summary>
/// Holds border-image-repeat as a BorderImageRepeatValue, either built from the property's tokens
/// or given directly.
/// </summary>
internal class BorderImageRepeatProperty : CssPropertyValue<BorderImageRepeatValue>
{
	internal BorderImageRepeatProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, name, values)
	{
	}

	internal BorderImageRepeatProperty(BorderImageRepeatValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, value)
	{
	}

	private BorderImageRepeatProperty()
	{
	}

	internal override BorderImageRepeatValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		// An empty token list throws here. Otherwise the whole list goes to
		// BorderImageRepeatValue, with no further checks in this class.
		if (tokens.Count == 0)
		{
			throw new UnexpectedTokenException(Reader());
		}
		return new BorderImageRepeatValue(tokens);
	}

	protected override CssPropertyValue<BorderImageRepeatValue> CreateInstance()
	{
		return new BorderImageRepeatProperty();
	}

	/// <summary>
	/// Each call builds a new instance around BorderImageRepeatValue.CreateDefault.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static BorderImageRepeatProperty CreateDefault()
	{
		return new BorderImageRepeatProperty(BorderImageRepeatValue.CreateDefault());
	}
}
