/// <summary>
/// Marks the given path segment as closed, whatever context is passed.
/// </summary>
internal class FlagApplier : ProcessorBase
{
	public void __n5feceb66ffc86f38d952786c(RenderContext3 context, PathSegment3 segment)
	{
		segment.IsClosed(true);
	}
}
