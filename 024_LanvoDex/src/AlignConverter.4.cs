using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a string value that can be aligned left, center, right, top or bottom.
/// </summary>
internal class AlignConverter : ValueConverter<Align>
{
	/// <summary>
	/// Converts a <see cref="Align"/> to a string. Throws
	/// an exception if <paramref name="value"/> is not a known alignment.
	/// </summary>
	/// <param name="value">The value to convert to a string.</param>
	/// <returns>The string representation for this enumeration value.</returns>
	/// <exception cref="ArgumentException">If <paramref name="value"/> is invalid.</exception>
	public override string ConvertToString(Align value)
	{
		switch (value)
		{
		case Align.Center:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case Align.Left:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case Align.Right:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case Align.Top:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		case Align.Bottom:
			return LanvoDex.Actions.PdfNamedAction.b("", 10);
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
	}

	/// <summary>
	/// Converts a token to a <see cref="Align"/> and returns if the
	/// conversion was successfull.
	/// </summary>
	/// <param name="source">The token reader to convert to a <see cref="Align"/>.</param>
	/// <param name="result">The result of the conversion, <see cref="Align.Top"/> if the conversion failed.</param>
	/// <returns>True for a successfull convertion, false if the conversion failed.</returns>
	public override bool TryReadToken(TokenReader source, out Align result)
	{
		switch (source.ᜅ())
		{
			case TokenType.KeywordLeft:
				result = Align.Left;
				return true;

			case TokenType.KeywordCenter:
				result = Align.Center;
				return true;

			case TokenType.KeywordRight:
				result = Align.Right;
				return true;

			case TokenType.KeywordTop:
				result = Align.Top;
				return true;

			case TokenType.KeywordBottom:
				result = Align.Bottom;
				return true;

			default:
				result = Align.Top;
				return false;
		}
	}

	/// <summary>
	/// Converts a string to a <see cref="Align"/>. Throws an exception if
	/// the string is not a known alignment.
	/// </summary>
	/// <param name="source">The string to convert to a <see cref="Align"/>.</param>
	/// <param name="result">The result of the conversion.</param>
	/// <returns>True for a successfull convertion.</returns>
	/// <exception cref="ArgumentException">If <paramref name="source"/> is invalid.</exception>
	public override bool TryParse(string source, out Align result)
	{
		string lower = source.ToLower();

		if (lower == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			result = Align.Top;
			return true;
		}

		if (lower == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			result = Align.Center;
			return true;
		}

		if (lower == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			result = Align.Bottom;
			return true;
		}

		if (lower == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			result = Align.Left;
			return true;
		}

		if (lower == LanvoDex.Actions.PdfNamedAction.b("", 6))
		{
			result = Align.Right;
			return true;
		}

		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}
}
