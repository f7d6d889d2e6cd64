using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Reflects the CSS2 'list-style-image' property.
/// </summary>
/// <remarks>This property specifies an image that may be used as a list item marker.</remarks>
internal class ListStyleImageProperty : CssProperty2<CueValue>
{
	/// <summary>
	/// Create instance of <see cref="ListStyleImageProperty"/>.
	/// </summary>
	internal ListStyleImageProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.ListStyleImage, A_0, A_1)
	{
	}

	/// <summary>
	/// Create instance of <see cref="ListStyleImageProperty"/>.
	/// </summary>
	internal ListStyleImageProperty(CueValue A_0)
		: base(PropertyType.ListStyleImage, A_0)
	{
	}

	private ListStyleImageProperty()
	{
	}

	protected override CssProperty2<CueValue> CreateEmpty()
	{
		return new ListStyleImageProperty();
	}

	[SpecialName]
	public static ListStyleImageProperty CreateDefault()
	{
		return new ListStyleImageProperty(CueValue.usv());
	}
}
