/// <summary>
/// Drawing object of kind Sheet whose body is a RangeSegmenter bound to itself; CopyFromSheet
/// forwards to the base CopyFrom.
/// </summary>
internal class SheetRecord3 : DrawingObject
{
	internal SheetRecord3(ShapeCollection shapes)
		: base(shapes, ShapeKind.Sheet, shapes)
	{
		Body = new RangeSegmenter(this);
	}

	internal void CopyFromSheet(SheetRecord3 source, PropertyBag properties)
	{
		CopyFrom(source, properties);
	}
}
