/*
 * Represents the background-origin CSS property as a Box value, built either from parsed terms or
 * directly from a Box.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundOriginProperty : CssPropertyBase<Box>
{
    internal BackgroundOriginProperty(CssTerm parent, IList<CssTerm> children) :
        base(PropertyType.BackgroundOrigin, parent, children)
    { }

	internal BackgroundOriginProperty(Box value) :
        base(PropertyType.BackgroundOrigin, value)
    { }

    #region CreateNewInstance

    /// <summary>
    /// Only CreateEmpty calls this, to return a blank instance of this type.
    /// </summary>
    private BackgroundOriginProperty() { }
    protected override PropertyBase<CascadedValue<Box>> CreateEmpty()
    {
        return new BackgroundOriginProperty();
    }

	/// <summary>
	/// Each access builds a new instance instead of returning a shared one.
	/// </summary>
	public static BackgroundOriginProperty ForPaddingBox { get {return new BackgroundOriginProperty(Box.PaddingBox);} }
    #endregion
}
