/*
 * Converts UrlAttributeType values to and from text in three ways. Format maps Mix and Repeat to
 * strings from PdfNamedAction.DecryptString, ParseToken maps the next token type read from a
 * CssTokenReader, and Parse compares lowercased text. The methods are independent and keep no
 * state.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlAttributeTypeSerializer : CssValueSerializer<CssValueTypes.UrlAttributeType> {
    public override string Format(CssValueTypes.UrlAttributeType value) {
        int key = 14;
        switch (value) {
            case CssValueTypes.UrlAttributeType.Mix:
                return PdfNamedAction.DecryptString("", key);
            case CssValueTypes.UrlAttributeType.Repeat:
                return PdfNamedAction.DecryptString("", key);
        }

        // Thrown for any value other than Mix or Repeat, such as an integer cast to the enum.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool ParseToken(CssTokenReader reader, out CssValueTypes.UrlAttributeType result) {
        TokenType token = reader.NextTokenType();
        // Repeat is tested before Mix, and either match returns true at once.
        if (token == TokenType.KeywordRepeat) {
            result = CssValueTypes.UrlAttributeType.Repeat;
            return true;
        }

        if (token == TokenType.KeywordMix) {
            result = CssValueTypes.UrlAttributeType.Mix;
            return true;
        }

        // Mix is the fallback written to result when the token matches neither keyword, paired
        // with a false return that callers must check.
        result = CssValueTypes.UrlAttributeType.Mix;
        return false;
    }

    public override bool Parse(string text, out CssValueTypes.UrlAttributeType result) {
        int key = 0;
        // The input is lowercased before the comparisons below, and a null text throws
        // NullReferenceException here.
        string lower = text.ToLower();
        if (lower != null) {
            if (lower == PdfNamedAction.DecryptString("", key)) {
                result = CssValueTypes.UrlAttributeType.Mix;
                return true;
            }

            if (lower == PdfNamedAction.DecryptString("", key)) {
                result = CssValueTypes.UrlAttributeType.Repeat;
                return true;
            }
        }

        // Parse never returns false: text that matches neither comparison ends in this exception
        // rather than a failed result.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }
}
