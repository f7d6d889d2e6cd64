/*
 * Converts PositionType values to and from text for CSS handling. ToText maps each of the four
 * members to text from PdfNamedAction.b, and TryParseText maps lowercased input back by ordered
 * comparisons. TryReadText maps the token type returned by a CssTokenReader to a member. The
 * methods share no state, so they can be called in any order.
 */
using System;

internal class PositionTypeConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.PositionType>
{
    public override string ToText(LanvoDex.General.Paper.Css.Model.PositionType A_0)
    {
        // Only Static, Relative, Absolute and Fixed are handled; any other value, such as an
        // integer cast to PositionType, falls through to the ArgumentException below.
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.PositionType.Static:
                return LanvoDex.Actions.PdfNamedAction.b("", 7);
            case LanvoDex.General.Paper.Css.Model.PositionType.Relative:
                return LanvoDex.Actions.PdfNamedAction.b("", 7);
            case LanvoDex.General.Paper.Css.Model.PositionType.Absolute:
                return LanvoDex.Actions.PdfNamedAction.b("", 7);
            case LanvoDex.General.Paper.Css.Model.PositionType.Fixed:
                return LanvoDex.Actions.PdfNamedAction.b("", 7);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    public override bool TryParseText(string A_0, out LanvoDex.General.Paper.Css.Model.PositionType A_1)
    {

        // Lowercasing makes the comparisons case-insensitive; a null A_0 throws
        // NullReferenceException here.
        string value = A_0.ToLower();
        // Checks run in order and the first equal comparison wins, so Absolute is tested before
        // Fixed, Relative and Static.
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Absolute;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Fixed;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Relative;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Static;
            return true;
        }
        // Unmatched text throws instead of returning false, so this method never returns false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 8));

    }

    public override bool TryReadText(CssTokenReader A_0, out LanvoDex.General.Paper.Css.Model.PositionType A_1)
    {

        switch (A_0.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStatic:
                A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Static;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRelative:
                A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Relative;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbsolute:
                A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Absolute;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Fixed;
                return true;
        }
        // Any token other than the four keywords reports failure, with Static in the out value
        // because C# requires it to be assigned.
        A_1 = LanvoDex.General.Paper.Css.Model.PositionType.Static;
        return false;
    }

}
