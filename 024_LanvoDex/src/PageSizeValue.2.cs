/*
 * Parses a page size value from tokens into an optional named size, an optional orientation and up
 * to two lengths, and writes it back as CSS text. The constructor routes each token by its type,
 * then copies width into height when only one length was given. ToCss writes the named size in
 * place of the lengths when both are present, and adds the orientation after a space.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class PageSizeValue : CssValueNode
{
    internal PageSizeValue(IList<CssToken> tokens) : base(CssToken.zcy())
    {
        foreach (CssToken current in tokens)
            ParseToken(current);
        if (height != null || width == null)
            return;
        height = width;
    }

    private void ParseToken(CssToken token)
    {
        CssLength length = null;
        TokenType tokenType = token.zcw();
        switch (tokenType)
        {
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                // A repeated size keyword overwrites the earlier one, and orientation keywords
                // below behave the same way.
                size = EnumParser.xgk<PageSize>().__n5feceb66ffc86f38d952786c(token);
                break;
            case TokenType.KeywordAuto:
            // auto is stored as an orientation, not a size, so CreateAuto leaves Size, Width and
            // Height unset.
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                orientation = EnumParser.xgk<PageOrientation>().__n5feceb66ffc86f38d952786c(token);
                break;
            default:
                // Any other token is parsed as a length. The first fills width, the second fills
                // height, and a third throws ParseException2. For example, "210mm 297mm" gives
                // width 210mm and height 297mm, and "210mm" alone ends with both at 210mm.
                length = new CssExpressionParser(false).__n5feceb66ffc86f38d952786c(token);
                if (width == null)
                    width = length;
                else if (height == null)
                    height = length;
                else
                    throw new ParseException2(token);
                break;
        }
    }

    protected override string ToCss()
    {
        var builder = new StringBuilder();
        var pageSize = Size;
        // When a named size is set, Width and Height are not written, even if lengths were also
        // parsed.
        if (pageSize.HasValue)
            builder.Append(EnumParser.xgk<PageSize>().__n6b51d431df5d7f141cbececc(pageSize.Value));
        else if (Width != null)
            builder.AppendFormat("{0} {1}", Width, Height);
        var pageOrientation = Orientation;
        if (pageOrientation.HasValue)
        {
            if (builder.Length != 0)
                builder.Append(" ");
            builder.Append(EnumParser.xgk<PageOrientation>().
               __n6b51d431df5d7f141cbececc(pageOrientation.Value));
        }
        return builder.ToString();
    }

    public CssLength Width
    {
        get { return width; }
    }

    public CssLength Height
    {
        get { return height; }
    }

    public PageOrientation? Orientation
    {
        get { return orientation; }
    }

    public PageSize? Size
    {
        get { return size; }
    }

    internal static PageSizeValue CreateAuto()
    {
        return new PageSizeValue(new[]
        {
            new CssToken("auto", TokenType.KeywordAuto, CssReaderFactory.abka())
        });
    }
}
