/// <summary>
/// Holds the background-image property as a UrlValue. The value is built from tokens, from a given
/// value, or from an empty UrlValue by default.
/// </summary>
internal class BackgroundImageProperty : CssPropertyValue<UrlValue>
{
	private BackgroundImageProperty()
	{
	}

	internal BackgroundImageProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, name, values)
	{
	}

	internal BackgroundImageProperty(UrlValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage, value)
	{
	}

	/// <summary>
	/// none or a url(); the value reads the url from the token and rejects any other kind.
	/// </summary>
	internal override UrlValue ParseValue(System.Collections.Generic.IList<Token> values)
	{
		// Validate runs before FirstValue is read, and only FirstValue is passed on to the
		// UrlValue.
		DeclarationValues declaration = new DeclarationValues(Reader(), values);
		declaration.Validate();
		return new UrlValue(declaration.FirstValue);
	}

	protected override CssPropertyValue<UrlValue> CreateInstance()
	{
		return new BackgroundImageProperty();
	}

	/// <summary>
	/// The default wraps UrlValue.CreateEmpty in a new instance on every call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundImageProperty CreateDefault()
	{
		return new BackgroundImageProperty(UrlValue.CreateEmpty());
	}
}
