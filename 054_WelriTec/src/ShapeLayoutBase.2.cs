/// <summary>
/// Shares a LayoutContext4 and a Hashtable from shapes to ShapeLayoutInfo across layout steps.
/// LayoutShape applies a shape's registered info to its adapter and returns the resulting
/// GroupNode.
/// </summary>
internal abstract class ShapeLayoutBase
{
	internal const float CoordinateSize = 21600f;

	protected readonly LayoutContext4 layoutContext;

	private readonly System.Collections.Hashtable layouts;

	internal ShapeLayoutBase(LayoutContext4 context, System.Collections.Hashtable layoutTable)
	{
		layoutContext = context;
		layouts = layoutTable;
	}

	protected GroupNode LayoutShape(ShapeBaseAdapter shape, bool applySize)
	{
		GroupNode result = null;
		ShapeLayoutInfo info = (ShapeLayoutInfo)layouts[shape.rre()];
		if (info == null)
		{
			return result;
		}
		shape.rrd(info.crd());
		if (applySize)
		{
			shape.rrd(info.crd().Size);
		}
		shape.rrd(info.crb());
		result = info.crc().__n454f63ac30c8322997ef025e();
		return result;
	}

	protected void RegisterLayout(WelriTec.Fields.Shape.ShapeBase shape, ShapeLayoutInfo info)
	{
		layouts[shape] = info;
	}

	protected void UnregisterLayout(WelriTec.Fields.Shape.ShapeBase shape)
	{
		// Sets the entry to null instead of removing it; LayoutShape treats a null entry like a
		// missing one and returns null.
		layouts[shape] = null;
	}
}
