/// <summary>
/// Keeps a stack of PathGrouper objects, one for each open group. VisitGroup pushes one,
/// VisitSegment hands the built children to the top one, and DetachItem emits it and then pops it.
/// </summary>
internal abstract class StackedSplitVisitor : NodeVisitor
{
	private PathGrouper currentGrouper;

	private readonly System.Collections.ArrayList grouperStack = new System.Collections.ArrayList();

	protected abstract GraphicsPath2[] BuildChildren(GraphicsPath2 path);

	protected void AttachTo(RenderContext context)
	{
		((ShapeElement)context).__nd6d824abba4afde81129c71d((NodeVisitor)this);
	}

	public override void VisitGroup(RenderContext context)
	{
		PathGrouper grouper = new PathGrouper(context, GetSplitCount());
		grouperStack.Add(grouper);
		currentGrouper = grouper;
	}

	/// <summary>
	/// After the last pop, currentGrouper still refers to the popped grouper.
	/// </summary>
	public override void DetachItem(RenderContext context)
	{
		int index = grouperStack.Count - 1;
		currentGrouper.EmitGroups(IsSplitEnabled());
		grouperStack.RemoveAt(index);
		if (index > 0)
		{
			currentGrouper = (PathGrouper)grouperStack[index - 1];
		}
	}

	/// <summary>
	/// Needs an earlier VisitGroup; before one, currentGrouper is null.
	/// </summary>
	public override void VisitSegment(GraphicsPath2 path)
	{
		GraphicsPath2[] children = BuildChildren(path);
		currentGrouper.GroupPaths(path, children);
	}

	protected virtual int GetSplitCount()
	{
		return 1;
	}

	protected virtual bool IsSplitEnabled()
	{
		return false;
	}
}
