/*
 * Converts the CSS font-variant-position values Normal, Sub and Super to and from text. Serialize
 * and the string TryParse use fixed keyword strings, and the token TryParse maps keyword token
 * types. The two parse paths differ on bad input: the string path throws, while the token path
 * returns false.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class FontVariantPositionCodec : EnumCodecBase<LanvoDex.General.Paper.Css.Model.FontVariantPosition>
{
	public override string Serialize(FontVariantPosition value)
	{
		switch (value)
		{
		case FontVariantPosition.Normal:
			return PdfNamedAction.b("", 16);
		case FontVariantPosition.Sub:
			return PdfNamedAction.b("", 16);
		case FontVariantPosition.Super:
			return PdfNamedAction.b("", 16);
		}

		// Any other value, such as an integer cast to the enum, throws ArgumentException.
		throw new ArgumentException(PdfNamedAction.b("", 16));
	}

	public override bool TryParse(string value, out FontVariantPosition result)
	{
		// Lowercasing makes the match case-insensitive; a null input fails here. Text that matches
		// no keyword throws ArgumentException rather than returning false.
		string text = value.ToLower();
		if (text == PdfNamedAction.b("", 15))
		{
			result = FontVariantPosition.Normal;
			return true;
		}

		if (text == PdfNamedAction.b("", 15))
		{
			result = FontVariantPosition.Sub;
			return true;
		}

		if (text == PdfNamedAction.b("", 15))
		{
			result = FontVariantPosition.Super;
			return true;
		}

		throw new ArgumentException(PdfNamedAction.b("", 15));
	}

	public override bool TryParse(CssTokenReader reader, out FontVariantPosition result)
	{
		switch (reader.CurrentType)
		{
		case TokenType.KeywordNormal:
			result = FontVariantPosition.Normal;
			return true;
		case TokenType.KeywordSub:
			result = FontVariantPosition.Sub;
			return true;
		case TokenType.KeywordSuper:
			result = FontVariantPosition.Super;
			return true;
		}

		// Normal is only a placeholder here; callers must check the false return. The reader is
		// not advanced.
		result = FontVariantPosition.Normal;
		return false;
	}

	public FontVariantPositionCodec()
	{ }
}
