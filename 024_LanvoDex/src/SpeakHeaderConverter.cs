/*
 * Converts between SpeakHeader's two members, Once and Always, and text or tokens. Serialize gives
 * a string per member, TryRead checks the reader's token against two keyword types, and TryParse
 * compares a lower-cased string against two strings.
 */
using System;

internal class SpeakHeaderConverter : sprឿ<LanvoDex.General.Paper.Css.Model.SpeakHeader>
{
    public override string Serialize(LanvoDex.General.Paper.Css.Model.SpeakHeader value)
    {
        int stringKey = 4;

        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.SpeakHeader.Once:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.SpeakHeader.Always:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            // Any other value, such as a cast integer, throws ArgumentException.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryRead(TokenReader reader, out LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways)
        {
            result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
            return true;
        }

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOnce)
        {
            result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
            return true;
        }

        // Once is only a placeholder for the out parameter when neither keyword matched. The false
        // return marks it as invalid.
        result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
        return false;
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.SpeakHeader result)
    {
        int stringKey = 1;
        // A null value throws NullReferenceException here, and lowering lets mixed-case input
        // match the case-sensitive == tests.
        string lower = value.ToLower();

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Once;
            return true;
        }

        if (lower == LanvoDex.Actions.PdfNamedAction.b("", stringKey))
        {
            result = LanvoDex.General.Paper.Css.Model.SpeakHeader.Always;
            return true;
        }

        // Unmatched input throws ArgumentException here, so TryParse returns true whenever it
        // returns at all.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }
}
