/*
 * Converts the Align enum to and from CSS text by overriding three members of sprឿ<Align>.
 * ToCssName returns a string for a value, TryReadToken maps keyword tokens to a value, and
 * TryParseName matches a lowercased name. Only the token path reports failure by returning false;
 * the two string paths throw ArgumentException.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignConverter : sprឿ<Align>
{
    public override string ToCssName(Align value)
    {
        // Each of the five Align members has a case, so only a value outside them, such as an
        // integer cast to Align, reaches the throw.
        switch (value)
        {
            case Align.Top:
                return PdfNamedAction.b("", 14);
            case Align.Right:
                return PdfNamedAction.b("", 14);
            case Align.Bottom:
                return PdfNamedAction.b("", 14);
            case Align.Left:
                return PdfNamedAction.b("", 14);
            case Align.Center:
                return PdfNamedAction.b("", 14);
        }
        throw new ArgumentException(PdfNamedAction.b("", 14));
    }

    public override bool TryReadToken(TokenReader reader, out Align result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordRight:
                result = Align.Right;
                return true;
            case TokenType.KeywordLeft:
                result = Align.Left;
                return true;
            case TokenType.KeywordCenter:
                result = Align.Center;
                return true;
            case TokenType.KeywordBottom:
                result = Align.Bottom;
                return true;
            case TokenType.KeywordTop:
                result = Align.Top;
                return true;
        }
        // An unmatched TokenType must still assign the out parameter, so result is set to Top and
        // false tells the caller not to use it.
        result = Align.Top;
        return false;
    }

    public override bool TryParseName(string name, out Align result)
    {
        // Lowercasing with the current culture makes letter case in the input irrelevant to the
        // comparisons; a null name throws NullReferenceException here.
        string text = name.ToLower();
        if (text == PdfNamedAction.b("", 9))
        {
            result = Align.Top;
            return true;
        }
        if (text == PdfNamedAction.b("", 9))
        {
            result = Align.Center;
            return true;
        }
        if (text == PdfNamedAction.b("", 9))
        {
            result = Align.Bottom;
            return true;
        }
        if (text == PdfNamedAction.b("", 9))
        {
            result = Align.Left;
            return true;
        }
        if (text == PdfNamedAction.b("", 9))
        {
            result = Align.Right;
            return true;
        }
        // A name that matches no comparison throws instead of returning false.
        throw new ArgumentException(PdfNamedAction.b("", 9));
    }
}
