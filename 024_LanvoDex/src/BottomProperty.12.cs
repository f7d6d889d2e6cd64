/*
 * Represents the bottom property as a PropertyBase over CssBottom, tagged PropertyType.Bottom. It
 * is constructed either from tokens and their resolve position or from a ready CssBottom.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty
    : PropertyBase<CssBottom>
{
    #region Constructors and Destructor

    internal BottomProperty(ComponentValue resolveAt, IList<ComponentValue> tokens)
        : base(PropertyType.Bottom, resolveAt, tokens)
    {
    }

    internal BottomProperty(CssBottom result)
        : base(PropertyType.Bottom, result)
    {
    }

    private BottomProperty()
        : base()
    {
    }

    #endregion // Constructors and Destructor

    #region Class methods

    protected override PropertyBase<CssBottom> CreateEmpty()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateDefault()
    {
        // The default instance wraps CssBottom.EMPTY rather than parsing any tokens.
        return new BottomProperty(CssBottom.EMPTY);
    }

    #endregion // Class methods
}
