/// <summary>
/// Resolves ArgbColor values for run properties against the stored StyleContext. One method
/// resolves the fill; ResolveFillOrDefault resolves the outline's wqy() and returns ArgbColor.abhb
/// when that is null.
/// </summary>
internal class PaintResolver : FillResolverBase
{
	private readonly StyleContext style;

	public PaintResolver(StyleContext style)
	{
		this.style = style;
	}

	public ArgbColor __n5feceb66ffc86f38d952786c(RunProperties properties)
	{
		return properties.GetFill().__n8527a891e224136950ff32ca(style);
	}

	public ArgbColor ResolveFillOrDefault(RunProperties properties)
	{
		if (properties.GetOutline().wqy() == null)
		{
			return ArgbColor.abhb;
		}
		return properties.GetOutline().wqy().__n8527a891e224136950ff32ca(style);
	}
}
