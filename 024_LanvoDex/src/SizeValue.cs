/*
 * Parses a page size from tokens: orientation keywords set pageOrientation, named paper sizes set
 * pageSize, and any other token is parsed as a length that fills width, then height. A single
 * length is reused as height, giving a square page. FormatValue writes the named size if set,
 * otherwise both lengths, then the orientation after a space. CreateAuto builds one from a lone
 * auto keyword, which lands in pageOrientation.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a page size value: explicit lengths, a named paper size and an orientation.
/// </summary>
internal class SizeValue : ValueNode
{
    private CssLength3 width;
    private CssLength3 height;
    private PageSize? pageSize;
    private PageOrientation? pageOrientation;

    #region Construction
    internal SizeValue(IList<CssToken2> tokenList)
        : base(CssToken2.CreateEmpty())
    {
        foreach (CssToken2 token in tokenList)
        {
            ParseToken(token);
        }

        // For "10cm", width and height end up as the same CssLength3 object.
        if (width != null && height == null)
        {
            height = width;
        }
    }
    #endregion

    #region Public properties
    public CssLength3 Width
    {
        get { return width; }
    }

    public CssLength3 Height
    {
        get { return height; }
    }

    public PageOrientation? PageOrientation
    {
        get { return pageOrientation; }
    }

    public PageSize? PageSize
    {
        get { return pageSize; }
    }

    /// <summary>
    /// Each access parses a fresh instance from a single auto token.
    /// </summary>
    internal static SizeValue CreateAuto
    {
        get
        {
            return new SizeValue(new CssToken2[]
            {
                new CssToken2("auto", TokenType.KeywordAuto, SourceLocation.Empty)
            });
        }
    }
    #endregion

    #region Private methods
    private void ParseToken(CssToken2 token)
    {
        switch (token.TokenType)
        {
            // Auto is grouped with the orientations, so it sets pageOrientation, not a size.
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                // A later orientation keyword replaces an earlier one; the same holds for paper
                // sizes.
                pageOrientation = CssFactory.GetFormatter<PageOrientation>().Parse(token);
                return;
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                pageSize = CssFactory.GetFormatter<PageSize>().Parse(token);
                return;
        }

        CssLength3 length = new NumberValueParser(false).Parse(token);
        if (width == null)
        {
            width = length;
            return;
        }

        // A third length is a syntax error reported at that token.
        if (height != null)
        {
            throw new CssSyntaxException(token);
        }

        height = length;
    }
    #endregion

    #region Protected methods
    protected override string FormatValue
    {
        get
        {
            StringBuilder builder = new StringBuilder();

            // A named size takes precedence, so any lengths parsed alongside it are not written.
            if (PageSize.HasValue)
            {
                builder.Append(CssFactory.GetFormatter<PageSize>().Format(PageSize.Value));
            }
            else if (Width != null)
            {
                builder.AppendFormat("{0} {1}", Width, Height);
            }

            if (PageOrientation.HasValue)
            {
                // The separating space is added only after a size or lengths, so "auto" alone
                // formats as the orientation text only.
                if (builder.Length != 0)
                {
                    builder.Append(" ");
                }
                builder.Append(CssFactory.GetFormatter<PageOrientation>().Format(PageOrientation.Value));
            }

            return builder.ToString();
        }
    }
    #endregion
}
