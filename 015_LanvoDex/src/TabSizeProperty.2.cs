using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the tab-size property.
/// </summary>
internal class TabSizeProperty : PropertyBase<CssNumberValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal TabSizeProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.TabSize, owner, input)
    { }

    /// <summary>
    /// Creates a tab-size property with the given value.
    /// </summary>
    /// <param name="value">The tab size.</param>
    internal TabSizeProperty(CssNumberValue value)
        : base(PropertyType.TabSize, value)
    { }

    /// <summary>
    /// Creates a new empty tab-size property.
    /// </summary>
    private TabSizeProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a blank instance, used when the property is copied.
    /// </summary>
    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new TabSizeProperty();
    }

    /// <summary>
    /// Returns a property with predefined value: 
    /// Number: 8
    /// </summary>
    public static TabSizeProperty CreateInitial()
    {
        // The default tab size is 8 as a unitless Number, so it counts characters rather than
        // measuring a length.
        return new TabSizeProperty(new CssNumberValue(CssToken.CreateEmpty(), new CssLength2(8f, CssUnitType.Number)));
    }

    #endregion
}
