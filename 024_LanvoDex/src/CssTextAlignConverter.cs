using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal
class CssTextAlignConverter : CssEnumConverter<CSSTextAlign>
{
    /// <summary>
    /// Gets the textual value a value.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <returns>Textual value.</returns>
    /// <exception cref="ArgumentException">Should be valid <see cref="CssEnumConverter{T}"/> value.</exception>
    public
    override
    string FormatValue(
    CSSTextAlign value)
    {
        switch (value)
        {
            case CSSTextAlign.HTb:
                return PdfNamedAction.b("<sv‏~", 0);

            case CSSTextAlign.VRl:
                return PdfNamedAction.b("<se‏h%,~}", 0);

            case CSSTextAlign.VLr:
                return PdfNamedAction.b("<se‏c&-", 0);

            default:
                throw new ArgumentException(PdfNamedAction.b("鳸켹క貸擻廐둖뽖ퟰਝ賥ꇅꍇ羞", 0));
        }
    }

    public CssTextAlignConverter()
    {
    }
    /// <summary>
    /// Converts a textual value into logical value.
    /// </summary>
    /// <param name="value">Value in textual form.</param>
    /// <param name="result">Value in logical form.</param>
    /// <returns>True if conversion was successful, false otherwise.</returns>
    /// <exception cref="ArgumentException">Should be valid value.</exception>
    public
    override
    bool TryParse(
    string value,
    out CSSTextAlign result)
    {
        string lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("<sv‏~", 16))
        {
            result = CSSTextAlign.HTb;
            return true;
        }

        if (lowered == PdfNamedAction.b("<se‏h%,~}", 16))
        {
            result = CSSTextAlign.VRl;
            return true;
        }

        if (lowered == PdfNamedAction.b("<se‏c&-", 16))
        {
            result = CSSTextAlign.VLr;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("鳸켹క貸擻廐둖뽖ퟰਝ賥ꇅꍇ羞", 16));
    }

    /// <summary>
    /// Makes a conversion of CSSValue instance into logical form.
    /// </summary>
    /// <param name="value">Value to convert.</param>
    /// <param name="result">Result accumulator.</param>
    /// <returns>True if success, false otherwise.</returns>
    public
    override
    bool TryParseToken(
    TokenReader value,
    out CSSTextAlign result)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordHorizontalTb:
                result = CSSTextAlign.HTb;
                return true;

            case TokenType.KeywordVerticalRl:
                result = CSSTextAlign.VRl;
                return true;

            case TokenType.KeywordVerticalLr:
                result = CSSTextAlign.VLr;
                return true;
            default:
                result = CSSTextAlign.HTb;
                return false;
        }
    }
}
