/*
 * Defines the background-clip CSS property as an enumeration-valued property over Box. It can be
 * built from parsed inherit and initial terms or directly from a Box value, and CreateInitial
 * supplies one set to border-box.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class BackgroundClipProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundClipProperty(CssTerm _Inherit, IList<CssTerm> _Initial) : base(PropertyType.BackgroundClip, _Inherit, _Initial) { }
    internal BackgroundClipProperty(LanvoDex.General.Paper.Css.Model.Box _InitialValue) : base(PropertyType.BackgroundClip, _InitialValue) { }
    private BackgroundClipProperty() { }
    protected override CssPropertyBase<CssEnumValue<LanvoDex.General.Paper.Css.Model.Box>> CreateEmpty() {
        return new BackgroundClipProperty();
    }

    public static BackgroundClipProperty CreateInitial()
    {
        return new BackgroundClipProperty(Box.BorderBox);
    }

}
