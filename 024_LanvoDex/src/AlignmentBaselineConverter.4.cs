/*
 * Converts the CSS alignment-baseline property between its forms: parsed keyword tokens and raw
 * text become AlignmentBaseline values, and values become strings. TryConvert switches directly on
 * a token type. TryParse lower-cases the text, looks it up in a keyword dictionary shared through
 * KeywordTable, then maps the found index to a value with a second switch. ConvertToString
 * produces its text through PdfNamedAction.b.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;

internal class AlignmentBaselineConverter : EnumConverterBase<AlignmentBaseline>
{
	/// <summary>
	/// Reports a match through the return value; an unmatched token yields false with result set to
	/// Baseline, so callers must check the return before trusting result.
	/// </summary>
	public override bool TryConvert(ComponentValue value, out AlignmentBaseline result)
	{
		switch (value.GetTokenType())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBaseline:
			result = AlignmentBaseline.Baseline;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
			result = AlignmentBaseline.Middle;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
			result = AlignmentBaseline.Alphabetic;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBeforeEdge:
			result = AlignmentBaseline.BeforeEdge;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
			result = AlignmentBaseline.AfterEdge;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
			result = AlignmentBaseline.Central;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
			result = AlignmentBaseline.Hanging;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
			result = AlignmentBaseline.Ideographic;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
			result = AlignmentBaseline.Mathematical;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
			result = AlignmentBaseline.TextAfterEdge;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextBeforeEdge:
			result = AlignmentBaseline.TextBeforeEdge;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUseScript:
			result = AlignmentBaseline.UseScript;
			return true;
		}
		result = AlignmentBaseline.Baseline;
		return false;
	}

	/// <summary>
	/// Unlike TryConvert, this never returns false: text with no table entry throws
	/// ArgumentException, and a null value fails at ToLower.
	/// </summary>
	public override bool TryParse(string value, out AlignmentBaseline result)
	{
		// Lower-casing makes the lookup case-insensitive, so "Hanging" finds the "hanging" entry.
		string text = value.ToLower();
		// The dictionary is built on first use and kept in KeywordTable, so later calls reuse it;
		// it holds twelve entries, including "top" and "bottom", indexed 0 through 11.
		if (KeywordTable.AlignmentBaselineKeywords == null)
		{
			KeywordTable.AlignmentBaselineKeywords = new Dictionary<string, int>(12)
			{
				{
					"baseline",
					0
				},
				{
					"middle",
					1
				},
				{
					"central",
					2
				},
				{
					"mathematical",
					3
				},
				{
					"text-before-edge",
					4
				},
				{
					"text-after-edge",
					5
				},
				{
					"alphabetic",
					6
				},
				{
					"ideographic",
					7
				},
				{
					"hanging",
					8
				},
				{
					"top",
					9
				},
				{
					"bottom",
					10
				},
				{
					"usescript",
					11
				}
			};
		}
		int num;
		// The result comes from the switch below, not from casting the stored integer, so any
		// change to the table's indices needs the matching case changed too.
		if (KeywordTable.AlignmentBaselineKeywords.TryGetValue(text, out num))
		{
			switch (num)
			{
			case 0:
				result = AlignmentBaseline.Baseline;
				return true;
			case 1:
				result = AlignmentBaseline.UseScript;
				return true;
			case 2:
				result = AlignmentBaseline.BeforeEdge;
				return true;
			case 3:
				result = AlignmentBaseline.TextBeforeEdge;
				return true;
			case 4:
				result = AlignmentBaseline.AfterEdge;
				return true;
			case 5:
				result = AlignmentBaseline.TextAfterEdge;
				return true;
			case 6:
				result = AlignmentBaseline.Central;
				return true;
			case 7:
				result = AlignmentBaseline.Middle;
				return true;
			case 8:
				result = AlignmentBaseline.Ideographic;
				return true;
			case 9:
				result = AlignmentBaseline.Alphabetic;
				return true;
			case 10:
				result = AlignmentBaseline.Hanging;
				return true;
			case 11:
				result = AlignmentBaseline.Mathematical;
				return true;
			}
		}
		// Reached only when the text has no entry, because every index the table holds, 0 through
		// 11, returns inside the switch.
		throw new ArgumentException("The specified enumeration exception is not supported.");
	}

	/// <summary>
	/// The same argument goes to PdfNamedAction.b in every branch; values outside the twelve listed
	/// members, such as an out-of-range integer cast to the enum, reach the throw.
	/// </summary>
	public override string ConvertToString(AlignmentBaseline value)
	{
		int result = 18;
		switch (value)
		{
		case AlignmentBaseline.Baseline:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Middle:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Central:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Mathematical:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.TextBeforeEdge:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.TextAfterEdge:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Alphabetic:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Ideographic:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.Hanging:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.BeforeEdge:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.AfterEdge:
			return PdfNamedAction.b("", result);
		case AlignmentBaseline.UseScript:
			return PdfNamedAction.b("", result);
		}
		throw new ArgumentException(PdfNamedAction.b("", result));
	}

	public AlignmentBaselineConverter()
	{
	}
}
