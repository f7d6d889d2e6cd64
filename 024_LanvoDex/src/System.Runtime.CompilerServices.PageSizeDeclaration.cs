using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


/// <summary>
/// Represents the size and orientation of a page as defined by CSS Paged Media.
/// </summary>
internal class PageSizeDeclaration : DeclarationBase
{
	private ComputedLength height;

	private ComputedLength width;

	private LanvoDex.General.Paper.Css.Model.PageSize? size;

	private LanvoDex.General.Paper.Css.Model.PageOrientation? orientation;

	internal PageSizeDeclaration(System.Collections.Generic.IList<CssTokenReader> tokens)
		: base(CssTokenReader.zcy())
	{
        foreach (CssTokenReader token in tokens)
            ParseToken(token);

        if (height != null && width == null)
            width = height;
	}
	
	#region Helpers

	private void ParseToken(CssTokenReader token)
	{
        ComputedLength value = null;
        LanvoDex.General.Paper.Css.Parser.TokenType keyword = token.zcw();

		switch(keyword)
		{
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLandscape:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPortrait:
                orientation = EnumConverter.xgk<LanvoDex.General.Paper.Css.Model.PageOrientation>().__n5feceb66ffc86f38d952786c(token);
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA5:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA4:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordA3:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordB5:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordB4:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLetter:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLegal:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLedger:
                size = EnumConverter.xgk<LanvoDex.General.Paper.Css.Model.PageSize>().__n5feceb66ffc86f38d952786c(token);
				break;

			default:
                value = new NumberParser2(false).__n5feceb66ffc86f38d952786c(token);
                if (height == null)
                    height = value;
				else if (width == null)
                    width = value;
				else
					throw new UrlParseException(token);
				break;
		}
	}
	
	#endregion

	#region Overrides

	/// <summary>
	/// Returns a string representation of the PageSizeDeclaration instance.
	/// </summary>
	/// <returns>A string representation of the current PageSizeDeclaration instance.</returns>
	protected override string ToCssString()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

        if (this.Size.HasValue)
            sb.Append(EnumConverter.xgk<LanvoDex.General.Paper.Css.Model.PageSize>().__n6b51d431df5d7f141cbececc(this.Size.Value));
        else if (this.Height != null)
            sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 5), this.Height, this.Width);

        if (this.Orientation.HasValue)
        {
			if(sb.Length != 0) 
                sb.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));

            sb.Append(EnumConverter.xgk<LanvoDex.General.Paper.Css.Model.PageOrientation>().__n6b51d431df5d7f141cbececc(this.Orientation.Value));
		}

		return sb.ToString();
	}

    #endregion

    #region Properties

    /// <summary>
    /// Gets a node that represents the height of the page.
    /// </summary>
    public ComputedLength Height
    {
        get { return height; }
    }

    /// <summary>
    /// Gets a node that represents the width of the page.
    /// </summary>
    public ComputedLength Width
    {
        get { return width; }
    }

    /// <summary>
    /// Gets a value that represents the orientation of the page.
    /// </summary>
    public LanvoDex.General.Paper.Css.Model.PageOrientation? Orientation
    {
        get { return orientation; }
    }

    /// <summary>
    /// Gets a value that represents the size of the page.
    /// </summary>
    public LanvoDex.General.Paper.Css.Model.PageSize? Size
    {
        get { return size; }
    }

	#endregion

	#region Statics

	internal static PageSizeDeclaration CreateAuto()
	{
		CssTokenReader[] t = new CssTokenReader[] { new CssTokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto, TokenLocation.abjw()) };
        
        return new PageSizeDeclaration(t);
    }

    #endregion
}
