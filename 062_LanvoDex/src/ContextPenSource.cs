/// <summary>
/// Asks the element's context for the pen source that applies to the element and lets that source
/// create the pen.
/// </summary>
internal class ContextPenSource : IPenSource
{
	public PenInfo CreatePen(ChartElement element)
	{
		return element.Context().ResolvePenSource(element).CreatePen(element);
	}

	public IPenSource Clone()
	{
		return new ContextPenSource();
	}
}
