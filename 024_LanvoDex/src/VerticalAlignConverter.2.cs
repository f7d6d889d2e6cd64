using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the <see cref="CssEnumeration{TEnumeration}"/> implementation for the <see cref="VerticalAlign"/> values.
/// </summary>
/// <example>Baseline, Sub, Super, Top etc (http://www.w3.org/TR/CSS2/tables.html#valdef-vertical-align).</example>
internal class VerticalAlignConverter : CssEnumeration<VerticalAlign>
{
    /// <summary>
    /// Gets the <see cref="string"/> value for the input.
    /// </summary>
    /// <param name="value">The enumeration value to convert.</param>
    /// <returns>The resulting string value.</returns>
    /// <remarks><see cref="ArgumentException"/> can only be thrown in the case of an invalid value.</remarks>
    public override string ToCss(VerticalAlign value)
    {
        int i = 3;
        switch (value)
        {
            case VerticalAlign.Baseline: return PdfNamedAction.b("", i);
            case VerticalAlign.Sub: return PdfNamedAction.b("", i);
            case VerticalAlign.Super: return PdfNamedAction.b("", i);
            case VerticalAlign.Top: return PdfNamedAction.b("", i);
            case VerticalAlign.TextTop: return PdfNamedAction.b("", i);
            case VerticalAlign.Middle: return PdfNamedAction.b("", i);
            case VerticalAlign.Bottom: return PdfNamedAction.b("", i);
            case VerticalAlign.TextBottom: return PdfNamedAction.b("", i);
            default: throw new ArgumentException(PdfNamedAction.b("", i));
        }
    }

    /// <summary>
    /// Checks whether the input token is related to the known enumeration.
    /// </summary>
    /// <param name="token">The input token.</param>
    /// <param name="value">The resulting enumeration value.</param>
    /// <returns>Set to <b>true</b> if the input token is known, otherwise set to <b>false</b>.</returns>
    public override bool TryParse(CssTokenReader token, out VerticalAlign value)
    {
        TokenType tokenType = token.Type;

        switch (tokenType)
        {
            case TokenType.KeywordTop:
                {
                    value = VerticalAlign.Top;
                    return true;
                }

            case TokenType.KeywordBottom:
                {
                    value = VerticalAlign.Bottom;
                    return true;
                }

            case TokenType.KeywordBaseline:
                {
                    value = VerticalAlign.Baseline;
                    return true;
                }

            case TokenType.KeywordMiddle:
                {
                    value = VerticalAlign.Middle;
                    return true;
                }

            case TokenType.KeywordSub:
                {
                    value = VerticalAlign.Sub;
                    return true;
                }

            case TokenType.KeywordSuper:
                {
                    value = VerticalAlign.Super;
                    return true;
                }
            case TokenType.KeywordTextTop:
                {
                    value = VerticalAlign.TextTop;
                    return true;
                }

            case TokenType.KeywordTextBottom:
                {
                    value = VerticalAlign.TextBottom;
                    return true;
                }
        }

        value = VerticalAlign.Baseline;
        return false;
    }

    /// <summary>
    /// Checks whether the input string is related to the known enumeration.
    /// </summary>
    /// <param name="token">The input string.</param>
    /// <param name="value">The resulting enumeration value.</param>
    /// <returns>Set to <b>true</b> if the input token is known; an <see cref="ArgumentException"/> is thrown otherwise.</returns>
    public override bool TryParse(string token, out VerticalAlign value)
    {
        int d = 10;
        string required = token.ToLower();
        int result;

        if (CssKeywordTable.VerticalAlignKeywords == null)
        {
            var dictionary = new Dictionary<string, int>(8);
            dictionary.Add(PdfNamedAction.b("", d), 0);
            dictionary.Add(PdfNamedAction.b("", d), 1);
            dictionary.Add(PdfNamedAction.b("", d), 2);
            dictionary.Add(PdfNamedAction.b("", d), 3);
            dictionary.Add(PdfNamedAction.b("", d), 4);
            dictionary.Add(PdfNamedAction.b("", d), 5);
            dictionary.Add(PdfNamedAction.b("", d), 6);
            dictionary.Add(PdfNamedAction.b("", d), 7);
            CssKeywordTable.VerticalAlignKeywords = dictionary;
        }

        if (CssKeywordTable.VerticalAlignKeywords.TryGetValue(required, out result))
        {
            switch (result)
            {
                case 0:
                    {
                        value = VerticalAlign.Baseline;
                        return true;
                    }
                case 1:
                    {
                        value = VerticalAlign.Middle;
                        return true;
                    }
                case 2:
                    {
                        value = VerticalAlign.Sub;
                        return true;
                    }
                case 3:
                    {
                        value = VerticalAlign.Super;
                        return true;
                    }
                case 4:
                    {
                        value = VerticalAlign.TextTop;
                        return true;
                    }
                case 5:
                    {
                        value = VerticalAlign.TextBottom;
                        return true;
                    }
                case 6:
                    {
                        value = VerticalAlign.Top;
                        return true;
                    }
                case 7:
                    {
                        value = VerticalAlign.Bottom;
                        return true;
                    }
            }
        }

        throw new ArgumentException(PdfNamedAction.b("", d));
    }
}
