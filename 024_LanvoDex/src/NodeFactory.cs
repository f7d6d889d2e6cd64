/// <summary>
/// Factory whose default item is a GraphicItemNode that already has a new TransformMatrix, so
/// Transform starts out non-null.
/// </summary>
internal class NodeFactory : ColorItemBase
{
	public ColorSpace2 Owner { get; set; }

	protected override GraphicItem CreateDefaultItem()
	{
		GraphicItemNode node = new GraphicItemNode();
		node.Transform = new TransformMatrix();
		return node;
	}

	public NodeFactory()
	{
	}
}
