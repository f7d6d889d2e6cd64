/*
 * Represents the border-top-width property as a PropertyBase over CssBorderTopWidth, tagged
 * PropertyType.BorderTopWidth. It is built either from tokens plus the component value they
 * resolve at, or from an already parsed value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty
    : PropertyBase<CssBorderTopWidth>
{
    #region Constructors and Destructor

    internal BorderTopWidthProperty(ComponentValue resolveAt, IList<ComponentValue> tokens)
        : base(PropertyType.BorderTopWidth, resolveAt, tokens)
    {
    }

    internal BorderTopWidthProperty(CssBorderTopWidth result)
        : base(PropertyType.BorderTopWidth, result)
    {
    }

    /// <summary>
    /// This parameterless constructor exists so that CreateEmpty can make a blank instance of the
    /// same type.
    /// </summary>
    private BorderTopWidthProperty()
        : base()
    {
    }

    #endregion // Constructors and Destructor

    #region Class methods

    protected override PropertyBase<CssBorderTopWidth> CreateEmpty()
    {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateDefault()
    {
        return new BorderTopWidthProperty(CssBorderTopWidth.EMPTY);
    }

    #endregion // Class methods
}
