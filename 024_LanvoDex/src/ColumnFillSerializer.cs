/*
 * Converts ColumnFill values to and from text. Format maps each of the two members to a string
 * from PdfNamedAction.DecryptString, ParseToken reads the next token type from a CssTokenReader,
 * and Parse compares lowercased text. The three methods share no state.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnFillSerializer : CssValueSerializer<ColumnFill> {
    public override string Format(ColumnFill value) {
        int key = 13;
        switch (value) {
            case ColumnFill.Balance:
                return PdfNamedAction.DecryptString("", key);
            case ColumnFill.Auto:
                return PdfNamedAction.DecryptString("", key);
        }

        // Reached only for a value other than Balance or Auto, such as an integer cast to
        // ColumnFill.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }

    public override bool ParseToken(CssTokenReader reader, out ColumnFill result) {
        TokenType token = reader.NextTokenType();
        if (token == TokenType.KeywordAuto) {
            result = ColumnFill.Auto;
            return true;
        }

        if (token == TokenType.KeywordBalance) {
            result = ColumnFill.Balance;
            return true;
        }

        // An unrecognized token still leaves Balance in result, so callers must check the false
        // return rather than the out value.
        result = ColumnFill.Balance;
        return false;
    }

    public override bool Parse(string text, out ColumnFill result) {
        int key = 15;
        // A null text throws NullReferenceException here, before any comparison.
        string lower = text.ToLower();
        if (lower != null) {
            if (lower == PdfNamedAction.DecryptString("", key)) {
                result = ColumnFill.Balance;
                return true;
            }

            if (lower == PdfNamedAction.DecryptString("", key)) {
                result = ColumnFill.Auto;
                return true;
            }
        }

        // Unlike ParseToken, Parse never returns false: text that matches neither branch ends in
        // this exception.
        throw new ArgumentException(PdfNamedAction.DecryptString("", key));
    }
}
