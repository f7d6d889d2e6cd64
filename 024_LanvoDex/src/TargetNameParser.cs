/*
 * Converts target-name values between the TargetName enum, CSS keyword constants and lexer tokens.
 * ToText and TryParse cover the same five members (Current, Root, Parent, Modal and New) in both
 * directions. TryParseToken matches the reader's current token type.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNameParser : EnumParserBase<TargetName>
{
	public override string ToText(TargetName value)
	{
		switch (value)
		{
		case TargetName.Current:
			return CssConstants.Current;
		case TargetName.Root:
			return CssConstants.Root;
		case TargetName.Parent:
			return CssConstants.Parent;
		case TargetName.Modal:
			return CssConstants.Modal;
		case TargetName.New:
			return CssConstants.New;
		default:
			// The exception message is the literal type name, not a parameter name.
			throw new ArgumentException("TargetName");
		}
	}

	public override bool TryParse(string source, out TargetName value)
	{
		switch (source.ToLower())
		{
		case CssConstants.Current:
			value = TargetName.Current;
			return true;
		case CssConstants.Root:
			value = TargetName.Root;
			return true;
		case CssConstants.Parent:
			value = TargetName.Parent;
			return true;
		case CssConstants.Modal:
			value = TargetName.Modal;
			return true;
		case CssConstants.New:
			value = TargetName.New;
			return true;
		default:
			// Unmatched text throws here; only TryParseToken reports failure through its return
			// value.
			throw new ArgumentException("TargetName");
		}
	}

	public override bool TryParseToken(TokenReader source, out TargetName value)
	{
		switch (source.GetTokenType())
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
		case TokenType.KeywordModal:
			value = TargetName.Modal;
			return true;
		case TokenType.KeywordNew:
			value = TargetName.New;
			return true;
		}
		// Current is only a placeholder when no keyword token matches; the false result is what
		// marks the failure.
		value = TargetName.Current;
		return false;
	}
}
