using System.Collections.Generic;

/// <summary>
/// Specifies the width of an object.
/// </summary>
internal class WidthProperty : CssPropertyValue<NullableLengthValue>
{
    internal WidthProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, rule, values)
    {
    }

    internal WidthProperty(NullableLengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, value) { }

    private WidthProperty() { ; }
	    
	/// <summary>
	/// Used by the base class to obtain a blank instance of the same concrete type.
	/// </summary>
	/// <summary>
	/// auto, or a length.
	/// </summary>
	internal override NullableLengthValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		Token token = values.FirstValue;
		if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			return new NullableLengthValue(token);
		}
		CssLength length;
		if (new CssValueParser().TryParse(token, out length))
		{
			return new NullableLengthValue(token, length);
		}
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<NullableLengthValue> CreateInstance()
	{
		return new WidthProperty();
	}    
	
	/// <summary>
	/// Returns a new instance on each access, so callers may modify it freely.
	/// </summary>
	public static WidthProperty CreateDefault
    {
        get { return new WidthProperty(NullableLengthValue.Default); }
    }
}
