/*
 * Converts between TextEmphasisStyle values and their text or CSS token forms. Format returns a
 * string for each style. TryParse(string) lower-cases the text and looks it up in a static table
 * built on first use; the table yields an index that a switch turns into a style.
 * TryParse(CssToken) reads only the token type and needs no table. The string overload and the
 * token overload work independently and do not share any state.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisStyleConverter : EnumConverter<TextEmphasisStyle>
{
    /// <summary>
    /// Null until the first string parse, then shared by every instance; it maps each name to an
    /// index from 0 to 7 that the switch in TryParse(string) consumes.
    /// </summary>
    private static Dictionary<string, int> styleNames;

    /// <summary>
    /// Every listed style returns a string; any other value, such as an integer cast to the enum,
    /// reaches the default branch and throws ArgumentException.
    /// </summary>
    public override string Format(TextEmphasisStyle cssToken)
    {
        const int key = 19;
        switch (cssToken)
        {
            case TextEmphasisStyle.None:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Filled:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Open:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Dot:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Circle:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Triangle:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.DoubleCircle:
                return PdfNamedAction.DecryptString("", key);
            case TextEmphasisStyle.Sesame:
                return PdfNamedAction.DecryptString("", key);
            default:
                throw new ArgumentException(PdfNamedAction.DecryptString("", key));
        }
    }

    public override bool TryParse(string text, out TextEmphasisStyle style)
    {
        const int key = 16;
        // The dictionary uses the default case-sensitive comparer, so lower-casing here is what
        // lets differently cased input reach the same entry.
        string name = text.ToLower();

        if (name != null)
        {
            // The table is filled in a local and assigned only when complete, so the field is
            // either null or holds all eight entries.
            if (styleNames == null)
            {
                var names = new Dictionary<string, int>(8);
                names.Add(PdfNamedAction.DecryptString("", key), 0);
                names.Add(PdfNamedAction.DecryptString("", key), 1);
                names.Add(PdfNamedAction.DecryptString("", key), 2);
                names.Add(PdfNamedAction.DecryptString("", key), 3);
                names.Add(PdfNamedAction.DecryptString("", key), 4);
                names.Add(PdfNamedAction.DecryptString("", key), 5);
                names.Add(PdfNamedAction.DecryptString("", key), 6);
                names.Add(PdfNamedAction.DecryptString("", key), 7);
                styleNames = names;
            }

            int index;
            if (styleNames.TryGetValue(name, out index))
            {
                // The switch lists the styles alphabetically by enum name, so index 3 yields
                // Filled and index 7 yields Triangle.
                switch (index)
                {
                    case 0:
                        style = TextEmphasisStyle.Circle;
                        return true;
                    case 1:
                        style = TextEmphasisStyle.Dot;
                        return true;
                    case 2:
                        style = TextEmphasisStyle.DoubleCircle;
                        return true;
                    case 3:
                        style = TextEmphasisStyle.Filled;
                        return true;
                    case 4:
                        style = TextEmphasisStyle.None;
                        return true;
                    case 5:
                        style = TextEmphasisStyle.Open;
                        return true;
                    case 6:
                        style = TextEmphasisStyle.Sesame;
                        return true;
                    case 7:
                        style = TextEmphasisStyle.Triangle;
                        return true;
                }
            }
        }

        // A name with no entry in the table ends here, so the caller gets an ArgumentException
        // instead of a false result.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    /// <summary>
    /// Decides by token type alone; None and Circle are tested before the switch, but the result
    /// matches what a single switch would give.
    /// </summary>
    public override bool TryParse(CssToken token, out TextEmphasisStyle style)
    {
        TokenType type = token.GetTokenType();

        if (type == TokenType.KeywordNone)
        {
            style = TextEmphasisStyle.None;
            return true;
        }

        if (type == TokenType.KeywordCircle)
        {
            style = TextEmphasisStyle.Circle;
            return true;
        }

        switch (type)
        {
            case TokenType.KeywordDot:
                style = TextEmphasisStyle.Dot;
                return true;
            case TokenType.KeywordDoubleCircle:
                style = TextEmphasisStyle.DoubleCircle;
                return true;
            case TokenType.KeywordFilled:
                style = TextEmphasisStyle.Filled;
                return true;
            case TokenType.KeywordOpen:
                style = TextEmphasisStyle.Open;
                return true;
            case TokenType.KeywordSesame:
                style = TextEmphasisStyle.Sesame;
                return true;
            case TokenType.KeywordTriangle:
                style = TextEmphasisStyle.Triangle;
                return true;
        }

        // Every other token type lands here; the out parameter must still be assigned, so it gets
        // None alongside the false return.
        style = TextEmphasisStyle.None;
        return false;
    }
}
