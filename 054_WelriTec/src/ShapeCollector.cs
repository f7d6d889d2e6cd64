/// <summary>
/// Copies a path's geometry into a new GraphicsPath2 by visiting it. Each region becomes a new
/// ClipRegion carrying the source region's __n8c1f1046219ddd216a023f79 value, and each point group
/// or curve is rebuilt inside the current region. Wrap must start the visit, because the callbacks
/// write into the path it creates. Its two flags decide whether the source's two attached values
/// are carried over or set to null.
/// </summary>
internal class ShapeCollector : NodeVisitor
{
	internal GraphicsPath2 Wrap(GraphicsPath2 A_0, bool A_1, bool A_2)
	{
		this.path = new GraphicsPath2();
		((ShapeElement)A_0).__nd6d824abba4afde81129c71d(this);
		this.path.__nd6d824abba4afde81129c71d(A_1 ? A_0.__n1253e9373e781b7500266caa() : null);
		this.path.__nd6d824abba4afde81129c71d(A_2 ? A_0.__n16dc368a89b428b248548431() : null);
		return this.path;
	}

	public override void VisitBegin(ClipRegion A_0)
	{
		this.region = new ClipRegion();
		this.region.__nd6d824abba4afde81129c71d(A_0.__n8c1f1046219ddd216a023f79());
		((IContentGroup)this.path).__nd6d824abba4afde81129c71d((ShapeElement)this.region);
	}

	public override void VisitGroup(PointPath A_0)
	{
		PointPath spr = new PointPath();
		spr.__n29db0c6782dbd5000559ef4d().AddRange(A_0.__n29db0c6782dbd5000559ef4d());
		((IContentGroup)this.region).__nd6d824abba4afde81129c71d((ShapeElement)spr);
	}

	public override void VisitCurve(AnimationFrame A_0)
	{
		AnimationFrame spr = new AnimationFrame(A_0.__n29db0c6782dbd5000559ef4d());
		((IContentGroup)this.region).__nd6d824abba4afde81129c71d((ShapeElement)spr);
	}

	#region FIELDS

	private GraphicsPath2 path;
	private ClipRegion region;

	#endregion
}
