/*
 * Keeps a rectangle for a group of layout nodes; Accept hands hnp() and Bounds to the visitor,
 * visits each child in order, then makes a closing call.
 */
using System.Drawing;
internal partial class BoundedGroup : LayoutNode
{
	internal RectangleF Bounds
	{
		get
		{
			return pfi;
		}
		set
		{
			pfi=value;
		}
	}
	internal BoundedGroup(ParentContext parent) : base(parent)
	{
		pfi=RectangleF.Empty;
	}
	internal override void Accept(NodeVisitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(hnp(),Bounds);
		foreach(LayoutNode child in this)
		{
			child.Accept(visitor);
		}
		visitor.__ne7f6c011776e8db7cd330b54();
	}
}
