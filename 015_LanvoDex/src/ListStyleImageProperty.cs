using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class ListStyleImageProperty : CssPropertyValue<UrlValue>
{
	internal ListStyleImageProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.ListStyleImage, token, tokens)
	{
	}

	internal ListStyleImageProperty(UrlValue value)
		: base(Model.PropertyType.ListStyleImage, value)
	{
	}

	private ListStyleImageProperty()
	{
	}

	/// <summary>
	/// none or a url(); the value reads the url from the token and rejects any other kind.
	/// </summary>
	internal override UrlValue ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		return new UrlValue(values.FirstValue);
	}

	protected override CssPropertyValue<UrlValue> CreateInstance()
	{
		return new ListStyleImageProperty();
	}

	public static ListStyleImageProperty CreateDefault()
	{
		return new ListStyleImageProperty(UrlValue.CreateEmpty());
	}
}
