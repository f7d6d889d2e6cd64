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

	protected override CssPropertyValue<UrlValue> CreateEmpty()
	{
		return new BackgroundImageProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundImageProperty CreateDefault()
	{
		return new BackgroundImageProperty(UrlValue.CreateEmpty());
	}
}
