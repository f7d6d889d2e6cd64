/// <summary>
/// Holds a fill and a size and builds render settings from them, resolving the fill against a host
/// and colour modifier; the width comes from the stored size or from the caller.
/// </summary>
internal class GraphicsState4
{
	private IItemList fill;

	private ScaledValue size = new ScaledValue();

	[System.Runtime.CompilerServices.SpecialName]
	public IItemList Fill()
	{
		// An unset or nulled fill falls back to a new NamedColor, so Clone and both Measure
		// overloads never call into a null fill.
		if (fill == null)
		{
			fill = new NamedColor();
		}
		return fill;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Fill(IItemList value)
	{
		fill = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ScaledValue Size()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Size(ScaledValue value)
	{
		size = value;
	}

	public GraphicsState4 Clone()
	{
		GraphicsState4 copy = new GraphicsState4();
		copy.Fill(Fill().Clone());
		copy.Size(Size());
		return copy;
	}

	public RenderSettings Measure(ChartHost host, ColorModifier modifier)
	{
		return new RenderSettings(Fill().Resolve(host, modifier), (float)Size().Value());
	}

	public RenderSettings Measure(float width, ChartHost host, ColorModifier modifier)
	{
		return new RenderSettings(Fill().Resolve(host, modifier), width);
	}
}
