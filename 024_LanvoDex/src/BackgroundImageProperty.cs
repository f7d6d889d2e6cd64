/*
 * Parses a background-image declaration into a ListStyleImageValue. Header runs ValueParser2 over
 * the tokens and records the important flag. It then maps a leading none keyword to the initial
 * value and a url token to its resource, and rejects anything else with CssParseException.
 * CreateEmpty and Default supply blank and initial instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundImageProperty : TypedProperty<ListStyleImageValue> {
	#region Constructors

	/// <summary>
	/// Only CreateEmpty calls this parameterless constructor.
	/// </summary>
	private BackgroundImageProperty() {}

	internal BackgroundImageProperty(TokenReader property, IList<TokenReader> tokens)
		: base(PropertyType.BackgroundImage, property, tokens) {
	}

	internal BackgroundImageProperty(ListStyleImageValue value)
		: base(PropertyType.BackgroundImage, value) {
		
	}
	#endregion

	#region TermParser Members

	internal override ListStyleImageValue Header(IList<TokenReader> tokens) {
		ValueParser2 tokenizor = new ValueParser2(GetSourceToken(), tokens);
		tokenizor.Parse();
		((Declaration)this).SetImportant(tokenizor.IsImportant());

		// Only the first token is inspected; any later tokens are ignored here.
		TokenReader currentToken = tokenizor.FirstToken();
		if (currentToken.GetTokenType() == TokenType.KeywordNone)
			return ListStyleImageValue.Initial();
		if (currentToken.GetTokenType() != TokenType.Url)
			throw new CssParseException(GetSourceToken());

		UrlValueParser parser = new UrlValueParser();
		string resource;
		// If UrlValueParser cannot read the url token, the error points at that token rather than
		// at the declaration.
		if (parser.TryParse(currentToken, out resource))
			return new ListStyleImageValue(currentToken, resource);
		else
			throw new CssParseException(currentToken);
	}
	#endregion

	#region BaseClass Members

	protected override TypedProperty<ListStyleImageValue> CreateEmpty() {
		return new BackgroundImageProperty();
	}

	#endregion

	#region Factory Methods

	public static BackgroundImageProperty Default() {
		return new BackgroundImageProperty(ListStyleImageValue.Initial());
	}
	#endregion
}
