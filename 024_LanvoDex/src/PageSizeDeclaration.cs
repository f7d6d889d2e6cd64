/*
 * Parses a page size declaration from tokens into an optional named paper size, an optional
 * orientation and up to two lengths. Each token is classified on its own, so keywords and lengths
 * may come in any order. Describe turns the result back into text and prefers the named size over
 * the lengths.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal partial class PageSizeDeclaration : CssValue {
    internal PageSizeDeclaration(System.Collections.Generic.IList<CssToken> tokens) : base(CssToken.yjs()) {
        foreach (CssToken token in tokens)
        {
            Apply(token);
        }

        // A single length is used for both dimensions, so "210mm" yields 210mm by 210mm; with no
        // lengths, both dimensions stay null.
        if (ois == null)
            ois = oir;
    }

    private void Apply(CssToken token) {
        CssLength length = null;
        switch (token.yjq())
        {
            // A later size or orientation keyword replaces an earlier one, because each assignment
            // overwrites its field.
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                oit = new PageSize?(Converters.wng<PageSize>().__n5feceb66ffc86f38d952786c(token));
                break;
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                oiu = new PageOrientation?(Converters.wng<PageOrientation>().__n5feceb66ffc86f38d952786c(token));
                break;
            default:
                // Any other token must parse as a length. The first two fill the primary and
                // secondary slots, and a third is reported as a parse error.
                length = new CssLengthParser(false).__n5feceb66ffc86f38d952786c(token);
                if (oir == null)
                {
                    oir = length;
                }
                else if (ois == null)
                {
                    ois = length;
                }
                else
                {
                    throw new CssParseException(token);
                }
                break;
        }
    }

    protected override string Describe() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        var size = Size();
        if ((size.HasValue))
            builder.Append(Converters.wng<PageSize>().__n4fc82b26aecb47d2868c4efb(size.Value));
        else if (PrimaryDimension() != null)
            builder.AppendFormat("{0} {1}", PrimaryDimension(), SecondaryDimension());
        var orientation = Orientation();
        if (orientation.HasValue)
        {
            if (builder.Length != 0)
                builder.Append("auto");
            builder.Append(Converters.wng<PageOrientation>().__n4fc82b26aecb47d2868c4efb(orientation.Value));
        }
        return builder.ToString();
    }
    public CssLength PrimaryDimension() {
        return oir;
    }
    public CssLength SecondaryDimension() {
        return ois;
    }
    public PageOrientation? Orientation() {
        return oiu;
    }
    public PageSize? Size() {
        return oit;
    }
    /// <summary>
    /// Builds the declaration from a single auto keyword token, so it carries only the orientation
    /// the converter gives for auto, with no size and no lengths.
    /// </summary>
    internal static PageSizeDeclaration CreateAuto() {
        return new PageSizeDeclaration(new CssToken[] { new CssToken("auto", TokenType.KeywordAuto, DefaultOrigin.aaqt()) });
    }
}
