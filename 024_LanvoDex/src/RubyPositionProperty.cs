using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Enum-backed ruby-position property; token parsing is inherited from StructCssProperty, and this
/// class contributes the property type, a blank copy and a default of Before.
/// </summary>
internal class RubyPositionProperty : StructCssProperty<LanvoDex.General.Paper.Css.Model.RubyPosition>
{
	internal RubyPositionProperty(CssTokenReader A_0, IList<CssTokenReader> A_1)
		: base(PropertyType.RubyPosition, A_0, A_1)
	{
	}

	internal RubyPositionProperty(RubyPosition A_0)
		: base(PropertyType.RubyPosition, A_0)
	{
	}

	private RubyPositionProperty()
	{
	}

	/// <summary>
	/// The blank copy comes from the private constructor, which sets nothing itself.
	/// </summary>
	protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateEmpty13()
	{
		return new RubyPositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static RubyPositionProperty CreateDefault()
	{
		return new RubyPositionProperty(RubyPosition.Before);
	}
}
