/*
 * Converts CssUnitType values between unit text, tokenizer token types and strings. TryRead maps
 * each unit-bearing token type to its unit and reports Number with false for any other token.
 * TryParse lower-cases the text and looks it up in a dictionary that is built on first use and
 * cached in KeywordTables.UnitIndexes. The integer stored with each key selects the unit in a
 * switch, so the table's numbering and the switch cases must stay in step.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssUnitTypeConverter: CssValueConverter<CssUnitType>
{
	public override string ToCssString(CssUnitType value)
	{
		int stringKey = 5;
		switch (value)
		{
		case CssUnitType.Number:
			// A plain number has no unit suffix, so Number is the one case that does not call
			// PdfNamedAction.b.
			return string.Empty;
		case CssUnitType.Percent:
		case CssUnitType.Ems:
		case CssUnitType.Exs:
		case CssUnitType.Px:
		case CssUnitType.Cm:
		case CssUnitType.Mm:
		case CssUnitType.In:
		case CssUnitType.Pt:
		case CssUnitType.Pc:
		case CssUnitType.Deg:
		case CssUnitType.Rad:
		case CssUnitType.Grad:
		case CssUnitType.Ms:
		case CssUnitType.S:
		case CssUnitType.Hz:
		case CssUnitType.Khz:
		case CssUnitType.Dpi:
		case CssUnitType.Dpcm:
		case CssUnitType.Dppx:
			return PdfNamedAction.b("", stringKey);
		}
		// Reached only by integers cast to CssUnitType that are not named members.
		throw new ArgumentException(PdfNamedAction.b("", stringKey));
	}

	public override bool TryRead(CssTokenReader token, out CssUnitType result)
	{
		switch (token.GetTokenType())
		{
		case TokenType.ValueEms:
			result = CssUnitType.Ems;
			return true;
		case TokenType.ValueExs:
			result = CssUnitType.Exs;
			return true;
		case TokenType.ValuePx:
			result = CssUnitType.Px;
			return true;
		case TokenType.ValueCm:
			result = CssUnitType.Cm;
			return true;
		case TokenType.ValueMm:
			result = CssUnitType.Mm;
			return true;
		case TokenType.ValueIn:
			result = CssUnitType.In;
			return true;
		case TokenType.ValuePt:
			result = CssUnitType.Pt;
			return true;
		case TokenType.ValuePc:
			result = CssUnitType.Pc;
			return true;
		case TokenType.ValueDeg:
			result = CssUnitType.Deg;
			return true;
		case TokenType.ValueRad:
			result = CssUnitType.Rad;
			return true;
		case TokenType.ValueGrad:
			result = CssUnitType.Grad;
			return true;
		case TokenType.ValueMs:
			result = CssUnitType.Ms;
			return true;
		case TokenType.ValueS:
			result = CssUnitType.S;
			return true;
		case TokenType.ValueHz:
			result = CssUnitType.Hz;
			return true;
		case TokenType.ValueKhz:
			result = CssUnitType.Khz;
			return true;
		case TokenType.ValuePercent:
			result = CssUnitType.Percent;
			return true;
		case TokenType.ValueDpi:
			result = CssUnitType.Dpi;
			return true;
		case TokenType.ValueDpcm:
			result = CssUnitType.Dpcm;
			return true;
		case TokenType.ValueDppx:
			result = CssUnitType.Dppx;
			return true;
		}
		// Result is set to Number as a fallback, but only the false return tells the caller that
		// no unit token was read.
		result = CssUnitType.Number;
		return false;
	}

	public override bool TryParse(string text, out CssUnitType result)
	{
		int stringKey = 3;
		string lowered = text.ToLower();
		// The table is shared through a static holder and built only when it is still null, so
		// later calls skip the construction.
		if (KeywordTables.UnitIndexes == null)
		{
			// The capacity of 20 matches the 20 entries added below. Dictionary.Add throws
			// ArgumentException on a duplicate key, so every key text must be distinct.
			Dictionary<string, int> indexes = new Dictionary<string, int>(20);
			indexes.Add(PdfNamedAction.b("", stringKey), 0);
			indexes.Add(PdfNamedAction.b("", stringKey), 1);
			indexes.Add(PdfNamedAction.b("", stringKey), 2);
			indexes.Add(PdfNamedAction.b("", stringKey), 3);
			indexes.Add(PdfNamedAction.b("", stringKey), 4);
			indexes.Add(PdfNamedAction.b("", stringKey), 5);
			indexes.Add(PdfNamedAction.b("", stringKey), 6);
			indexes.Add(PdfNamedAction.b("", stringKey), 7);
			indexes.Add(PdfNamedAction.b("", stringKey), 8);
			indexes.Add(PdfNamedAction.b("", stringKey), 9);
			indexes.Add(PdfNamedAction.b("", stringKey), 10);
			indexes.Add(PdfNamedAction.b("", stringKey), 11);
			indexes.Add(PdfNamedAction.b("", stringKey), 12);
			indexes.Add(PdfNamedAction.b("", stringKey), 13);
			indexes.Add(PdfNamedAction.b("", stringKey), 14);
			indexes.Add(PdfNamedAction.b("", stringKey), 15);
			indexes.Add(PdfNamedAction.b("", stringKey), 16);
			indexes.Add(PdfNamedAction.b("", stringKey), 17);
			indexes.Add(PdfNamedAction.b("", stringKey), 18);
			indexes.Add("", 19);
			// The table is stored only after all 20 entries are added.
			KeywordTables.UnitIndexes = indexes;
		}
		int index;
		// The default string comparer is case-sensitive, which is why the text was lower-cased
		// first.
		if (KeywordTables.UnitIndexes.TryGetValue(lowered, out index))
		{
			// Example: text whose entry was added with 6 finds index 6, and case 6 returns Pt.
			// This numbering differs from the enum order used in ToCssString: Percent is 18 and
			// Number is 19.
			switch (index)
			{
			case 0:
				result = CssUnitType.Ems;
				return true;
			case 1:
				result = CssUnitType.Exs;
				return true;
			case 2:
				result = CssUnitType.Px;
				return true;
			case 3:
				result = CssUnitType.Cm;
				return true;
			case 4:
				result = CssUnitType.Mm;
				return true;
			case 5:
				result = CssUnitType.In;
				return true;
			case 6:
				result = CssUnitType.Pt;
				return true;
			case 7:
				result = CssUnitType.Pc;
				return true;
			case 8:
				result = CssUnitType.Deg;
				return true;
			case 9:
				result = CssUnitType.Rad;
				return true;
			case 10:
				result = CssUnitType.Grad;
				return true;
			case 11:
				result = CssUnitType.Ms;
				return true;
			case 12:
				result = CssUnitType.S;
				return true;
			case 13:
				result = CssUnitType.Hz;
				return true;
			case 14:
				result = CssUnitType.Khz;
				return true;
			case 15:
				result = CssUnitType.Dpi;
				return true;
			case 16:
				result = CssUnitType.Dpcm;
				return true;
			case 17:
				result = CssUnitType.Dppx;
				return true;
			case 18:
				result = CssUnitType.Percent;
				return true;
			case 19:
				result = CssUnitType.Number;
				return true;
			}
		}
		// Text missing from the table, or an index with no case, throws ArgumentException instead
		// of returning false.
		throw new ArgumentException(PdfNamedAction.b("", stringKey));
	}

}
