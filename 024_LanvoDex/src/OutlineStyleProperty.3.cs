/*
 * Binds the outline-style property to the enum-valued PropertyBase using the BorderStyle enum, so
 * it accepts the same keywords as that enum. Create defaults to BorderStyle.None, and CreateEmpty
 * supplies a blank instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class OutlineStyleProperty : PropertyBase<BorderStyle>
{
    internal OutlineStyleProperty(CssToken name, IList<CssToken> values) : base(PropertyType.OutlineStyle, name, values) { }
    internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value) { }
    private OutlineStyleProperty() { }

    protected override PropertyBase2<EnumValue<BorderStyle>> CreateEmpty()
    {
        return new OutlineStyleProperty();
    }
    public static OutlineStyleProperty Create()
    {
        return new OutlineStyleProperty(BorderStyle.None);
    }
}
