/// <summary>
/// Resolves colors for one chart element. The fill resolution and the interface's Resolve both use
/// the run's fill, and the outline uses the stroke fill.
/// </summary>
internal class PenResolver : IColorResolver
{
	private readonly ChartElement element;

	public PenResolver(ChartElement element)
	{
		this.element = element;
	}

	public ArgbColor ResolveFill(RunProperties properties)
	{
		return properties.Fill.CreateFor(element);
	}

	ArgbColor IColorResolver.Resolve(RunProperties properties)
	{
		return ResolveFill(properties);
	}

	public ArgbColor ResolveOutline(RunProperties properties)
	{
		// When there is no stroke fill, the outline gets a fixed predefined color instead of a
		// resolved one.
		if (properties.Outline.StrokeFill == null)
		{
			return ArgbColor.PredefinedColor142;
		}
		return properties.Outline.StrokeFill.CreateFor(element);
	}
}
