using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a single length, a rest keyword or the default value.
/// </summary>
internal class LengthProperty2 : CssExpression
{
	private LengthOrKeyword length;
	private Rest rest;
	private bool isDefault;
	private bool isSpecified;

	/// <summary>
	/// Creates a new CSS identifier or length.
	/// </summary>
	/// <param name="token">The current token.</param>
	internal LengthProperty2(Token token) : base(token)
	{
		var type = token.Kind;

		if (type == TokenType.KeywordNone)
		{
			SetDefault(true);
			return;
		}
		else if (type == TokenType.KeywordMedium || type == TokenType.KeywordXWeak || type == TokenType.KeywordWeak ||
		    type == TokenType.KeywordStrong || type == TokenType.KeywordXStrong)
		{
			SetRest(CssConverterRegistry.GetConverter<Rest>().Parse(token));
			return;
		}

		SetLength(LengthOrKeyword.FromLength(new CssValueParser(false).Convert(token)));
	}

	internal LengthProperty2() : base(Token.CreateEmpty())
	{
		isDefault = true;
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();

		if (IsDefault())
		{
			sb.Append(StringConstants.Any);
		}
		else if (IsSpecified())
		{
			sb.Append(GetLength().ToString());
		}
		else
		{
			sb.Append(CssConverterRegistry.GetConverter<Rest>().GetValue(GetRest()));
		}

		return sb.ToString();
	}

	/// <summary>
	/// Creates the default value.
	/// </summary>
	/// <returns>A new instance of the value.</returns>
	public static LengthProperty2 CreateDefault()
	{
		return new LengthProperty2();
	}

	/// <summary>
	/// Gets the length, if any.
	/// </summary>
	public LengthOrKeyword GetLength()
	{
		return length;
	}

	/// <summary>
	/// Sets the length, if any.
	/// </summary>
	private void SetLength(LengthOrKeyword value)
	{
		length = value;
		isSpecified = true;
	}

	/// <summary>
	/// Gets the rest keyword.
	/// </summary>
	public Rest GetRest()
	{
		return rest;
	}

	/// <summary>
	/// Sets the rest keyword.
	/// </summary>
	private void SetRest(Rest value)
	{
		rest = value;
		isSpecified = false;
	}

	/// <summary>
	/// Gets the default flag.
	/// </summary>
	public bool IsDefault()
	{
		return isDefault;
	}

	/// <summary>
	/// Sets the default flag.
	/// </summary>
	private void SetDefault(bool value)
	{
		isDefault = value;
		isSpecified = false;
	}

	/// <summary>
	/// Gets if a length was set.
	/// </summary>
	public bool IsSpecified()
	{
		return isSpecified;
	}
}
