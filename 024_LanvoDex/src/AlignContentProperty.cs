using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the style property align-content
/// </summary>
internal class AlignContentProperty : CssColorProperty<LanvoDex.General.Paper.Css.Model.AlignContent>
{
    #region Constructors
    internal AlignContentProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.AlignContent, term, terms)
    { }

    internal AlignContentProperty(LanvoDex.General.Paper.Css.Model.AlignContent align)
        : base(PropertyType.AlignContent, align)
    { }

    // <summary>
    // Creates a new instance for a align-content property.
    // </summary>
    private AlignContentProperty()
    { }

    #endregion
    /// <summary>
    /// Creates an empty instance of this property.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.AlignContent>> CreateEmpty()
    {
        return new AlignContentProperty();
    }

    #region Members

    /// <summary>
    /// Gets the initial value of the property.
    /// </summary>
    public static AlignContentProperty Initial
    {
        get { return new AlignContentProperty(LanvoDex.General.Paper.Css.Model.AlignContent.Stretch); }
    }

    #endregion
}
