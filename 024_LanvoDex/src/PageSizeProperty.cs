using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Specifies value type of PageSizePropert.
/// </summary>
internal class PageSizeProperty : CssValue
{
    /// <summary>
    /// Construct an PageSizeProperty object with the lsit of Token that fulfil the
    /// grammer expectation.
    /// </summary>
    /// <param name="tokens">The list of Token that represent  PageSize and PageOrientation property.</param>
    internal PageSizeProperty(IList<CssTerm> tokens)
        : base(CssTerm.ykm())
    {
        foreach (CssTerm token in tokens)
        {
            Collect(token);
        }
        if (width != null && height == null)
        {
            height = width;
        }
    }

    /// <summary>
    /// Collect useful infomation from a token according to the grammer.
    /// </summary>
    /// <param name="token">The Token to be collected.</param>
    private void Collect(CssTerm token)
    {
        TokenType type = token.ykk();
        switch (type)
        {
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                pageOrientation = EnumParserFactory.woa<PageOrientation>().__n5feceb66ffc86f38d952786c(token);
                return;
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                pageSize = EnumParserFactory.woa<PageSize>().__n5feceb66ffc86f38d952786c(token);
                return;
        }
        CssLength measure = new CssLengthParser(false).__n5feceb66ffc86f38d952786c(token);
        if (width == null)
        {
            width = measure;
        }
        else if (height == null)
        {
            height = measure;
        }
        else
        {
            throw new CssParseException(token);
        }
    }


    /// <summary>
    /// Serialize the current Property into a readble string.
    /// </summary>
    protected override string FormatDeclaration
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            PageSize? size = PageSize;
            if (size.HasValue)
            {
                sb.Append(EnumParserFactory.woa<PageSize>().__n4fc82b26aecb47d2868c4efb(size.Value));
            }
            else if (Width != null)
            {
                sb.AppendFormat("{0} {1}", Width, Height);
            }
            PageOrientation? orientation = PageOrientation;
            if (orientation.HasValue)
            {
                if (sb.Length != 0)
                {
                    sb.Append(" ");
                }
                sb.Append(EnumParserFactory.woa<PageOrientation>().__n4fc82b26aecb47d2868c4efb(orientation.Value));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The width measure of the page.
    /// </summary>
    public CssLength Width
    {
        get
        {
            return width;
        }
    }
    /// <summary>
    /// The height measure of the page.
    /// </summary>
    public CssLength Height
    {
        get
        {
            return height;
        }
    }
    /// <summary>
    /// The page orientation of the current page.
    /// </summary>
    public PageOrientation? PageOrientation
    {
        get
        {
            return pageOrientation;
        }
    }
    /// <summary>
    /// The page size type of the current object.
    /// </summary>
    public PageSize? PageSize
    {
        get
        {
            return pageSize;
        }
    }

    static internal PageSizeProperty CreateDefault
    {
        get
        {
            return new PageSizeProperty(new CssTerm[] { new CssTerm("auto", TokenType.KeywordAuto, spr3964.aark()) });
        }
    }
    /// <summary>
    /// The page orientation of the page.
    /// </summary>
    private PageOrientation? pageOrientation;
    /// <summary>
    /// The horizontal measure of the page.
    /// </summary>
    private CssLength width;
    /// <summary>
    /// The vertical measure of the page.
    /// </summary>
    private CssLength height;
    /// <summary>
    /// The style value of the page.
    /// </summary>
    private PageSize? pageSize;
}
