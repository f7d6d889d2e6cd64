/*
 * Holds the line break mode as a LineBreak enum, taken from source tokens through the enum base or
 * given directly, with Auto as its starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

 
class LineBreakProperty : EnumPropertyBase<LineBreak>
{
    internal LineBreakProperty(CssToken token, IList<CssToken> values) : base(PropertyType.LineBreak, token, values) { }

    internal LineBreakProperty(LineBreak enumValue) : base(PropertyType.LineBreak, enumValue) { }

    private LineBreakProperty() { }

    /// <summary>
    /// Returns a blank LineBreakProperty so the base works with this concrete type.
    /// </summary>
    protected override PropertyBase<TypedValue<LineBreak>> CreateInstance()
    {
        return new LineBreakProperty();
    }

    public static LineBreakProperty InitialValue()
    {
        return new LineBreakProperty(LineBreak.Auto);
    }
}
