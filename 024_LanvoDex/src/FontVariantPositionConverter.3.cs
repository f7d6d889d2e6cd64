/*
 * Converts the font variant position, Normal, Sub or Super, between the FontVariantPosition enum,
 * a string and a CSS token. ConvertToString and the string overload of ConvertToValue take their
 * text from PdfNamedAction.b and throw ArgumentException when nothing matches. The token overload
 * switches on the kind returned by zcw and signals an unknown kind by returning false.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class FontVariantPositionConverter : CssValueConverter<FontVariantPosition>
{
    #region Methods
    public override String ConvertToString(FontVariantPosition value)
    {
        // Each of the three members returns its own call result; any other numeric value of the
        // enum throws.
        switch (value)
        {
            case FontVariantPosition.Normal:
                return PdfNamedAction.b("", 13);

            case FontVariantPosition.Sub:
                return PdfNamedAction.b("", 13);

            case FontVariantPosition.Super:
                return PdfNamedAction.b("", 13);
        }

        throw new ArgumentException(PdfNamedAction.b("", 13));
    }

    public override bool ConvertToValue(string value, out FontVariantPosition converted)
    {
        // After lowercasing, the input is compared in the order Normal, Sub, Super; the first
        // equal string wins, and no match throws instead of returning false.
        string lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 18))
        {
            converted = FontVariantPosition.Normal;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 18))
        {
            converted = FontVariantPosition.Sub;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 18))
        {
            converted = FontVariantPosition.Super;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 18));
    }

    public override bool ConvertToValue(CssTokenReader token, out FontVariantPosition converted)
    {
        switch (token.zcw())
        {
            case TokenType.KeywordNormal:
                converted = FontVariantPosition.Normal;
                return true;

            case TokenType.KeywordSub:
                converted = FontVariantPosition.Sub;
                return true;

            case TokenType.KeywordSuper:
                converted = FontVariantPosition.Super;
                return true;
        }

        // Normal doubles as the out value on failure, so it cannot be told apart from a real
        // Normal without the return value.
        converted = FontVariantPosition.Normal;
        return false;
    }
    #endregion
}
