using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create RubyAlignProperty.
/// </summary>
internal class RubyAlignProperty : CssEnumPropertyBase<RubyAlign>
{
	/// <summary>
	/// Initialize with css code.
	/// </summary>
	internal RubyAlignProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.RubyAlign, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal RubyAlignProperty(RubyAlign value)
		: base(PropertyType.RubyAlign, value)
	{
	}
    /// <summary>
    /// Used only by CreateInstance, which the base class calls to get an empty object of the same
    /// type.
    /// </summary>
    private RubyAlignProperty()
    {
    }
    protected override CssProperty<CssValue<RubyAlign>> CreateInstance()
    {
        return new RubyAlignProperty();
    }


    /// <summary>
    /// Returns the initial value.
    /// </summary>
    public static RubyAlignProperty CreateAuto()
    {
        // Auto is the value used when no ruby-align is declared.
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
