using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Corresponds to the "border-bottom-right-radius" property.
/// </summary>
internal class BorderBottomRightRadiusProperty : TypedProperty<BorderRadiusValue>
{
    #region Constructors
    /// <summary>
    /// Creates a new BorderBottomRightRadiusProperty instance.
    /// </summary>
    internal BorderBottomRightRadiusProperty(TokenReader term, IList<TokenReader> terms) :
        base(PropertyType.BorderBottomRightRadius, term, terms)
    { }

    /// <summary>
    /// Creates a new BorderBottomRightRadiusProperty instance.
    /// </summary>
    internal BorderBottomRightRadiusProperty(BorderRadiusValue info) :
        base(PropertyType.BorderBottomRightRadius, info)
    { }

    // <summary>
    // Creates a new BorderBottomRightRadiusProperty instance.
    // </summary>
    private BorderBottomRightRadiusProperty() { }

    #endregion
    #region Members

    /// <summary>
    /// Creates an empty instance of this property.
    /// </summary>
    protected override TypedProperty<BorderRadiusValue> CreateEmpty()
    {
        return new BorderBottomRightRadiusProperty();
    }
    #endregion
    #region Static members

    /// <summary>
    /// Gets the initial value of the property.
    /// </summary>
    public static BorderBottomRightRadiusProperty Initial
    {
        get { return new BorderBottomRightRadiusProperty(BorderRadiusValue.Zero); }
    }

    internal override BorderRadiusValue Header(IList<TokenReader> terms)
    {
        if (terms.Count == 0)
        {
            throw new CssParseException(Name);
        }

        return new BorderRadiusValue(terms);
    }
    #endregion
}
