/*
 * Keeps a stack of NodeGroup objects, one per open CompositeShape. AddGroup pushes a group and
 * makes it current. Emit splits each item through the subclass's SplitItem and appends the result
 * to the current group. RemoveGroup writes the current group out and pops it. AddGroup must run
 * before Emit or RemoveGroup, because currentGroup starts null.
 */
using System.Collections;

internal abstract class GroupedElement : IPropertySource
{
	private readonly ArrayList groups = new ArrayList();

	private NodeGroup currentGroup;

	protected abstract GeometryHelper3[] SplitItem(GeometryHelper3 A_0);

	protected void Attach(CompositeShape A_0)
	{
		((IShapeElement)A_0).__n454f63ac30c8322997ef025e(this);
	}

	public override void AddGroup(CompositeShape A_0)
	{
		NodeGroup group = new NodeGroup(A_0, GroupSize());
		groups.Add(group);
		currentGroup = group;
	}

	public override void RemoveGroup(CompositeShape A_0)
	{
		// The group is written before it is popped. ShouldFlush picks per-child writes or
		// order-only writes.
		currentGroup.WriteGroups(ShouldFlush());
		int count = groups.Count;
		groups.RemoveAt(count - 1);
		if (count - 1 > 0)
		{
			// After RemoveAt, index count - 2 is the new top of the stack.
			currentGroup = (NodeGroup)groups[count - 2];
		}
	}

	public override void Emit(GeometryHelper3 A_0)
	{
		GeometryHelper3[] children = SplitItem(A_0);
		currentGroup.AppendRun(A_0, children);
	}

	/// <summary>
	/// This becomes NodeGroup's minimumCount. With 1, any non-empty split result is kept.
	/// </summary>
	protected virtual int GroupSize()
	{
		return 1;
	}

	protected virtual bool ShouldFlush()
	{
		return false;
	}
}
