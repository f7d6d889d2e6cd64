/*
 * Four codecs translate CSS keyword values between enum members, their text form and parser
 * tokens, each by overriding Format and two TryParse overloads of ValueParser2. Format switches on
 * the enum member to pick a literal and throws ArgumentException for any member it does not list.
 * The string TryParse lowercases the input, compares it against literals in a fixed order and
 * returns true on the first match, but throws ArgumentException instead of returning false when
 * nothing matches. The Token TryParse looks only at the token's Kind and, for a kind it does not
 * handle, returns false with a default member.
 */
using LanvoDex.General.Paper.Css.Model;
using System;


using System.Linq;
namespace LanvoDex.General.Paper.Css.Parser
{
    /// <summary>
    /// Covers the five ImeMode members Normal, Active, Disabled, Inactive and Auto in each
    /// direction.
    /// </summary>
    internal class ImeModeCodec : ValueParser2<ImeMode>
    {
		public override string Format(ImeMode A_0)
		{
			string result;
			// A value outside the listed members, such as an integer cast to ImeMode, reaches
			// default and throws rather than producing text.
			switch (A_0)
			{
			case ImeMode.Normal:
				result = "";
				break;
			case ImeMode.Active:
				result = "";
				break;
			case ImeMode.Disabled:
				result = "";
				break;
			case ImeMode.Inactive:
				result = "";
				break;
			case ImeMode.Auto:
				result = "";
				break;
			default:
				throw new ArgumentException("");
			}
			return result;
		}

		public override bool TryParse(string A_0, out ImeMode A_1)
		{
			string text;
			// Lowercasing first makes matching ignore letter case; a null A_0 throws
			// NullReferenceException at ToLower before any comparison is made.
			if ((text = A_0.ToLower()) != null)
			{
				// The nested tests run in the order Normal, Active, Disabled, Inactive, Auto; the
				// first equal literal sets A_1 and returns true, so a branch is reached only after
				// every earlier comparison has failed.
				if (!(text == ""))
				{
					if (!(text == ""))
					{
						if (!(text == ""))
						{
							if (!(text == ""))
							{
								if (text == "")
								{
									A_1 = ImeMode.Auto;
									return true;
								}
							}
							else
							{
								A_1 = ImeMode.Inactive;
								return true;
							}
						}
						else
						{
							A_1 = ImeMode.Disabled;
							return true;
						}
					}
					else
					{
						A_1 = ImeMode.Active;
						return true;
					}
				}
				else
				{
					A_1 = ImeMode.Normal;
					return true;
				}
			}
			// Text equal to none of the literals ends here, so this overload never returns false.
			throw new ArgumentException("");
		}

		public override bool TryParse(Token A_0, out ImeMode A_1)
		{
			TokenType tokenType = A_0.Kind;
			// The five keyword kinds map one to one onto ImeMode members; no other token content
			// is read.
			switch (tokenType)
			{
			case TokenType.KeywordAuto:
				A_1 = ImeMode.Auto;
				return true;
			case TokenType.KeywordNormal:
				A_1 = ImeMode.Normal;
				return true;
			case TokenType.KeywordActive:
				A_1 = ImeMode.Active;
				return true;
			case TokenType.KeywordInactive:
				A_1 = ImeMode.Inactive;
				return true;
			case TokenType.KeywordDisabled:
				A_1 = ImeMode.Disabled;
				return true;
			}
			// An out parameter must be assigned on every path, so an unhandled token yields Auto
			// together with false; callers should read A_1 only when the result is true.
			A_1 = ImeMode.Auto;
			return false;
		}
    }
}
namespace LanvoDex.General.Paper.Css.Parser
{
    /// <summary>
    /// Handles only the four keyword weights Normal, Bold, Bolder and Lighter; nothing in this
    /// class maps numeric weights.
    /// </summary>
    internal class FontWeightCodec : ValueParser2<FontWeight>
    {
		public override string Format(FontWeight A_0)
		{
			string result;
			// Any member other than the four listed throws ArgumentException.
			switch (A_0)
			{
			case FontWeight.Normal:
				result = "";
				break;
			case FontWeight.Bold:
				result = "";
				break;
			case FontWeight.Bolder:
				result = "";
				break;
			case FontWeight.Lighter:
				result = "";
				break;
			default:
				throw new ArgumentException("");
			}
			return result;
		}

		public override bool TryParse(Token A_0, out FontWeight A_1)
		{
			TokenType tokenType = A_0.Kind;
			switch (tokenType)
			{
			case TokenType.KeywordNormal:
				A_1 = FontWeight.Normal;
				return true;
			case TokenType.KeywordBold:
				A_1 = FontWeight.Bold;
				return true;
			case TokenType.KeywordBolder:
				A_1 = FontWeight.Bolder;
				return true;
			case TokenType.KeywordLighter:
				A_1 = FontWeight.Lighter;
				return true;
			}
			// Normal is only a filler for the false result, because the out parameter must be set
			// before returning.
			A_1 = FontWeight.Normal;
			return false;
		}

		public override bool TryParse(string A_0, out FontWeight A_1)
		{
			string text;
			// After lowercasing, the literals are tested in the order Normal, Bold, Bolder,
			// Lighter; input matching none of them falls through to the throw below.
			if ((text = A_0.ToLower()) != null)
			{
				if (!(text == ""))
				{
					if (!(text == ""))
					{
						if (!(text == ""))
						{
							if (text == "")
							{
								A_1 = FontWeight.Lighter;
								return true;
							}
						}
						else
						{
							A_1 = FontWeight.Bolder;
							return true;
						}
					}
					else
					{
						A_1 = FontWeight.Bold;
						return true;
					}
				}
				else
				{
					A_1 = FontWeight.Normal;
					return true;
				}
			}
			throw new ArgumentException("");
		}
    }
}
namespace LanvoDex.General.Paper.Css.Parser
{
    /// <summary>
    /// Format and the string TryParse use the same nine spellings, so values round trip:
    /// Format(FontStretch.SemiExpanded) gives "semi-expanded", and TryParse of that text returns
    /// SemiExpanded with true.
    /// </summary>
    internal class FontStretchCodec : ValueParser2<LanvoDex.General.Paper.Css.Model.FontStretch>
    {
        /// <summary>
        /// Creates a font stretch tag from the associated value.
        /// </summary>
        /// <param name="value">The font stretch value.</param>
        /// <returns>The tag.</returns>
        public override string Format(FontStretch value)
        {
            switch (value)
            {
                case FontStretch.Normal: return "normal";
                case FontStretch.UltraCondensed: return "ultra-condensed";
                case FontStretch.ExtraCondensed: return "extra-condensed";
                case FontStretch.Condensed: return "condensed";
                case FontStretch.SemiCondensed: return "semi-condensed";
                case FontStretch.SemiExpanded: return "semi-expanded";
                case FontStretch.Expanded: return "expanded";
                case FontStretch.ExtraExpanded: return "extra-expanded";
                case FontStretch.UltraExpanded: return "ultra-expanded";
                default: throw new ArgumentException("");
            }
        }

        /// <summary>
        /// Creates a font stretch from the associated text.
        /// </summary>
        /// <param name="content">The text representing the stretch.</param>
        /// <returns>The resulting font stretch.</returns>
        public override bool TryParse(string content, out FontStretch result)
        {
            // Lowercasing turns "Extra-Condensed" into "extra-condensed", which matches
            // ExtraCondensed; text with surrounding spaces, such as " condensed", matches no case
            // and throws instead of returning false.
            switch (content.ToLower())
            {
                case "normal":
                    result = FontStretch.Normal;
                    return true;
                case "ultra-condensed":
                    result = FontStretch.UltraCondensed;
                    return true;
                case "extra-condensed":
                    result = FontStretch.ExtraCondensed;
                    return true;
                case "condensed":
                    result = FontStretch.Condensed;
                    return true;
                case "semi-condensed":
                    result = FontStretch.SemiCondensed;
                    return true;
                case "semi-expanded":
                    result = FontStretch.SemiExpanded;
                    return true;
                case "expanded":
                    result = FontStretch.Expanded;
                    return true;
                case "extra-expanded":
                    result = FontStretch.ExtraExpanded;
                    return true;
                case "ultra-expanded":
                    result = FontStretch.UltraExpanded;
                    return true;
                default:
                    throw new ArgumentException("");
            }
        }

        public override bool TryParse(Token input, out FontStretch result)
        {
            var type = input.Kind;

            // Each of the nine stretch keyword kinds maps to the member of the same name.
            switch (type)
            {
                case TokenType.KeywordNormal:
                    result = FontStretch.Normal;
                    return true;
                case TokenType.KeywordUltraCondensed:
                    result = FontStretch.UltraCondensed;
                    return true;
                case TokenType.KeywordExtraCondensed:
                    result = FontStretch.ExtraCondensed;
                    return true;
                case TokenType.KeywordCondensed:
                    result = FontStretch.Condensed;
                    return true;
                case TokenType.KeywordSemiCondensed:
                    result = FontStretch.SemiCondensed;
                    return true;
                case TokenType.KeywordSemiExpanded:
                    result = FontStretch.SemiExpanded;
                    return true;
                case TokenType.KeywordExpanded:
                    result = FontStretch.Expanded;
                    return true;
                case TokenType.KeywordExtraExpanded:
                    result = FontStretch.ExtraExpanded;
                    return true;
                case TokenType.KeywordUltraExpanded:
                    result = FontStretch.UltraExpanded;
                    return true;
                default:
                    // Any other token kind, including KeywordBold, returns false with Normal as a
                    // filler value.
                    result = FontStretch.Normal;
                    return false;
            }
        }
    }
}
namespace LanvoDex.General.Paper.Css.Parser
{
    /// <summary>
    /// Covers the two BorderCollapse members, Collapse and Separate.
    /// </summary>
    internal class BorderCollapseCodec : ValueParser2<BorderCollapse>
    {
		public override string Format(BorderCollapse A_0)
		{
			string result;
			// Only Collapse and Separate produce text; any other value throws.
			switch (A_0)
			{
			case BorderCollapse.Collapse:
				result = "";
				break;
			case BorderCollapse.Separate:
				result = "";
				break;
			default:
				throw new ArgumentException("");
			}
			return result;
		}

		public override bool TryParse(string A_0, out BorderCollapse A_1)
		{
			string text;
			// The two literals are checked one after the other, Collapse first; if neither is
			// equal, control leaves the block and reaches the throw.
			if ((text = A_0.ToLower()) != null)
			{
				if (text == "")
				{
					A_1 = BorderCollapse.Collapse;
					return true;
				}
				if (text == "")
				{
					A_1 = BorderCollapse.Separate;
					return true;
				}
			}
			throw new ArgumentException("");
		}

		public override bool TryParse(Token A_0, out BorderCollapse A_1)
		{
			// Only KeywordCollapse and KeywordSeparate are recognised; every other kind falls out
			// of the switch.
			switch (A_0.Kind)
			{
			case TokenType.KeywordCollapse:
				A_1 = BorderCollapse.Collapse;
				return true;
			case TokenType.KeywordSeparate:
				A_1 = BorderCollapse.Separate;
				return true;
			}
			// Collapse is returned with false only to satisfy the out parameter, so it should not
			// be read as a parsed value.
			A_1 = BorderCollapse.Collapse;
			return false;
		}
    }
}
