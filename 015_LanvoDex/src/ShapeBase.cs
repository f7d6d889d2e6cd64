/// <summary>
/// Holds a fill style that defaults lazily to DefaultFill. A FillPlaceholder style defers to the
/// parent's fill, and yields null without a fill-source parent.
/// </summary>
internal abstract class ShapeBase : ChartElement3, IFillSource
{
	private Fill2 style;

	public Fill2 Style
	{
		get
		{
			if (style == null)
			{
				style = new DefaultFill();
			}
			return style;
		}
		set
		{
			style = value;
		}
	}

	Fill2 IFillSource.GetFill()
	{
		if (!(Style is FillPlaceholder))
		{
			return Style;
		}
		ChartElement3 parent = GetParent();
		if (parent == null)
		{
			return null;
		}
		if (!(parent is IFillSource))
		{
			return null;
		}
		return ((IFillSource)parent).GetFill();
	}
}
