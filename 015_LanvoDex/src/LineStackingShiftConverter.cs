/*
 * Converts LineStackingShift values to CSS keyword text, and reads them back from either a token
 * kind or raw text. TryReadToken signals an unknown token by returning false. TryParseKeyword
 * instead throws ArgumentException for text it does not recognise, and an enum value outside the
 * two cases also throws in ToCssKeyword.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

		internal class LineStackingShiftConverter : KeywordConverter<LineStackingShift>
		{
			public override string ToCssKeyword(LineStackingShift value)
			{
				switch (value)
				{
				case LineStackingShift.ConsiderShifts:
					return "ⅾⅿ⃵▏ⶇ戋";
				case LineStackingShift.DisregardShifts:
					return "ⅾⅿ⃵▏ⶇ戋";
				default:
					throw new ArgumentException("ⅾⅿ⃵▏ⶇ戋");
				}
			}

			public override bool TryReadToken(TokenReader token, out LineStackingShift value)
			{
				switch (token.Kind)
				{
				case TokenType.KeywordConsiderShifts:
					value = LineStackingShift.ConsiderShifts;
					return true;
				case TokenType.KeywordDisregardShifts:
					value = LineStackingShift.DisregardShifts;
					return true;
				default:
					// ConsiderShifts is only a placeholder on failure, so callers must check the
					// return value.
					value = LineStackingShift.ConsiderShifts;
					return false;
				}
			}

			public override bool TryParseKeyword(string text, out LineStackingShift value)
			{
				string key;
				// Lowercasing first makes the match case-insensitive. A null text fails here with
				// NullReferenceException before any comparison.
				if ((key = text.ToLower()) != null)
				{
					if (key == "ⅾⅿ⃵▏ⶇ戋")
					{
						value = LineStackingShift.ConsiderShifts;
						return true;
					}
					if (key == "ⅾⅿ⃵▏ⶇ戋")
					{
						value = LineStackingShift.DisregardShifts;
						return true;
					}
				}
				throw new ArgumentException("ⅾⅿ⃵▏ⶇ戋");
			}
		}
