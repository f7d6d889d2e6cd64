/*
 * Converts the Azimuth enumeration to and from text. Format returns a string from PdfNamedAction.b
 * for each of the eleven members, TryParse(Token) maps keyword token kinds, and TryParse(string)
 * lowercases the input and looks it up in a static table. That table is cached in
 * SymbolTables.apck, created on the first string parse and shared by all later ones. Its indices 0
 * to 10 run in the same member order as the Format switch, LeftSide through Rightwards, so adding
 * a member means extending both switches and the table together.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class AzimuthConverter : ValueParser2<Azimuth>

{
    /// <summary>
    /// Each of the eleven named members returns from its own case. An undefined integer cast to
    /// Azimuth skips the switch and throws ArgumentException.
    /// </summary>
    public override string Format(Azimuth value)
    {
        switch (value)
        {
            case Azimuth.LeftSide:
                return PdfNamedAction.b("", 19);
            case Azimuth.FarLeft:
                return PdfNamedAction.b("", 19);
            case Azimuth.Left:
                return PdfNamedAction.b("", 19);
            case Azimuth.CenterLeft:
                return PdfNamedAction.b("", 19);
            case Azimuth.Center:
                return PdfNamedAction.b("", 19);
            case Azimuth.CenterRight:
                return PdfNamedAction.b("", 19);
            case Azimuth.Right:
                return PdfNamedAction.b("", 19);
            case Azimuth.FarRight:
                return PdfNamedAction.b("", 19);
            case Azimuth.RightSide:
                return PdfNamedAction.b("", 19);
            case Azimuth.Leftwards:
                return PdfNamedAction.b("", 19);
            case Azimuth.Rightwards:
                return PdfNamedAction.b("", 19);
        }

        throw new ArgumentException(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Only token.Kind decides the result. The cases are grouped differently from the enum order,
    /// but each kind maps to exactly one member; for example, KeywordCenterLeft gives CenterLeft
    /// and true.
    /// </summary>
    public override bool TryParse(Token token, out Azimuth result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordLeft:
                result = Azimuth.Left;
                return true;
            case TokenType.KeywordCenter:
                result = Azimuth.Center;
                return true;
            case TokenType.KeywordRight:
                result = Azimuth.Right;
                return true;
            case TokenType.KeywordLeftSide:
                result = Azimuth.LeftSide;
                return true;
            case TokenType.KeywordFarLeft:
                result = Azimuth.FarLeft;
                return true;
            case TokenType.KeywordLeftwards:
                result = Azimuth.Leftwards;
                return true;
            case TokenType.KeywordCenterLeft:
                result = Azimuth.CenterLeft;
                return true;
            case TokenType.KeywordFarRight:
                result = Azimuth.FarRight;
                return true;
            case TokenType.KeywordRightSide:
                result = Azimuth.RightSide;
                return true;
            case TokenType.KeywordRightwards:
                result = Azimuth.Rightwards;
                return true;
            case TokenType.KeywordCenterRight:
                result = Azimuth.CenterRight;
                return true;
        }

        // An unrecognized kind returns false and sets result to LeftSide, the member at index 0 of
        // the string table, only to satisfy the out parameter.
        result = Azimuth.LeftSide;
        return false;
    }

    /// <summary>
    /// Returns true on a match and otherwise throws ArgumentException, so it never reports false. A
    /// null value throws at ToLower before the table is touched.
    /// </summary>
    public override bool TryParse(string value, out Azimuth result)
    {
        string text;
        int index;
        Dictionary<string, int> dictionary;
        if ((text = value.ToLower()) != null)
        {
            // SymbolTables.apck is checked on every call but filled only once; later calls go
            // straight to the lookup.
            if (SymbolTables.apck == null)
            {
                dictionary = new Dictionary<string, int>(11)
                {
                    {
                    PdfNamedAction.b("", 13),
                    0
                    },
                    {
                    PdfNamedAction.b("", 13),
                    1
                    },
                    {
                    PdfNamedAction.b("", 13),
                    2
                    },
                    {
                    PdfNamedAction.b("", 13),
                    3
                    },
                    {
                    PdfNamedAction.b("", 13),
                    4
                    },
                    {
                    PdfNamedAction.b("", 13),
                    5
                    },
                    {
                    PdfNamedAction.b("", 13),
                    6
                    },
                    {
                    PdfNamedAction.b("", 13),
                    7
                    },
                    {
                    PdfNamedAction.b("", 13),
                    8
                    },
                    {
                    PdfNamedAction.b("", 13),
                    9
                    },
                    {
                    PdfNamedAction.b("", 13),
                    10
                    }
                };
                // The field is assigned after all eleven adds complete, so an exception during
                // construction leaves it null rather than half-filled.
                SymbolTables.apck = dictionary;
            }

            // Trace: an input whose lowercased form is the key stored with 7 comes back as index
            // 7, and case 7 turns it into FarRight.
            if (SymbolTables.apck.TryGetValue(text, out index))
            {
                switch (index)
                {
                    case 0:
                        result = Azimuth.LeftSide;
                        return true;
                    case 1:
                        result = Azimuth.FarLeft;
                        return true;
                    case 2:
                        result = Azimuth.Left;
                        return true;
                    case 3:
                        result = Azimuth.CenterLeft;
                        return true;
                    case 4:
                        result = Azimuth.Center;
                        return true;
                    case 5:
                        result = Azimuth.CenterRight;
                        return true;
                    case 6:
                        result = Azimuth.Right;
                        return true;
                    case 7:
                        result = Azimuth.FarRight;
                        return true;
                    case 8:
                        result = Azimuth.RightSide;
                        return true;
                    case 9:
                        result = Azimuth.Leftwards;
                        return true;
                    case 10:
                        result = Azimuth.Rightwards;
                        return true;
                }
            }
        }

        throw new ArgumentException(PdfNamedAction.b("", 13));
    }
}
