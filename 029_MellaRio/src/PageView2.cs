/// <summary>
/// A Label-kind drawing object whose Body is a new RangeSegmenter. CopyFrom copies the base state,
/// then copies Body's properties only when the source has a Body.
/// </summary>
class PageView2 : DrawingObject
{
	internal PageView2(ShapeCollection sheet) : base(sheet, ShapeKind.Label, sheet)
	{
		Body = new RangeSegmenter(this);
	}

	internal void CopyFrom(PageView2 source, PropertyBag properties)
	{
		base.CopyFrom(source, properties);
		if (source.Body != null)
		{
			GetProps().CopyFrom(source.Body);
		}
	}
}
