/// <summary>
/// Replaces each path node with end-cap elements built from it and its stroke's line-end source.
/// </summary>
internal class LineEndCapExpander : StackedNodeWalker
{
	internal static void ApplyProcessor(ExportContext A_0)
	{
		new LineEndCapExpander().AcceptInto(A_0);
	}

	protected override IElement[] ProcessPath(IElement A_0)
	{
		LineEndSource lineEndSource = (A_0.GetStroke() != null) ? A_0.GetStroke().GetLineEndSource() : null;
		return LineEndDecorator.GetEndCaps(A_0, lineEndSource);
	}
}
