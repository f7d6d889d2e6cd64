/*
 * Maps TargetName values to and from the keywords current, root, parent, new and modal. Format
 * turns each value into its keyword and throws on any other value. TryParseText lowercases the
 * input and compares it with each keyword. TryReadToken maps the reader's current token type and
 * returns false for any other token.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNameCodec : EnumerationConverter<TargetName>
{
	public override string Format(TargetName value)
	{
		switch (value)
		{
		case TargetName.Current:
			return SR.CssCurrentKeyword;
		case TargetName.Root:
			return SR.CssRootKeyword;
		case TargetName.Parent:
			return SR.CssParentKeyword;
		case TargetName.New:
			return SR.CssNewKeyword;
		case TargetName.Modal:
			return SR.CssModalKeyword;
		default:
			throw new ArgumentException(SR.CssTargetConverterUnknownEnumValue);
		}
	}

	public override bool TryParseText(string value, out TargetName result)
	{
		string text;
		if ((text = value.ToLower()) != null)
		{
			// The comparisons run in a different order from Format, but each one is an exact
			// string match, so the order changes nothing as long as the keywords differ from one
			// another.
			if (text == SR.CssRootKeyword)
			{
				result = TargetName.Root;
				return true;
			}
			if (text == SR.CssParentKeyword)
			{
				result = TargetName.Parent;
				return true;
			}
			if (text == SR.CssNewKeyword)
			{
				result = TargetName.New;
				return true;
			}
			if (text == SR.CssModalKeyword)
			{
				result = TargetName.Modal;
				return true;
			}
			if (text == SR.CssCurrentKeyword)
			{
				result = TargetName.Current;
				return true;
			}
		}
		// Unmatched text throws an ArgumentException rather than returning false, unlike
		// TryReadToken.
		throw new ArgumentException(SR.CssTargetConverterInvalidKeyword);
	}

	public override bool TryReadToken(TokenReader reader, out TargetName value)
	{
		switch (reader.CurrentType)
		{
		case TokenType.KeywordCurrent:
			value = TargetName.Current;
			return true;
		case TokenType.KeywordRoot:
			value = TargetName.Root;
			return true;
		case TokenType.KeywordParent:
			value = TargetName.Parent;
			return true;
		case TokenType.KeywordNew:
			value = TargetName.New;
			return true;
		case TokenType.KeywordModal:
			value = TargetName.Modal;
			return true;
		default:
			// Current is only a filler for the out parameter when no keyword token matched, so the
			// false return is what counts.
			value = TargetName.Current;
			return false;
		}
	}
}
