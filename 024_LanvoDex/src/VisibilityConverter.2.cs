/*
 * Converts Visibility values to and from CSS form. Format maps each of the three members to a
 * string, TryParseText compares lowercased text against three strings in turn, and TryReadToken
 * maps keyword tokens.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex.Annotations;

internal class VisibilityConverter : CssValueConverter<Visibility>
{
    public override string Format(Visibility value)
    {
        int key = 11;
        switch (value)
        {
            case Visibility.Visible:
                return Pdf3DRendermode.b("", key);
            case Visibility.Hidden:
                return Pdf3DRendermode.b("", key);
            case Visibility.Collapse:
                return Pdf3DRendermode.b("", key);
        }
        // This is reached only for a value outside the three named members.
        throw new ArgumentException(Pdf3DRendermode.b("", key));
    }

    public override bool TryParseText(string text, out Visibility value)
    {
        int key = 17;
        // ToLower uses the current culture, and a null text throws here.
        string lowered = text.ToLower();
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = Visibility.Collapse;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = Visibility.Hidden;
            return true;
        }
        if (lowered == Pdf3DRendermode.b("", key))
        {
            value = Visibility.Visible;
            return true;
        }
        // Unrecognised text throws, so this method returns true or throws and never returns false.
        throw new ArgumentException(Pdf3DRendermode.b("", key));
    }

    public override bool TryReadToken(CssTokenReader reader, out Visibility value)
    {
        TokenType token = reader.ᜅ();
        if (token == TokenType.KeywordCollapse)
        {
            value = Visibility.Collapse;
            return true;
        }
        if (token == TokenType.KeywordHidden)
        {
            value = Visibility.Hidden;
            return true;
        }
        if (token == TokenType.KeywordVisible)
        {
            value = Visibility.Visible;
            return true;
        }
        // An unmatched token returns false and still assigns Visible as the out value.
        value = Visibility.Visible;
        return false;
    }
}
