using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the ‘size’ property of CSS.
/// </summary>
internal class PageProperty : CssValue
{
    private CssLength2 width;
    private CssLength2 height;
    private PageSize? size;
    private PageOrientation? orientation;

    /// <summary>
    /// Initializes a new instance of the <see cref="PageProperty"/> class.
    /// </summary>
    /// <param name="terms">The sequence of terms to interpret.</param>
    internal PageProperty(IList<TokenReader> terms)
        : base(TokenReader.ᜀ())
    {
        foreach (var v in terms)
            AddTerm(v);

        if (height == null)
            height = width;
    }

    /// <summary>
    /// Adds the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <exception cref="CssParseException"></exception>
    private void AddTerm(TokenReader reader)
    {
        CssLength2 length = default(CssLength2);

        switch (reader.ᜅ())
        {
            case TokenType.KeywordAuto:
            case TokenType.KeywordLandscape:
            case TokenType.KeywordPortrait:
                orientation = (PageOrientation?)sprᾟ.ᜁ<PageOrientation>().ᜀ(reader);
                break;

            case TokenType.KeywordA5:
            case TokenType.KeywordA4:
            case TokenType.KeywordA3:
            case TokenType.KeywordB5:
            case TokenType.KeywordB4:
            case TokenType.KeywordLetter:
            case TokenType.KeywordLegal:
            case TokenType.KeywordLedger:
                size = (PageSize?)sprᾟ.ᜁ<PageSize>().ᜀ(reader);
                break;

            default:
                length = new spr៌(false).ᜀ(reader);
                if (width == null)
                    width = length;
                else if (height == null)
                    height = length;
                else
                    throw new CssParseException(reader);
                break;
        }
    }

    protected override string BuildCssText()
    {
        var owner = new System.Text.StringBuilder();

        PageSize? pageSize = GetSize();
        if (pageSize != null)
            owner.Append(sprᾟ.ᜁ<PageSize>().ᜉ(pageSize.Value));
        else if (GetWidth() != null)
            owner.AppendFormat(PdfNamedAction.b("",18), GetWidth(), GetHeight());

        PageOrientation? pageOrientation = GetOrientation();
        if (pageOrientation != null)
        {
            if (owner.Length != 0)
                owner.Append(PdfNamedAction.b("",18));
            owner.Append(sprᾟ.ᜁ<PageOrientation>().ᜉ(pageOrientation.Value));
        }

        return owner.ToString();
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public CssLength2 GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public CssLength2 GetHeight()
    {
        return height;
    }

    /// <summary>
    /// Gets the orientation.
    /// </summary>
    /// <value>The orientation.</value>
    public PageOrientation? GetOrientation()
    {
        return orientation;
    }

    /// <summary>
    /// Gets the page size.
    /// </summary>
    /// <value>The size.</value>
    public PageSize? GetSize()
    {
        return size;
    }

    /// <summary>
    /// Gets a new instance of this type that represents the ‘Auto’ value.
    /// </summary>
    /// <returns>A new property value instance.</returns>
    internal static PageProperty CreateDefault()
    {
        return new PageProperty(new[] { new TokenReader(PdfNamedAction.b("",18), TokenType.KeywordAuto, spr᭭.ᜀ()) });
    }
}
