/*
 * CSS property for ruby alignment built on the shared enum property base. It is created either
 * from parsed tokens or from a RubyAlign value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class RubyAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyAlign>
{
    #region Constructors

    internal RubyAlignProperty(TokenReader reader, IList<TokenReader> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, reader, values)
    {
    }

    internal RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty()
    {
    }
    #endregion Constructors

    /// <summary>
    /// Hands the base class a blank instance of this same type.
    /// </summary>
    protected override ValueProperty<CssValue3<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateInstance()
    {
        return new RubyAlignProperty();
    }

    #region Static members

    /// <summary>
    /// Each access returns a new property set to RubyAlign.Auto, so instances are not shared.
    /// </summary>
    public static RubyAlignProperty Auto
    {
        get
        {
            return new RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
        }
    }
    #endregion Static members
}
