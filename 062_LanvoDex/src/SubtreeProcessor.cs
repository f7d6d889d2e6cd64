/// <summary>
/// Layout element that adds no behaviour beyond its PageLayoutElement base.
/// </summary>
internal class SubtreeProcessor : PageLayoutElement
{
	internal SubtreeProcessor(LayoutContext context)
		: base(context)
	{
	}
}
