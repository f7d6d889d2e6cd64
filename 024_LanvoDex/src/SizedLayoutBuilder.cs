/// <summary>
/// Lays out elements for a given size by running a ScaledLayout, built from this builder's context
/// and options, with the mode taken from the settings.
/// </summary>
internal class SizedLayoutBuilder : ElementMeasureBase
{
	public SizedLayoutBuilder(LayoutContext context, LayoutOptions options) : base(context, options)
	{
	}
	protected override ElementList2 BuildLayout(System.Drawing.SizeF size, LayoutSettings settings)
	{
		LayoutAlgorithm algorithm = new ScaledLayout(this.GetContext(), this.options);
		return algorithm.Layout(size, settings.GetMode());
	}
}
