/*
 * Converts the three baseline-shift keywords between their enum values and CSS text. FormatValue
 * writes a value as lowercase text, TryParseText matches a string, and TryReadToken maps the type
 * of the current token in a TokenReader.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 1591
internal class BaselineShiftConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.BaselineShift>
{
	#region BaselineShiftConverter

	#region Methods
	/// <summary>
	/// Only Baseline, Sub and Super map to text; any other enum value raises ArgumentException.
	/// </summary>
	public override string FormatValue(LanvoDex.General.Paper.Css.Model.BaselineShift A_0)
	{
		switch (A_0)
		{
			case LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline:
			{
				return "baseline";
			}
			case LanvoDex.General.Paper.Css.Model.BaselineShift.Sub:
			{
				return "sub";
			}
			case LanvoDex.General.Paper.Css.Model.BaselineShift.Super:
			{
				return "super";
			}
			default:
			{
				throw new ArgumentException("Invalid BaselineShift value.");
			}
		}
	}

	public override bool TryParseText(string A_0, out LanvoDex.General.Paper.Css.Model.BaselineShift A_1)
	{
		// Lowercasing first makes the match case-insensitive, so "SUPER" yields Super.
		string value = A_0.ToLower();
		if (value != null)
		{
			if (value == "baseline")
			{
				A_1 = BaselineShift.Baseline;
				return true;
			}
			else if (value == "sub")
			{
				A_1 = BaselineShift.Sub;
				return true;
			}
			else if (value == "super")
			{
				A_1 = BaselineShift.Super;
				return true;
			}
		}
		// Text matching none of the three keywords ends here in ArgumentException, so the method
		// never returns false.
		throw new ArgumentException();
	}

	public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.BaselineShift A_1)
	{
		switch (A_0.GetTokenType())
		{
			case TokenType.KeywordBaseline:
			{
				A_1 = BaselineShift.Baseline;
				return true;
			}
			// KeywordMiddle, like any unlisted token type, gives false with Baseline as the out
			// value.
			case TokenType.KeywordMiddle:
			{
				A_1 = BaselineShift.Baseline;
				return false;
			}
			case TokenType.KeywordSub:
			{
				A_1 = BaselineShift.Sub;
				return true;
			}
			case TokenType.KeywordSuper:
			{
				A_1 = BaselineShift.Super;
				return true;
			}
			default:
			{
				A_1 = BaselineShift.Baseline;
				return false;
			}
		}
	}
	#endregion

	#endregion BaselineShiftConverter
}
