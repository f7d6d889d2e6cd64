/// <summary>
/// Models the background-color property as a PropertyBase holding a ColorValue, built from parsed
/// components or, through CreateTransparent, from a transparent color.
/// </summary>
internal class BackgroundColorProperty : PropertyBase<ColorValue>
{
	internal BackgroundColorProperty(ComponentValue value, System.Collections.Generic.IList<ComponentValue> groups)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, value, groups)
	{
	}

	private BackgroundColorProperty()
		: base()
	{
	}

	/// <summary>
	/// Private, so outside this class a Color-based instance comes only from CreateTransparent; the
	/// color is wrapped with ComponentValue.wwy().
	/// </summary>
	private BackgroundColorProperty(System.Drawing.Color value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, new ColorValue(ComponentValue.wwy(), value))
	{
	}

	protected override PropertyBase<ColorValue> CreateEmpty()
	{
		return new BackgroundColorProperty();
	}

	public static BackgroundColorProperty CreateTransparent()
	{
		return new BackgroundColorProperty(System.Drawing.Color.Transparent);
	}
}
