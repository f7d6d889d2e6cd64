/*
 * Converts alignment-adjust values among three forms: parser token types, keyword strings and
 * AlignmentAdjust enum members. The token overload reports failure through its bool result, while
 * the string and enum overloads throw ArgumentException for anything they do not recognise. All
 * three share the Keywords constants and the same twelve members, so an enum member written out by
 * the third overload matches back through the string overload.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
namespace LanvoDex.General.Paper.Css.Model
{
	/// <summary>
	/// Each switch below covers the same twelve members, so a member added to AlignmentAdjust needs
	/// a case in all three overloads to stay reversible.
	/// </summary>
	internal class AlignmentAdjustConverter : EnumConverter<AlignmentAdjust>
	{
		#region IEnumConverter

		/// <summary>
		/// Convert a CSS token to its corresponding Enum
		/// member.
		/// </summary>
		public override bool Convert(CssTokenReader value, out AlignmentAdjust result)
		{
			// Only the token type is read, not the token text, so the reader's token type alone
			// decides the match.
			switch(value.GetTokenType())
			{
				case TokenType.KeywordAuto:
					result = AlignmentAdjust.Auto;
					return true;
				case TokenType.KeywordBaseline:
					result = AlignmentAdjust.Baseline;
					return true;
				case TokenType.KeywordBeforeEdge:
					result = AlignmentAdjust.BeforeEdge;
					return true;
				case TokenType.KeywordTextBeforeEdge:
					result = AlignmentAdjust.TextBeforeEdge;
					return true;
				case TokenType.KeywordMiddle:
					result = AlignmentAdjust.Middle;
					return true;
				case TokenType.KeywordCentral:
					result = AlignmentAdjust.Central;
					return true;
				case TokenType.KeywordAfterEdge:
					result = AlignmentAdjust.AfterEdge;
					return true;
				case TokenType.KeywordTextAfterEdge:
					result = AlignmentAdjust.TextAfterEdge;
					return true;
				case TokenType.KeywordIdeographic:
					result = AlignmentAdjust.Ideographic;
					return true;
				case TokenType.KeywordAlphabetic:
					result = AlignmentAdjust.Alphabetic;
					return true;
				case TokenType.KeywordHanging:
					result = AlignmentAdjust.Hanging;
					return true;
				case TokenType.KeywordMathematical:
					result = AlignmentAdjust.Mathematical;
					return true;
			}
			// The out parameter must be assigned on every path, so unknown tokens still yield
			// Auto; callers must test the bool, because KeywordAuto also yields Auto but with
			// true.
			result = AlignmentAdjust.Auto;
			return false;
		}

		/// <summary>
		/// Convert a CSS subject string to it's corresponding Enum
		/// member.
		/// </summary>
		public override bool Convert(string value, out AlignmentAdjust result)
		{
			// Lowercasing first lets input such as "Middle" match the constant only if the
			// Keywords constants are themselves lowercase; a null value throws
			// NullReferenceException here.
			value = value.ToLower();

			switch (value) {
			case Keywords.KeywordAuto:
				result = AlignmentAdjust.Auto;
				return true;
			case Keywords.KeywordBaseline:
				result = AlignmentAdjust.Baseline;
				return true;
			case Keywords.KeywordBeforeEdge:
				result = AlignmentAdjust.BeforeEdge;
				return true;
			case Keywords.KeywordTextBeforeEdge:
				result = AlignmentAdjust.TextBeforeEdge;
				return true;
			case Keywords.KeywordCentral:
				result = AlignmentAdjust.Central;
				return true;
			case Keywords.KeywordMiddle:
				result = AlignmentAdjust.Middle;
				return true;
			case Keywords.KeywordAfterEdge:
				result = AlignmentAdjust.AfterEdge;
				return true;
			case Keywords.KeywordTextAfterEdge:
				result = AlignmentAdjust.TextAfterEdge;
				return true;
			case Keywords.KeywordIdeographic:
				result = AlignmentAdjust.Ideographic;
				return true;
			case Keywords.KeywordAlphabetic:
				result = AlignmentAdjust.Alphabetic;
				return true;
			case Keywords.KeywordHanging:
				result = AlignmentAdjust.Hanging;
				return true;
			case Keywords.KeywordMathematical:
				result = AlignmentAdjust.Mathematical;
				return true;
			}

			// Unlike the token overload, an unrecognised string throws instead of returning false,
			// so this method only ever returns true.
			throw new ArgumentException("value");
		}

		/// <summary>
		/// Convert the Enum member to it's corresponding CSS value
		/// </summary>
		public override string Convert(AlignmentAdjust value)
		{
			switch(value)
			{
				case AlignmentAdjust.Auto:
					return Keywords.KeywordAuto;
				case AlignmentAdjust.Baseline:
					return Keywords.KeywordBaseline;
				case AlignmentAdjust.BeforeEdge:
					return Keywords.KeywordBeforeEdge;
				case AlignmentAdjust.TextBeforeEdge:
					return Keywords.KeywordTextBeforeEdge;
				case AlignmentAdjust.Middle:
					return Keywords.KeywordMiddle;
				case AlignmentAdjust.Central:
					return Keywords.KeywordCentral;
				case AlignmentAdjust.AfterEdge:
					return Keywords.KeywordAfterEdge;
				case AlignmentAdjust.TextAfterEdge:
					return Keywords.KeywordTextAfterEdge;
				case AlignmentAdjust.Ideographic:
					return Keywords.KeywordIdeographic;
				case AlignmentAdjust.Alphabetic:
					return Keywords.KeywordAlphabetic;
				case AlignmentAdjust.Hanging:
					return Keywords.KeywordHanging;
				case AlignmentAdjust.Mathematical:
					return Keywords.KeywordMathematical;
			}
			// Reached for values outside the twelve named cases, such as an integer cast to
			// AlignmentAdjust.
			throw new ArgumentException("value");
		}
		#endregion
	}
}
