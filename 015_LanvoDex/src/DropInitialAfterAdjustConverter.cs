/*
 * Converts drop-initial after-adjust values between keyword tokens, case-insensitive strings and
 * an inline style fragment. TryRead looks only at the current token's type, and TryParse
 * lowercases its input before matching. Both recognise the same eight keywords. An unmatched token
 * returns false, while an unmatched string throws. Format emits one fixed declaration whatever the
 * value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialAfterAdjustConverter : AbstractSingleParser<DropInitialAfterAdjust>
{
	/// <inheritdoc />
	public override bool TryRead(TokenReader reader, out DropInitialAfterAdjust valueType)
	{
		// Each of the eight keyword token types maps to the enum member of the same name; any
		// other token type falls out of the switch.
		switch (reader.GetTokenType())
		{
			case TokenType.KeywordTextAfterEdge:
				{
					valueType = DropInitialAfterAdjust.TextAfterEdge;

					return true;
				}
			case TokenType.KeywordMiddle:
				{
					valueType = DropInitialAfterAdjust.Middle;

					return true;
				}
            case TokenType.KeywordHanging:
                {
                    valueType = DropInitialAfterAdjust.Hanging;

                    return true;
                }
			case TokenType.KeywordIdeographic:
				{
					valueType = DropInitialAfterAdjust.Ideographic;

					return true;
				}
			case TokenType.KeywordAlphabetic:
				{
					valueType = DropInitialAfterAdjust.Alphabetic;

					return true;
				}
			case TokenType.KeywordMathematical:
				{
					valueType = DropInitialAfterAdjust.Mathematical;

					return true;
				}
			case TokenType.KeywordCentral:
				{
					valueType = DropInitialAfterAdjust.Central;

					return true;
				}
			case TokenType.KeywordAfterEdge:
				{
					valueType = DropInitialAfterAdjust.AfterEdge;

					return true;
				}
		}

		// Central is only a placeholder to satisfy the out parameter; callers must rely on the
		// false return, not on this value.
		valueType = DropInitialAfterAdjust.Central;

		return false;
	}

	/// <inheritdoc />
	public override string Format(DropInitialAfterAdjust value)
	{
		// All eight members produce the same middle vertical-align declaration, so the formatted
		// text does not identify which value was set; a value outside these members, such as a
		// cast integer, reaches the throw.
		switch (value)
		{
			case DropInitialAfterAdjust.Ideographic:
			case DropInitialAfterAdjust.Middle:
			case DropInitialAfterAdjust.Hanging:
			case DropInitialAfterAdjust.Alphabetic:
			case DropInitialAfterAdjust.Mathematical:
			case DropInitialAfterAdjust.AfterEdge:
			case DropInitialAfterAdjust.TextAfterEdge:
			case DropInitialAfterAdjust.Central:
				{
					return "vertical-align: middle;";
				}
		}

		throw new ArgumentException("value");
	}

	/// <inheritdoc />
	public override bool TryParse(string str, out DropInitialAfterAdjust valueType)
	{

		// Lowering first makes matching case-insensitive, so "Text-After-Edge" becomes
		// "text-after-edge" and yields TextAfterEdge.
		switch (str.ToLower())
		{
			case "central":
				{
					valueType = DropInitialAfterAdjust.Central;
					return true;
				}
			case "middle":
				{
					valueType = DropInitialAfterAdjust.Middle;
					return true;
				}
			case "after-edge":
				{
					valueType = DropInitialAfterAdjust.AfterEdge;
					return true;
				}
			case "text-after-edge":
				{
					valueType = DropInitialAfterAdjust.TextAfterEdge;
					return true;
				}
			case "ideographic":
				{
					valueType = DropInitialAfterAdjust.Ideographic;
					return true;
				}
			case "alphabetic":
				{
					valueType = DropInitialAfterAdjust.Alphabetic;
					return true;
				}
			case "hanging":
				{
					valueType = DropInitialAfterAdjust.Hanging;
					return true;
				}
			case "mathematical":
				{
					valueType = DropInitialAfterAdjust.Mathematical;
					return true;
				}
		}

		// An unrecognised string throws ArgumentException instead of returning false, so callers
		// of this Try method must be prepared for an exception.
		throw new ArgumentException("str");
	}
}
