/*
 * Converts between the GridAlign enumeration and its CSS text in three independent ways:
 * FormatValue turns a value into a string, ParseValue turns a string into a value, and ReadValue
 * maps the token type that a CssTokenReader reports. The methods share no state and cover the same
 * four members: Start, End, Center and Stretch.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// GridAlign
/// </summary>
internal class GridAlignConverter : sprើ<GridAlign>
{
    /// <summary>
    /// Any value outside the four cases, such as an integer cast to GridAlign, falls out of the
    /// switch into the ArgumentException.
    /// </summary>
    public override string FormatValue(GridAlign value)
    {
        GridAlign gridAlign = value;
        switch (gridAlign)
        {
            case GridAlign.Start:
                return PdfNamedAction.b("\"p!!<<<0", 14);
            case GridAlign.End:
                return PdfNamedAction.b("\"p!!<<<0", 14);
            case GridAlign.Center:
                return PdfNamedAction.b("\"p!!<<<0", 14);
            case GridAlign.Stretch:
                return PdfNamedAction.b("\"p!!<<<0", 14);
        }
        throw new ArgumentException(PdfNamedAction.b("\"p!!<<<0", 14));
    }

    /// <summary>
    /// The text is lower-cased first, so "START" and "start" compare alike, and then it is tested
    /// against each keyword in turn. A null value throws in ToLower, and text that matches nothing
    /// throws, so this method either returns true or throws.
    /// </summary>
    public override bool ParseValue(string value, out GridAlign result)
    {
        string text = value.ToLower();
        if (text == PdfNamedAction.b("\"p!!<<<0", 3))
        {
            result = GridAlign.Start;
            return true;
        }
        if (text == PdfNamedAction.b("\"p!!<<<0", 3))
        {
            result = GridAlign.End;
            return true;
        }
        if (text == PdfNamedAction.b("\"p!!<<<0", 3))
        {
            result = GridAlign.Center;
            return true;
        }
        if (text == PdfNamedAction.b("\"p!!<<<0", 3))
        {
            result = GridAlign.Stretch;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.b("\"p!!<<<0", 3));
    }

    /// <summary>
    /// An unrecognised token type does not throw: result falls back to Start and false is returned.
    /// </summary>
    public override bool ReadValue(CssTokenReader reader, out GridAlign result)
    {
        TokenType type = reader.ᜅ();
        switch (type)
        {
            case TokenType.KeywordStart:
                result = GridAlign.Start;
                return true;
            case TokenType.KeywordEnd:
                result = GridAlign.End;
                return true;
            case TokenType.KeywordCenter:
                result = GridAlign.Center;
                return true;
            case TokenType.KeywordStretch:
                result = GridAlign.Stretch;
                return true;
        }
        result = GridAlign.Start;
        return false;
    }
}
