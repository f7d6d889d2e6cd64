/*
 * Parses the page size property's tokens into optional pieces: an orientation (nmy), a named paper
 * size (nmx) and up to two lengths (nmv, nmw). The constructor routes each token through
 * ParseToken, then copies a lone length into the second slot so that one length gives a square
 * size. BuildPageText writes the value back, preferring the named size over the lengths and
 * putting the orientation last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// For size property.
/// </summary>
internal partial class PageSizeDeclaration : CssValueNode
{
    internal PageSizeDeclaration(System.Collections.Generic.IList<CssToken> tokens)
        : base(CssToken.CreateEmpty())
    {
        foreach (CssToken token in tokens)
        {
            ParseToken(token);
        }

        // Example: "210mm" leaves nmv and nmw both 210mm, while "210mm 297mm" keeps the two
        // lengths distinct.
        if (nmv != null && nmw == null)
        {
            nmw = nmv;
        }
    }

    private void ParseToken(CssToken token)
    {
        TokenType type = token.Type();
        switch (type)
        {
            // Orientation and named-size keywords are converted by the registry's converter for
            // their type; a later keyword of the same kind overwrites the earlier one.
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                nmy = new System.Nullable<PageOrientation>(CssValueRegistry.umv<PageOrientation>().ParseValue(token));
                return;
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                nmx = new System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize>(CssValueRegistry.umv<LanvoDex.General.Paper.Css.Model.PageSize>().ParseValue(token));
                return;
        }

        // Any other token is read as a length and fills the first empty slot; a third length
        // throws CssUnexpectedTokenException.
        CssLength2 length = new CssLengthParser(false).__n5feceb66ffc86f38d952786c(token);
        if (nmv == null)
        {
            nmv = length;
        }
        else if (nmw == null)
        {
            nmw = length;
        }
        else
        {
            throw new CssUnexpectedTokenException(token);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildPageText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize> size = PageSize();
        // When both a named size and lengths are present, only the named size is written.
        if (size.HasValue)
        {
            builder.Append(CssValueRegistry.umv<LanvoDex.General.Paper.Css.Model.PageSize>().FormatValue(PageSize().Value));
        }
        else if (FirstLength() != null)
        {
            builder.AppendFormat("{0} {1}", FirstLength(), SecondLength());
        }

        System.Nullable<PageOrientation> orientation = Orientation();
        if (orientation.HasValue)
        {
            // The separator goes in only when text precedes the orientation, so an orientation on
            // its own has no leading separator.
            if (builder.Length != 0)
            {
                builder.Append(PdfNamedAction.b("", 2));
            }

            builder.Append(CssValueRegistry.umv<PageOrientation>().FormatValue(Orientation().Value));
        }

        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength2 FirstLength()
    {
        return nmv;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength2 SecondLength()
    {
        return nmw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<PageOrientation> Orientation()
    {
        return nmy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<LanvoDex.General.Paper.Css.Model.PageSize> PageSize()
    {
        return nmx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static PageSizeDeclaration CreateAuto()
    {
        // The single auto token sets only the orientation; the named size and both lengths stay
        // null.
        return new PageSizeDeclaration(new CssToken[] { new CssToken("auto", TokenType.KeywordAuto, SourceRef.Empty()) });
    }
}
