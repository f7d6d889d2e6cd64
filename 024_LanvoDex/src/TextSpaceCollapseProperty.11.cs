using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The css text-space-collapse property
/// </summary>
internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
	/// <summary>
	/// Create a new TextSpaceCollapseProperty property value instance.
	/// </summary>
	/// <param name="name">The name of the css property</param>
	/// <param name="source">The data source for the value</param>
	internal TextSpaceCollapseProperty(CssToken name, IList<CssToken> source)
		: base(PropertyType.TextSpaceCollapse, name, source)
	{ }

	/// <summary>
	/// Create a new TextSpaceCollapseProperty instance as a copy of the given enum.
	/// </summary>
	/// <param name="e"> Collapse enum</param>
	internal TextSpaceCollapseProperty(TextSpaceCollapse e)
		: base(PropertyType.TextSpaceCollapse, e)
	{ }

	/// <summary>
	/// Parameterless constructor kept private so that only CreateEmpty can build a blank instance;
	/// the base class fills its type and value afterwards.
	/// </summary>
	private TextSpaceCollapseProperty() { }


	/// <summary>
	/// Create a new empty instance of this property.
	/// </summary>
	/// <returns>Empty instance</returns>
	protected override PropertyBase<TypedValue<TextSpaceCollapse>> CreateEmpty()
	{
		// Returns a fresh object on each call, so callers never share one empty instance.
		return new TextSpaceCollapseProperty();
	}

	/// <summary>
	/// Create a new instance of the default value for this property.
	/// </summary>
	/// <returns>Default instance</returns>
	public static TextSpaceCollapseProperty CreateCollapsed()
	{
		// Collapse is the value this property takes when no declaration gives one.
		return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
	}
}
