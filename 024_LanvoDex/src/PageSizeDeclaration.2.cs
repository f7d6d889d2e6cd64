/*
 * Collects a page size declaration from a list of terms into an optional named size, an optional
 * orientation and up to two lengths. Each term goes through ProcessTerm, which routes keywords to
 * the PageSize or PageOrientation formatters and parses anything else as a length. CssText then
 * writes the named size if present, otherwise the lengths, followed by the orientation.
 */
using System.Text;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>页面方向和尺寸
/// </summary>
internal class PageSizeDeclaration : CssDeclaration
{
    internal PageSizeDeclaration(IList<CssTerm> terms)
        : base(CssTerm.Empty)
    {
        foreach (var term in terms)
        {
            ProcessTerm(term);
        }

        // A single length gives a square page: when only width was parsed, height takes the same
        // value.
        if (width != null && height == null)
        {
            height = width;
        }
    }

    private void ProcessTerm(CssTerm term)
    {
        var type = term.Type;
        switch (type)
        {
            // Auto is grouped with the orientation keywords, so it sets pageOrientation; a later
            // keyword from either group overwrites the earlier one.
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                pageOrientation = EnumHelpers.GetFormatter<PageOrientation>().Parse(term);
                return;
            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                pageSize = EnumHelpers.GetFormatter<PageSize>().Parse(term);
                return;
        }

        // Any term that is not a listed keyword is parsed as a length. The first length fills
        // width, the second fills height, and a third raises CssParseException. Example: the terms
        // 210mm, 297mm and landscape give width 210mm, height 297mm and a landscape orientation.
        CssLength length = new CssLengthParser(false).Parse(term);
        if (width == null)
        {
            width = length;
            return;
        }

        if (height != null)
        {
            throw new CssParseException(term);
        }

        height = length;
    }

    protected override string CssText
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            // A named size wins over explicit lengths when both were given, so the lengths are not
            // written in that case.
            if (Size.HasValue)
            {
                builder.Append(EnumHelpers.GetFormatter<PageSize>().Format(Size.Value));
            }
            else if (Width != null)
            {
                builder.AppendFormat(PdfNamedAction.b("", 9), Width, Height);
            }

            if (PageOrientation.HasValue)
            {
                // The separator is added only when a size or lengths were written before the
                // orientation.
                if (builder.Length != 0)
                {
                    builder.Append(PdfNamedAction.b("", 9));
                }

                builder.Append(EnumHelpers.GetFormatter<PageOrientation>().Format(PageOrientation.Value));
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// 单侧宽度
    /// </summary>
    public CssLength Width
    {
        get { return width; }
    }

    /// <summary>
    /// 单侧高度
    /// </summary>
    public CssLength Height
    {
        get { return height; }
    }

    /// <summary>
    /// 横向或纵向
    /// </summary>
    public PageOrientation? PageOrientation
    {
        get { return pageOrientation; }
    }

    /// <summary>
    /// 页面类型
    /// </summary>
    public PageSize? Size
    {
        get { return pageSize; }
    }

    internal static PageSizeDeclaration CreateAuto
    {
        get
        {
            // Builds the declaration from a single auto keyword term, which ProcessTerm routes to
            // the orientation formatter; each access makes a new instance.
            return new PageSizeDeclaration(new CssTerm[] { new CssTerm(PdfNamedAction.b("", 15), TokenType.KeywordAuto, SourceInfo.Unknown) });
        }
    }

    private CssLength width;

    private CssLength height;

    private PageSize? pageSize;

    private PageOrientation? pageOrientation;
}
