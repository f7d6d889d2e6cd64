/*
 * Maps Direction values to strings and back, and reads them from CSS tokens. Formatting and string
 * parsing throw ArgumentException when no case matches, whereas token parsing returns false and
 * leaves Ltr in the out value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DirectionConverter : ValueConverter<Direction> {
    public override string FormatDirection(Direction att_DirectionValue) {
        switch (att_DirectionValue) {
            case Direction.Ltr:
                return "";
            case Direction.Rtl:
                return "";
            default:
                throw new ArgumentException("");
        }
    }

    public override Boolean ParseDirection(string attr_StringValue,
        out Direction att_DirectionValue) {
        // Lowercasing first makes matching case-insensitive; a null argument fails here.
        string att_LowerValue = attr_StringValue.ToLower();
        if (att_LowerValue == "") {
            att_DirectionValue = Direction.Ltr;
            return true;
        }
        if (att_LowerValue == "") {
            att_DirectionValue = Direction.Rtl;
            return true;
        }
        throw new ArgumentException("");
    }

    public override Boolean ParseDirectionToken(TokenReader att_Token,
        out Direction att_DirectionValue) {
        switch (att_Token.GetTokenType()) {
            case TokenType.KeywordLtr:
                att_DirectionValue = Direction.Ltr;
                return true;
            case TokenType.KeywordRtl:
                att_DirectionValue = Direction.Rtl;
                return true;
        }
        // The out parameter must be assigned on every path, so unmatched tokens get Ltr alongside
        // the false result.
        att_DirectionValue = Direction.Ltr;
        return false;
    }
}
