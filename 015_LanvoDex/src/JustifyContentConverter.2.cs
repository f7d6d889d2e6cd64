/*
 * Converts between the JustifyContent enumeration and its CSS keywords in both directions. Format
 * maps a member to its resource keyword string. TryParse(string) lowercases raw text and matches
 * it against those same keyword constants. TryParse(Descriptor) matches on the token type the
 * parser already assigned, without looking at text. The two parse paths differ on failure: the
 * string form throws, while the descriptor form returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines a justify-content enumeration class.
/// </summary>
/// <remarks>
/// For complete specification see 
/// <see href="http://www.w3.org/TR/2012/CR-css3-flexbox-20120322/#justify-content-property">flexible box</see>
/// </remarks>
internal class JustifyContentConverter : ValueConverter<JustifyContent>
{
    public override string Format(JustifyContent value)
    {
        // Any value outside the five named members, such as an integer cast to the enum, reaches
        // the default branch and throws ArgumentException.
        switch (value)
        {
            case JustifyContent.FlexStart:
                return Res.value_justifyContent_flexStart;
            case JustifyContent.FlexEnd:
                return Res.value_justifyContent_flexEnd;
            case JustifyContent.Center:
                return Res.value_justifyContent_center;
            case JustifyContent.SpaceBetween:
                return Res.value_justifyContent_spaceBetween;
            case JustifyContent.SpaceAround:
                return Res.value_justifyContent_spaceAround;
            default:
                throw new ArgumentException(Res.value_justifyContent_error);
        }
    }

    public override bool TryParse(string text, out JustifyContent result)
    {
        // ToLower makes the match ignore letter case, so "Center" and "CENTER" reach the same
        // branch as "center". A null text throws at this call before any case is tried. The Res
        // members used as case labels must be compile-time constants.
        switch (text.ToLower())
        {
            case Res.value_justifyContent_flexStart:
                result = JustifyContent.FlexStart;
                return true;
            case Res.value_justifyContent_flexEnd:
                result = JustifyContent.FlexEnd;
                return true;
            case Res.value_justifyContent_center:
                result = JustifyContent.Center;
                return true;
            case Res.value_justifyContent_spaceBetween:
                result = JustifyContent.SpaceBetween;
                return true;
            case Res.value_justifyContent_spaceAround:
                result = JustifyContent.SpaceAround;
                return true;
            // Unmatched text throws instead of returning false, so this overload either returns
            // true or throws.
            default:
                throw new ArgumentException(Res.value_justifyContent_error);
        }
    }

    public override bool TryParse(Descriptor descriptor, out JustifyContent result)
    {
        switch (descriptor.GetTokenType())
        {
            case TokenType.KeywordFlexStart:
                result = JustifyContent.FlexStart;
                return true;
            case TokenType.KeywordFlexEnd:
                result = JustifyContent.FlexEnd;
                return true;
            case TokenType.KeywordCenter:
                result = JustifyContent.Center;
                return true;
            case TokenType.KeywordSpaceBetween:
                result = JustifyContent.SpaceBetween;
                return true;
            case TokenType.KeywordSpaceAround:
                result = JustifyContent.SpaceAround;
                return true;
            // No keyword token matched. FlexStart is set only because an out parameter must be
            // assigned; the false return tells the caller to ignore it.
            default:
                result = JustifyContent.FlexStart;
                return false;
        }
    }
}
