/*
 * Maps TextTransform values to and from their text and token forms for five transforms: none,
 * lowercase, uppercase, capitalize and full width. Format returns a PdfNamedAction.b string per
 * value, the string TryParse lowercases the input and tests it against such strings in turn, and
 * the token TryParse switches on the keyword kind.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;using System.Collections.Generic;using LanvoDex.General.Paper.Css.Parser;

class TextTransformParser : ValueParser2<TextTransform>
{
    public override string Format(TextTransform enumValue)
    {
        switch (enumValue)
        {
            case TextTransform.None:
                return PdfNamedAction.b("/FuoodAG", 13);
            case TextTransform.Lowercase:
                return PdfNamedAction.b("/VgxutAQ", 13);
            case TextTransform.Uppercase:
                return PdfNamedAction.b("CYDHTwXHWnPM", 13);
            case TextTransform.Capitalize:
                return PdfNamedAction.b("MPfTlGIRS", 13);
            case TextTransform.FullWidth:
                return PdfNamedAction.b("NTTIakFYsw", 13);
        }
        // Values outside the five cases end in an ArgumentException.
        throw new ArgumentException(PdfNamedAction.b("NIgiKCFCCVUkUgBDMCcUXFBJNyYVVCw4MhEObnI=", 13));
    }

    public override bool TryParse(string str, out TextTransform enumValue)
    {
        string tvalue;

        // Lowercasing makes the match insensitive to the input's case; a null str throws
        // NullReferenceException.
        if (string.Equals(tvalue = str.ToLower(), PdfNamedAction.b("/VgxutAQ", 4)))
        {
            enumValue = TextTransform.Lowercase;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("KYanXiyreg", 4)))
        {
            enumValue = TextTransform.Uppercase;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("/FuoodAG", 4)))
        {
            enumValue = TextTransform.None;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("NTTIakFYsw", 4)))
        {
            enumValue = TextTransform.FullWidth;
            return true;
        }
        else if (string.Equals(tvalue, PdfNamedAction.b("MPfTlGIRS", 4)))
        {
            enumValue = TextTransform.Capitalize;
            return true;
        }

        // When no comparison matches, an ArgumentException is thrown, so this overload returns
        // true or throws, never false.
        throw new ArgumentException(PdfNamedAction.b("NIgiKCFCCVUkUgBDMCcUXFBJNyYVVCw4MhEObnI=", 4));
    }

    public override bool TryParse(Token token, out TextTransform enumValue)
    {
        // Each of the five keyword kinds maps to its enum value and returns true.
        switch (token.Kind())
        {
            case TokenType.KeywordNone:
                enumValue = TextTransform.None;
                return true;
            case TokenType.KeywordLowercase:
                enumValue = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordUppercase:
                enumValue = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordCapitalize:
                enumValue = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordFullWidth:
                enumValue = TextTransform.FullWidth;
                return true;
        }

        // An unknown kind sets Capitalize as the out value and returns false, so callers must test
        // the result first.
        enumValue = TextTransform.Capitalize;
        return false;
    }
}
