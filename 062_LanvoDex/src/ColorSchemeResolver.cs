internal class ColorSchemeResolver : IStyleHost
{
	private readonly RunProperties runProperties;

	private readonly LayoutBuilder layoutBuilder;

	private readonly IValueCalculator calculator;

	public ColorSchemeResolver(RunProperties runProperties, LayoutBuilder layoutBuilder)
	{
		this.runProperties = runProperties;
		this.layoutBuilder = layoutBuilder;
		this.calculator = new OffsetValueCalculator(runProperties.Spacing.GetValue());
	}

	IValueCalculator IStyleHost.GetItems()
	{
		return this.calculator;
	}

	ArgbColor IStyleHost.GetOwner()
	{
		return this.layoutBuilder.CreateLine().GetColor(this.runProperties);
	}

	ArgbColor IStyleHost.Background()
	{
		return this.layoutBuilder.CreateLine().GetBackground(this.runProperties);
	}

	ScaledFont IStyleHost.Palette()
	{
		return this.layoutBuilder.CreateSpan().GetFont(this.runProperties);
	}
}
