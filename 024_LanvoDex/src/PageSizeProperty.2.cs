using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.Actions;

using LanvoDex.Graphics;
using LanvoDex.HtmlConverter.Convert;

/// <summary>
/// Represents a size atom.
/// </summary>
/// <remarks>
/// http://www.w3.org/TR/css3-page/#page-size-prop
/// </remarks>
internal class PageSizeProperty : CssValueBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PageSizeProperty"/> class.
    /// </summary>
    /// <param name="atoms">The atoms for width and height.</param>
    internal PageSizeProperty(IList<CssToken> atoms)
        : base(CssToken.CreateEmpty())
    {
        foreach (var atom in atoms)
        {
            this.ParseToken(atom);
        }

        if (this.width != null && this.height == null)
        {
            this.height = this.width;
        }
    }

    /// <summary>
    /// Parses the atom.
    /// </summary>
    /// <param name="token">The <see cref="CssToken"/> to parse.</param>
    private void ParseToken(CssToken token)
    {
        switch (token.Type)
        {
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                this.pageOrientation = EnumHelper.GetConverter<PageOrientation>().Parse(token);
                break;

            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                this.pageSize = EnumHelper.GetConverter<PageSize>().Parse(token);
                break;

            default:
                CssLength length = new CssLengthParser(false).Parse(token);

                if (this.width == null)
                {
                    this.width = length;
                }
                else if (this.height == null)
                {
                    this.height = length;
                }
                else
                {
                    throw new CssParseException2(token);
                }

                break;
        }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public CssLength PrimaryValue
    {
        get
        {
            return this.width;
        }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public CssLength SecondaryValue
    {
        get
        {
            return this.height;
        }
    }

    /// <summary>
    /// Gets the page orientation for the <see cref="PageSizeProperty"/>.
    /// </summary>
    /// <value>The page orientation.</value>
    public PageOrientation? Orientation
    {
        get
        {
            return this.pageOrientation;
        }
    }

    /// <summary>
    /// Gets the size for the <see cref="PageSizeProperty"/>.
    /// </summary>
    /// <value>The page size.</value>
    public PageSize? Size
    {
        get
        {
            return this.pageSize;
        }
    }

    /// <summary>
    /// Gets the text representation of the atom.
    /// </summary>
    /// <value>
    /// A <see cref="string" /> that represents this atom property.
    /// </value>
    protected override string ToCssText
    {
        get
        {
            StringBuilder builder = new StringBuilder();

            if (this.Size.HasValue)
            {
                builder.Append(EnumHelper.GetConverter<PageSize>().GetName(this.Size.Value));
            }
            else if (this.PrimaryValue != null)
            {
                builder.AppendFormat(PdfNamedAction.b("撫搯颳⼋于云区芯囼压屼帼彻心怒忕忮斴暿緾羆簵讅鋫", 11), this.PrimaryValue, this.SecondaryValue);
            }

            if (this.Orientation.HasValue)
            {
                if (builder.Length != 0)
                {
                    builder.Append(PdfNamedAction.b("撫搯颳⼋于云区芯囼压屼帼彻心怒忕忮斴暿緾羆簵讅鋫", 11));
                }

                builder.Append(EnumHelper.GetConverter<PageOrientation>().GetName(this.Orientation.Value));
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// Gets the automatic page size.
    /// </summary>
    /// <value>The internal <see cref="PageSizeProperty"/>.</value>
    internal static PageSizeProperty CreateAuto
    {
        get
        {
            return new PageSizeProperty(new CssToken[] { new CssToken(PdfNamedAction.b("撫搯颳⼋于云区芯囼压屼帼彻小团闼伋惿利吳弑繙铚", 5), TokenType.KeywordAuto, SourcePosition.CreateEmpty()) });
        }
    }

    private CssLength width;

    private CssLength height;

    private PageOrientation? pageOrientation;

    private PageSize? pageSize;
}
