/// <summary>
/// Shares a table of group builders, keyed by shape, among layout code; LayoutShape finds the
/// builder for a shape's container and gives the shape the group's bounds plus a cloned context, or
/// its original bounds and null.
/// </summary>
internal abstract class ShapeLayoutBase
{
	internal const float AngleUnitsPerCircle = 21600f;

	protected readonly RenderOptions document;

	private readonly System.Collections.Hashtable groupLayouts;

	internal ShapeLayoutBase(RenderOptions options, System.Collections.Hashtable layouts)
	{
		document = options;
		groupLayouts = layouts;
	}

	protected RenderContext LayoutShape(PictureShape2 shape, bool useGroupBounds)
	{
		RenderContext result = null;
		ShapeGroupBuilder builder = (ShapeGroupBuilder)groupLayouts[shape.GetContainer()];
		if (builder != null)
		{
			if (useGroupBounds)
			{
				shape.SetBounds(builder.GetBounds());
				result = builder.GetContext().Clone();
			}
			else
			{
				shape.SetBounds(builder.GetOriginalBounds());
			}
		}
		return result;
	}

	protected void SetLayout(ShapeObject2 shape, ShapeGroupBuilder builder)
	{
		groupLayouts[shape] = builder;
	}

	protected void RemoveLayout(ShapeObject2 shape)
	{
		// Storing null makes later lookups find no builder, just as for an absent key.
		groupLayouts[shape] = null;
	}
}
