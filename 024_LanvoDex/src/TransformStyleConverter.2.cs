/*
 * Converts TransformStyle to and from fixed strings and parser keyword tokens. TryParse compares
 * its lowercased input with the same two strings that Format returns.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransformStyleConverter : sprើ<TransformStyle>
{
	public override string Format(TransformStyle value)
	{
		switch (value)
		{
			case TransformStyle.Flat:
				return "ing.ᜃ";
			case TransformStyle.Preserve3D:
				return "ing.ᜄ";
		}
		throw new ArgumentException("ing.ᜅ");
	}

	public override bool TryParse(string value, out TransformStyle result)
	{
		string text;
		// Text that matches neither string throws ArgumentException instead of returning false,
		// and a null value throws when ToLower is called.
		if ((text = value.ToLower()) != null)
		{
			if (text == "ing.ᜃ")
			{
				result = TransformStyle.Flat;
				return true;
			}
			if (text == "ing.ᜄ")
			{
				result = TransformStyle.Preserve3D;
				return true;
			}
		}
		throw new ArgumentException("ing.ᜅ");
	}

	public override bool TryParseToken(CssTokenReader token, out TransformStyle result)
	{
		// Unlike TryParse, this does not throw on an unrecognised token. It sets result to Flat
		// and returns false.
		switch (token.ᜅ())
		{
			case TokenType.KeywordFlat:
				result = TransformStyle.Flat;
				return true;

			case TokenType.KeywordPreserve3D:
				result = TransformStyle.Preserve3D;
				return true;
		}
		result = TransformStyle.Flat;
		return false;
	}
}
