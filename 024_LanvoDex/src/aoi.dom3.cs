/// <summary>
/// Reads the four corner radii from the style context, one BorderRadiusValue per corner. Each is
/// fetched through GetProperty under its own PropertyType.
/// </summary>
internal class BorderRadiusStyle : StyleBase {
	internal BorderRadiusStyle(StyleContext context)
		: base(context) {
	}

	/// <summary>
	/// Each corner accessor returns the Header() result as is, without a further Value() step, so
	/// callers receive the radius value object.
	/// </summary>
	public BorderRadiusValue TopLeftRadius() {
		return this.GetProperty<BoxShadowProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopLeftRadius, BoxShadowProperty.CreateDefault()).Header();
	}

	public BorderRadiusValue TopRightRadius() {
		return this.GetProperty<BorderTopRightRadiusProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, BorderTopRightRadiusProperty.CreateInitial()).Header();
	}

	public BorderRadiusValue BottomRightRadius() {
		return this.GetProperty<BorderBottomRightRadiusProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomRightRadius, BorderBottomRightRadiusProperty.Initial()).Header();
	}

	public BorderRadiusValue BottomLeftRadius() {
		return this.GetProperty<BorderBottomLeftRadiusProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomLeftRadius, BorderBottomLeftRadiusProperty.CreateInitial()).Header();
	}
}
