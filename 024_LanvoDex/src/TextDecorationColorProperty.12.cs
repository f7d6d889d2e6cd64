using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The css text-decoration-color property
/// </summary>
internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
	/// <summary>
	/// Create a new TextDecorationColorProperty property value instance.
	/// </summary>
	/// <param name="name">The name of the css property</param>
	/// <param name="source">The data source for the value</param>
	internal TextDecorationColorProperty(CssToken name, IList<CssToken> source)
		: base(PropertyType.TextDecorationColor, name, source)
	{ }

	/// <summary>
	/// Private so that an empty instance can only come from CreateEmpty.
	/// </summary>
	private TextDecorationColorProperty() { }

	/// <summary>
	/// Builds a fixed colour value; the dummy token stands in because no source token exists for
	/// it.
	/// </summary>
	private TextDecorationColorProperty(Color c)
		: base(PropertyType.TextDecorationColor, new ColorValue(CssToken.Dummy(), c))
	{ }


	/// <summary>
	/// Create a new empty instance of this property.
	/// </summary>
	/// <returns>Empty instance</returns>
	protected override PropertyBase<ColorValue> CreateEmpty()
	{
		// A new object on each call keeps empty instances apart.
		return new TextDecorationColorProperty();
	}

	/// <summary>
	/// Create a new instance of the default value for this property.
	/// </summary>
	/// <returns>Default instance</returns>
	public static TextDecorationColorProperty CreateBlack()
	{
		// Black is the default decoration colour, and it is what BackgroundProperty uses when it
		// builds its defaults.
		return new TextDecorationColorProperty(Color.Black);
	}
}
