/// <summary>
/// Field paragraph that can always split, reports level 2, and splits shape nodes through
/// StrokeOutliner.Outline; Create initializes a new instance from a drawing element.
/// </summary>
internal class DocXmlRel : FieldParagraphBase
{
	internal static void Create(DrawingElement element)
	{
		DocXmlRel docXmlRel = new DocXmlRel();
		docXmlRel.Initialize(element);
	}

	protected override ShapeNode[] SplitElements(ShapeNode node)
	{
		return StrokeOutliner.Outline(node);
	}

	protected override bool CanSplit()
	{
		return true;
	}

	protected override int GetLevel()
	{
		return 2;
	}

	public DocXmlRel()
	{
	}
}
