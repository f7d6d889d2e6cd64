/// <summary>
/// Sets a range's end to its start plus the count of base Elements, keeping the given start.
/// </summary>
internal class PdfOverlineIndexDecorator : PdfLineIndexDecorator
{
	public override PdfIndexRange ApplyDecorator(PdfIndexRange drawingBounds)
	{
		PdfIndexRangeBuilder bounds = new PdfIndexRangeBuilder(drawingBounds);
		// With Start 5 and three Elements, End becomes 8.
		bounds.End = bounds.Start + base.Elements.Length;
		return new PdfIndexRange(drawingBounds.Start, bounds.End);
	}

	protected override PdfLineIndexDecorator CloneDecorator()
	{
		// The clone is a fresh instance; no state is copied from this one.
		return new PdfOverlineIndexDecorator();
	}
}
