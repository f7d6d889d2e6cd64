using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class RubyAlignProperty: EnumProperty<RubyAlign>
{
    /// <summary>
    /// Constructor using a <see cref="IList{TokenReader}"/> as a list of values.
    /// </summary>
    internal RubyAlignProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.RubyAlign, A_0, A_1)
    {
    }

    /// <summary>
    /// Constructor using the <see cref="RubyAlign"/> as a semantic value.
    /// </summary>
    internal RubyAlignProperty(RubyAlign A_0)
        : base(PropertyType.RubyAlign, A_0)
    {
    }

    private RubyAlignProperty()
    {
    }

    /// <summary>
    /// Returns an uninitialized <see cref="RubyAlignProperty"/> used to generate the default value.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<RubyAlign>> CreateInstance()
    {
        return new RubyAlignProperty();
    }

    /// <summary>
    /// Returns an <see cref="RubyAlignProperty"/> whose the semantic value equals <see cref="RubyAlign.Auto"/>.
    /// </summary>
    public static RubyAlignProperty Auto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
