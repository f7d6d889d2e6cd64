using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The css max-width property
/// </summary>
internal class MaxWidthProperty : PropertyBase<MaxWidthValue>
{
	/// <summary>
	/// Create a new MaxWidthProperty property value instance.
	/// </summary>
	/// <param name="name">The name of the css property</param>
	/// <param name="source">The data source for the value</param>
	internal MaxWidthProperty(CssToken name, IList<CssToken> source)
		: base(PropertyType.MaxWidth, name, source)
	{ }

	/// <summary>
	/// Create a new MaxWidthProperty instance as a copy of the given value.
	/// </summary>
	/// <param name="valuelist">The value to copy</param>
	internal MaxWidthProperty(MaxWidthValue valuelist)
		: base(PropertyType.MaxWidth, valuelist)
	{ }

	/// <summary>
	/// Private so that blank instances come only from CreateEmpty.
	/// </summary>
	private MaxWidthProperty() { }


	/// <summary>
	/// Create a new empty instance of this property.
	/// </summary>
	/// <returns>Empty instance</returns>
	protected override PropertyBase<MaxWidthValue> CreateEmpty()
	{
		// A fresh object per call, so empty instances never share state.
		return new MaxWidthProperty();
	}

	/// <summary>
	/// Create a new instance of the default value for this property.
	/// </summary>
	/// <returns>Default instance</returns>
	public static MaxWidthProperty CreateDefault()
	{
		// The default is the "none" form from MaxWidthValue, meaning no upper limit is set, rather
		// than a zero width.
		return new MaxWidthProperty(MaxWidthValue.CreateNone());
	}
}
