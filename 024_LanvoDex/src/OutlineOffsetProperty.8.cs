/*
 * Defines the outline-offset property over CssValue3. CreateValue wraps the PerspectiveParser's
 * abgw token, CreateInstance returns a blank copy, and Initial uses CssValue3.iuv.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineOffsetProperty : PropertyBase<CssValue3>
{
    internal OutlineOffsetProperty(ComponentValue term, IList<ComponentValue> importants)
        : base(PropertyType.OutlineOffset, term, importants)
    { }
    /// <summary>
    /// This constructor is private, so outside code gets a ready-valued instance only through
    /// Initial.
    /// </summary>
    private OutlineOffsetProperty(CssValue3 value)
        : base(PropertyType.OutlineOffset, value)
    { }
    private OutlineOffsetProperty()
        : base()
    { }

    internal override CssValue3 CreateValue(IList<ComponentValue> values)
    {
        // Only the single abgw token is kept, and abgy is not called first.
        PerspectiveParser c = new PerspectiveParser(ite(), values);
        return new CssValue3(c.abgw());
    }

    protected override PropertyBase<CssValue3> CreateInstance()
    {
        return new OutlineOffsetProperty();
    }

    #region CSSPropertyOutlinevaleOffset.Initial

    internal static OutlineOffsetProperty Initial()
    {
        return new OutlineOffsetProperty(CssValue3.iuv());
    } 

    #endregion
}
