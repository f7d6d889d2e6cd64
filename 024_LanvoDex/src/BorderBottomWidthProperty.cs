using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Style property for bottom border width.
/// </summary>
internal class BorderBottomWidthProperty : TypedProperty<BorderBottomInfo>
{
    #region Constructors
    /// <summary>
    /// Creates a new BorderBottomWidthProperty instance.
    /// </summary>
    internal BorderBottomWidthProperty(TokenReader term, IList<TokenReader> terms) :
        base(PropertyType.BorderBottomWidth, term, terms)
    { }

    /// <summary>
    /// Creates a new BorderBottomWidthProperty instance.
    /// </summary>
    internal BorderBottomWidthProperty(BorderBottomInfo info) :
        base(PropertyType.BorderBottomWidth, info)
    { }

    // <summary>
    // Creates a new BorderBottomWidthProperty instance.
    // </summary>
    private BorderBottomWidthProperty()
    { }

    #endregion
    #region Static methods

    internal override BorderBottomInfo Header(IList<TokenReader> terms)
    {
        var reader = new ValueParser2(this.Name, terms);
        reader.Read();
        this.Term = reader.Term;
        TokenReader token = reader.Current;
        switch (token.Type)
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                BorderWidth width;
                if (new KeywordConverter<BorderWidth>().TryParse(token, out width))
                {
                    return new BorderBottomInfo(token, width);
                }
                break;
            default:
                Length l;
                if (new LengthParser().TryParse(token, out l))
                {
                    return new BorderBottomInfo(token, l);
                }
                break;
        }
        throw new CssParseException(token);
    }

    /// <summary>
    /// Creates an empty instance of this property.
    /// </summary>
    protected override TypedProperty<BorderBottomInfo> CreateEmpty()
    {
        return new BorderBottomWidthProperty();
    }

    #endregion
    #region Members

    /// <summary>
    /// Gets the initial value of the property.
    /// </summary>
    public static BorderBottomWidthProperty Initial
    {
        get { return new BorderBottomWidthProperty(BorderBottomInfo.Zero); }
    }

    #endregion
}
