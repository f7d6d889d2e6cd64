/// <summary>
/// Builds the root node as a ChartShape, passing a new ShapeFormat to its aevt before returning it.
/// </summary>
internal class NodeFactory : NodeFactoryBase
{
	protected override Node CreateRoot()
	{
		ChartShape shape = new ChartShape();
		shape.aevt(new ShapeFormat());
		return shape;
	}
}
