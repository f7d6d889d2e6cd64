/// <summary>
/// Exposes an element style's resolved border-image values. Each accessor calls the base Resolve
/// with a property type and a newly built initial property object, then returns that property's
/// Value(). Outset gets its initial object from GetInitial, width from CreateInitial, and the
/// others from CreateDefault.
/// </summary>
internal class BorderImageProperties : PropertyResolverBase
{
	public BorderImageSliceValue BorderImageSlice()
	{
		return base.Resolve<BorderImageSliceProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, BorderImageSliceProperty.CreateDefault()).Value();
	}

	public BorderImageWidthValues BorderImageWidth()
	{
		return base.Resolve<BorderImageWidthProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, BorderImageWidthProperty.CreateInitial()).Value();
	}

	public UrlValue BorderImageSource()
	{
		return base.Resolve<BorderImageSourceProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, BorderImageSourceProperty.CreateDefault()).Value();
	}

	public BorderImageRepeatValue BorderImageRepeat()
	{
		return base.Resolve<BorderImageRepeatProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, BorderImageRepeatProperty.CreateDefault()).Value();
	}

	public QuadLengths BorderImageOutset()
	{
		return base.Resolve<BorderImageOutsetProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset, BorderImageOutsetProperty.GetInitial()).Value();
	}

	/// <summary>
	/// Passes the style straight to the base constructor; this class keeps no state of its own.
	/// </summary>
	internal BorderImageProperties(ElementStyle style)
		: base(style)
	{
	}
}
