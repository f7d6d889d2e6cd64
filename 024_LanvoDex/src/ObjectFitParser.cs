/*
 * Converts the object-fit keyword between CSS and the ObjectFit enum in both directions.
 * ToCssString maps each of the five members to a string. One TryParse reads only the type of a CSS
 * token, and the other matches lowercased text. The two parsers act differently on unknown input:
 * the token overload returns false, while the text overload throws.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ObjectFitParser : CssValueConverter<ObjectFit> {
    /// <summary>
    /// Each member gets its string from PdfNamedAction.b, and a value outside the five cases throws
    /// ArgumentException.
    /// </summary>
    public override string ToCssString(ObjectFit value) {
        switch (value) {
            case ObjectFit.Fill: {
                return PdfNamedAction.b("", 5);
            }

            case ObjectFit.Contain: {
                return PdfNamedAction.b("", 5);
            }

            case ObjectFit.Cover: {
                return PdfNamedAction.b("", 5);
            }

            case ObjectFit.None: {
                return PdfNamedAction.b("", 5);
            }

            case ObjectFit.ScaleDown: {
                return PdfNamedAction.b("", 5);
            }
        }

        throw new ArgumentException(PdfNamedAction.b("", 5));
    }

    public override bool TryParse(CssTokenReader token,
                                  out ObjectFit result) {
        // Only the token's type decides the result, so any other type, including other keywords,
        // falls through to the false return.
        switch (token.zcw()) {
            case TokenType.KeywordNone: {
                result = ObjectFit.None;
                return true;
            }

            case TokenType.KeywordFill: {
                result = ObjectFit.Fill;
                return true;
            }

            case TokenType.KeywordCover: {
                result = ObjectFit.Cover;
                return true;
            }

            case TokenType.KeywordContain: {
                result = ObjectFit.Contain;
                return true;
            }

            case TokenType.KeywordScaleDown: {
                result = ObjectFit.ScaleDown;
                return true;
            }
        }

        // The out parameter must be assigned on every path, so Fill is set as a filler, and
        // callers must check the returned bool before using it.
        result = ObjectFit.Fill;
        return false;
    }

    public override bool TryParse(string text,
                                  out ObjectFit result) {
        // ToLower makes the match case-insensitive, so "Scale-Down" gives ScaleDown, and a null
        // text throws NullReferenceException here.
        switch (text.ToLower()) {
            case "none": {
                result = ObjectFit.None;
                return true;
            }

            case "fill": {
                result = ObjectFit.Fill;
                return true;
            }

            case "cover": {
                result = ObjectFit.Cover;
                return true;
            }

            case "contain": {
                result = ObjectFit.Contain;
                return true;
            }

            case "scale-down": {
                result = ObjectFit.ScaleDown;
                return true;
            }
        }
        // Unknown text throws instead of returning false, so this overload either returns true or
        // throws.
        throw new ArgumentException(PdfNamedAction.b("", 8));
    }
}
