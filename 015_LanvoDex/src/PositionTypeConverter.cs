/*
 * Maps PositionType to and from text in the same way: Format yields a string, the string TryParse
 * compares lowercased input, and the Token TryParse switches on the token's Kind. The three
 * methods share no state.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PositionTypeConverter : ValueParser2<LanvoDex.General.Paper.Css.Model.PositionType> {
    /// <summary>
    /// Only the four listed members format; any other numeric value throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.PositionType A_0) {
        switch (A_0) {
            case PositionType.Static:
                return spr4258.c30e;
            case PositionType.Relative:
                return spr4258.c30e;
            case PositionType.Absolute:
                return spr4258.c30e;
            case PositionType.Fixed:
                return spr4258.c30e;
            default:
                throw new System.ArgumentException(spr4258.c30e);
        }
    }

    public override bool TryParse(string A_0, out LanvoDex.General.Paper.Css.Model.PositionType A_1) {
        // Comparison is case-insensitive through ToLower, so a null argument fails here. When none
        // of the four checks matches, the method throws rather than returning false.
        string s = A_0.ToLower();
        if (s == spr4258.c30e) {
            A_1 = PositionType.Absolute;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PositionType.Fixed;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PositionType.Relative;
            return true;
        }
        if (s == spr4258.c30e) {
            A_1 = PositionType.Static;
            return true;
        }
        throw new System.ArgumentException(spr4258.c30e);
    }

    public override bool TryParse(Token A_0, out LanvoDex.General.Paper.Css.Model.PositionType A_1) {
        TokenType current = A_0.Kind;
        switch (current) {
            case TokenType.KeywordFixed:
                A_1 = PositionType.Fixed;
                return true;
            case TokenType.KeywordRelative:
                A_1 = PositionType.Relative;
                return true;
            case TokenType.KeywordAbsolute:
                A_1 = PositionType.Absolute;
                return true;
            case TokenType.KeywordStatic:
                A_1 = PositionType.Static;
                return true;
            // Any other token kind returns false and leaves Static in the out value, so callers
            // must check the result before using it.
            default:
                A_1 = PositionType.Static;
                return false;
        }
    }
}
