/*
 * Translates alignment-baseline values between the AlignmentBaseline enum and their CSS keyword
 * spelling through three methods: enum to text, parser token to enum, and text to enum. The twelve
 * keywords written by convertToString are exactly the ones the string overload of tryConvert
 * accepts, so a written value reads back as the same member. The two tryConvert overloads differ
 * on a miss: the token overload reports false, while the string overload throws.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignmentBaselineConverter : ConverterBase<AlignmentBaseline>
{
		/// <summary>
		/// Each of the twelve named members has its own case; any other value, such as an unchecked
		/// integer cast to the enum, reaches the default and throws ArgumentException.
		/// </summary>
		public override string convertToString(AlignmentBaseline val)
		{
			switch (val)
			{
			case AlignmentBaseline.Baseline:
				return "baseline";
			case AlignmentBaseline.UseScript:
				return "use-script";
			case AlignmentBaseline.BeforeEdge:
				return "before-edge";
			case AlignmentBaseline.TextBeforeEdge:
				return "text-before-edge";
			case AlignmentBaseline.AfterEdge:
				return "after-edge";
			case AlignmentBaseline.TextAfterEdge:
				return "text-after-edge";
			case AlignmentBaseline.Central:
				return "central";
			case AlignmentBaseline.Middle:
				return "middle";
			case AlignmentBaseline.Ideographic:
				return "ideographic";
			case AlignmentBaseline.Alphabetic:
				return "alphabetic";
			case AlignmentBaseline.Hanging:
				return "hanging";
			case AlignmentBaseline.Mathematical:
				return "mathematical";
			default:
				throw new ArgumentException("Unexpected value");
			}
		}

		/// <summary>
		/// Reads exactly one token from tokenList before deciding, so that token is consumed even
		/// when no keyword matches; a failed call leaves val as Baseline and returns false.
		/// </summary>
		public override bool tryConvert(CssTerm tokenList, out AlignmentBaseline val)
		{
			TokenType tokenType = tokenList.readNext();
			switch (tokenType)
			{
			case TokenType.KeywordBaseline:
				val = AlignmentBaseline.Baseline;
				return true;
			case TokenType.KeywordMiddle:
				val = AlignmentBaseline.Middle;
				return true;
			case TokenType.KeywordTextBeforeEdge:
				val = AlignmentBaseline.TextBeforeEdge;
				return true;
			case TokenType.KeywordCentral:
				val = AlignmentBaseline.Central;
				return true;
			case TokenType.KeywordBeforeEdge:
				val = AlignmentBaseline.BeforeEdge;
				return true;
			case TokenType.KeywordAfterEdge:
				val = AlignmentBaseline.AfterEdge;
				return true;
			case TokenType.KeywordTextAfterEdge:
				val = AlignmentBaseline.TextAfterEdge;
				return true;
			case TokenType.KeywordAlphabetic:
				val = AlignmentBaseline.Alphabetic;
				return true;
			case TokenType.KeywordIdeographic:
				val = AlignmentBaseline.Ideographic;
				return true;
			case TokenType.KeywordMathematical:
				val = AlignmentBaseline.Mathematical;
				return true;
			case TokenType.KeywordHanging:
				val = AlignmentBaseline.Hanging;
				return true;
			case TokenType.KeywordUseScript:
				val = AlignmentBaseline.UseScript;
				return true;
			// NoChange and ResetSize are not mapped to any member here and take the same failure
			// path as every other unlisted token.
			case TokenType.KeywordNoChange:
			case TokenType.KeywordResetSize:
			default:
				val = AlignmentBaseline.Baseline;
				return false;
			}
		}

	public override bool tryConvert(string s, out AlignmentBaseline val)
	{
		// Matching is case-insensitive through ToLower, so "Middle" and "MIDDLE" both give Middle;
		// a null s fails at this call before any case is tried.
		switch (s.ToLower())
		{
		case "baseline":
			val = AlignmentBaseline.Baseline;
			return true;
		case "use-script":
			val = AlignmentBaseline.UseScript;
			return true;
		case "before-edge":
			val = AlignmentBaseline.BeforeEdge;
			return true;
		case "text-before-edge":
			val = AlignmentBaseline.TextBeforeEdge;
			return true;
		case "after-edge":
			val = AlignmentBaseline.AfterEdge;
			return true;
		case "text-after-edge":
			val = AlignmentBaseline.TextAfterEdge;
			return true;
		case "central":
			val = AlignmentBaseline.Central;
			return true;
		case "middle":
			val = AlignmentBaseline.Middle;
			return true;
		case "ideographic":
			val = AlignmentBaseline.Ideographic;
			return true;
		case "alphabetic":
			val = AlignmentBaseline.Alphabetic;
			return true;
		case "hanging":
			val = AlignmentBaseline.Hanging;
			return true;
		case "mathematical":
			val = AlignmentBaseline.Mathematical;
			return true;
		// Unlike the token overload, an unrecognised string never yields false: this overload
		// either returns true or throws ArgumentException.
		default:
			throw new ArgumentException(message: "Unexpected string");
		}
	}
}
