/*
 * Holds an attribute selector that is either a wildcard or a single identifier, taken from a
 * parsed token. ToCssString picks its output according to IsWildcard.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class AttributeSelector : CssValue
{
	private string identifier;

	private bool isWildcard;

	protected override string ToCssString
	{
		get
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (!IsWildcard)
			{
				stringBuilder.Append(string.Format("", Identifier));
			}
			else
			{
				stringBuilder.Append("");
			}
			return stringBuilder.ToString();
		}
	}

	public static AttributeSelector CreateAny
	{
		get { return new AttributeSelector(); }
	}

	public bool IsWildcard
	{
		get { return isWildcard; }
	}

	public string Identifier
	{
		get { return identifier; }
	}

	/// <summary>
	/// Wildcard selector with no source token. Identifier stays null on every wildcard path.
	/// </summary>
	internal AttributeSelector() : base(TokenReader.Empty())
	{
		isWildcard = true;
	}

	/// <summary>
	/// A KeywordNone token marks a wildcard. A KeywordAttribute token is rescanned for its Ident
	/// tokens to find the name. Any other token type throws CssParseException.
	/// </summary>
	internal AttributeSelector(TokenReader token) : base(token)
	{
		if (token.GetTokenType() == TokenType.KeywordNone)
		{
			isWildcard = true;
			return;
		}
		if (token.GetTokenType() == TokenType.KeywordAttribute)
		{
			TokenEnumerator enumerator = TokenScanner.Scan(token.GetText(), new TokenType[] { TokenType.Ident });
			// The value read comes after the second MoveNext, so the first scanned token is passed
			// over.
			enumerator.MoveNext();
			enumerator.MoveNext();
			identifier = enumerator.GetCurrent().GetText();
			return;
		}
		throw new CssParseException(token);
	}
}
