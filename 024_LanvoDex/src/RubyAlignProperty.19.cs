/*
 * Declares a CSS property holding a RubyAlign enum value on EnumPropertyBase, with a constructor
 * that passes tokens to the base, one that wraps a value, and a blank instance for the base.
 * CreateAuto returns a new instance set to Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : EnumPropertyBase<RubyAlign>
{
    #region Constructors

    internal RubyAlignProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.RubyAlign, token, values)
    {
    }

    internal RubyAlignProperty(RubyAlign value) :
        base(PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty() { }

    protected override PropertyBase<EnumValue<RubyAlign>> CreateEmpty()
    {
        return new RubyAlignProperty();
    }
    #endregion

    #region Static Methods

    public static RubyAlignProperty CreateAuto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
    #endregion
}
