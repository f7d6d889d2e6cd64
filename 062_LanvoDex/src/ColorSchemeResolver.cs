/// <summary>
/// Answers page-resource queries for one run by passing its RunProperties to objects from a
/// ShapeContext. Text and background colors come from a new line object on each call, and font
/// metrics come from its list. The measurable is built once in the constructor.
/// </summary>
internal class ColorSchemeResolver : IPageResources
{
	private readonly RunProperties runProperties;

	private readonly ShapeContext layoutBuilder;

	private readonly IMeasurable calculator;

	public ColorSchemeResolver(RunProperties runProperties, ShapeContext layoutBuilder)
	{
		this.runProperties = runProperties;
		this.layoutBuilder = layoutBuilder;
		// Built once from the run's spacing fraction, so every Index call returns this same
		// instance.
		this.calculator = new OffsetValueCalculator(runProperties.Spacing.Fraction);
	}

	IMeasurable IPageResources.Index()
	{
		return this.calculator;
	}

	ArgbColor IPageResources.TextColor()
	{
		return this.layoutBuilder.CreateLine().Resolve(this.runProperties);
	}

	ArgbColor IPageResources.BackgroundColor()
	{
		return this.layoutBuilder.CreateLine().ResolveOutline(this.runProperties);
	}

	ScaledFont IPageResources.Alignment()
	{
		return this.layoutBuilder.List().GetMetrics(this.runProperties);
	}
}
