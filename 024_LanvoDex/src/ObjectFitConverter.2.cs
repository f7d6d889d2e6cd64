/*
 * Converts ObjectFit values for CSS in three directions. FormatObjectFit gives keyword text for
 * each of the five values, ReadObjectFit maps the next token from a CssTokenReader, and
 * ParseObjectFit maps lowercased text. Reading reports failure by returning false, while
 * formatting and parsing throw ArgumentException on input they do not recognise.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class ObjectFitConverter : CssValueConverter<ObjectFit>
{
	public override string FormatObjectFit(ObjectFit value)
	{
		switch (value)
		{
		case ObjectFit.Fill:
			return PdfNamedAction.b("", 7);
		case ObjectFit.Contain:
			return PdfNamedAction.b("", 7);
		case ObjectFit.Cover:
			return PdfNamedAction.b("", 7);
		case ObjectFit.None:
			return PdfNamedAction.b("", 7);
		case ObjectFit.ScaleDown:
			return PdfNamedAction.b("", 7);
		// Reached only by a value outside the five named members, such as an integer cast to
		// ObjectFit.
		default:
			throw new ArgumentException(PdfNamedAction.b("", 7));
		}
	}

	public override bool ReadObjectFit(CssTokenReader reader, out ObjectFit result)
	{
		TokenType tokenType = reader.NextToken();
		switch (tokenType)
		{
		case TokenType.KeywordCover:
			result = ObjectFit.Cover;
			return true;
		case TokenType.KeywordContain:
			result = ObjectFit.Contain;
			return true;
		case TokenType.KeywordFill:
			result = ObjectFit.Fill;
			return true;
		case TokenType.KeywordNone:
			result = ObjectFit.None;
			return true;
		case TokenType.KeywordScaleDown:
			result = ObjectFit.ScaleDown;
			return true;
		// Tokens that are not ObjectFit keywords return false, with Fill set only to satisfy the
		// out parameter.
		default:
			result = ObjectFit.Fill;
			return false;
		}
	}

	public override bool ParseObjectFit(string value, out ObjectFit result)
	{
		string text;
		// Input is lowercased before it is compared, and a null value throws
		// NullReferenceException here.
		if ((text = value.ToLower()) != null)
		{
			if (text == PdfNamedAction.b("", 13))
			{
				result = ObjectFit.Fill;
				return true;
			}
			if (text == PdfNamedAction.b("", 13))
			{
				result = ObjectFit.Contain;
				return true;
			}
			if (text == PdfNamedAction.b("", 13))
			{
				result = ObjectFit.Cover;
				return true;
			}
			if (text == PdfNamedAction.b("", 13))
			{
				result = ObjectFit.None;
				return true;
			}
			if (text == PdfNamedAction.b("", 13))
			{
				result = ObjectFit.ScaleDown;
				return true;
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", 13));
	}
}
