using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The css overflow-wrap property
/// </summary>
internal class OverflowWrapProperty : EnumPropertyBase<OverflowWrap>
{
	/// <summary>
	/// Create a new OverflowWrapProperty property value instance.
	/// </summary>
	/// <param name="name">The name of the css property</param>
	/// <param name="source">The data source for the value</param>
	internal OverflowWrapProperty(CssToken name, IList<CssToken> source)
		: base(PropertyType.OverflowWrap, name, source)
	{ }

	/// <summary>
	/// Create a new OverflowWrapProperty instance as a copy of the given enum.
	/// </summary>
	/// <param name="e"> OverflowWrap enum</param>
	internal OverflowWrapProperty(OverflowWrap e)
		: base(PropertyType.OverflowWrap, e)
	{ }

	/// <summary>
	/// Private so that only CreateEmpty can make a blank instance for the base class to fill.
	/// </summary>
	private OverflowWrapProperty() { }


	/// <summary>
	/// Create a new empty instance of this property.
	/// </summary>
	/// <returns>Empty instance</returns>
	protected override PropertyBase<TypedValue<OverflowWrap>> CreateEmpty()
	{
		// Returns a new object each time, so no state is shared between empty instances.
		return new OverflowWrapProperty();
	}

	/// <summary>
	/// Create a new instance of the default value for this property.
	/// </summary>
	/// <returns>Default instance</returns>
	public static OverflowWrapProperty CreateNormal()
	{
		// Normal is the default value of this property.
		return new OverflowWrapProperty(OverflowWrap.Normal);
	}
}
