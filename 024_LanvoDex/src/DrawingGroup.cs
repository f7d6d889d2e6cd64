using System.Collections;
using System.Drawing;

/// <summary>
/// Scene node that keeps an ordered list of child nodes. The static helpers walk the tree
/// recursively and treat any node whose parameterless __n5feceb66ffc86f38d952786c returns true as a
/// DrawingGroup, casting it.
/// </summary>
internal class DrawingGroup : SceneNode
{
	/// <summary>
	/// Children are stored untyped and cast to SceneNode in GetChild, so only SceneNode instances
	/// may be put here.
	/// </summary>
	private readonly ArrayList children = new ArrayList();

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool __n5feceb66ffc86f38d952786c()
	{
		// Returning true marks this node as a group; CollectLeaves, CollectSegments, Insert,
		// SplitRecursive and Split rely on it before casting.
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ChildCount()
	{
		return children.Count;
	}

	internal DrawingGroup(BrushContext context)
		: base(context)
	{
	}

	internal DrawingGroup(SceneNode source)
		: base(source)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c(Graphics graphics, PointF offset)
	{
		// The base node draws first, then each child with the same offset, so children paint over
		// it and offsets do not add up per level.
		base.__n5feceb66ffc86f38d952786c(graphics, offset);
		for (int i = 0; i < ChildCount(); i++)
		{
			GetChild(i).__n5feceb66ffc86f38d952786c(graphics, offset);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SceneNode GetChild(int index)
	{
		// Only the upper bound is checked; a negative index reaches the ArrayList indexer, which
		// throws its own ArgumentOutOfRangeException.
		if (index < children.Count)
		{
			return (SceneNode)children[index];
		}
		throw new System.ArgumentOutOfRangeException("index", "index value is " + index + ", but Count is only " + children.Count);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChild(int index, SceneNode node)
	{
		if (index < children.Count)
		{
			children[index] = node;
			return;
		}
		throw new System.ArgumentOutOfRangeException("index", "index value is " + index + ", but Count is only " + children.Count);
	}

	private void AddChild(SceneNode node)
	{
		children.Add(node);
		// Each added child also receives this group through hvl; RemoveChild makes no matching
		// call.
		node.hvl(this);
	}

	internal bool IsDescendantOf(SceneNode node)
	{
		return Insert(node, this);
	}

	internal NodeCollection Flatten()
	{
		NodeCollection nodes = new NodeCollection();
		CollectLeaves(this, nodes);
		return nodes;
	}

	internal static void CollectLeaves(SceneNode node, NodeCollection nodes)
	{
		// Depth-first walk: groups contribute nothing themselves, only their descendants. A leaf
		// is collected only when its out overload returns true, and the copy first gets huu called
		// with node.hvq().hut().
		if (node.__n5feceb66ffc86f38d952786c())
		{
			DrawingGroup group = (DrawingGroup)node;
			for (int i = 0; i < group.ChildCount(); i++)
			{
				CollectLeaves(group.GetChild(i), nodes);
			}
			return;
		}
		SceneNode copy;
		if (node.__n5feceb66ffc86f38d952786c(out copy))
		{
			copy.huu(node.hvq().hut());
			nodes.__n5feceb66ffc86f38d952786c(copy);
		}
	}

	internal SegmentList ToNodeList()
	{
		SegmentList segments = new SegmentList();
		CollectSegments(this, segments);
		return segments;
	}

	private static void CollectSegments(SceneNode node, SegmentList segments)
	{
		if (node.__n5feceb66ffc86f38d952786c())
		{
			DrawingGroup group = (DrawingGroup)node;
			for (int i = 0; i < group.ChildCount(); i++)
			{
				CollectSegments(group.GetChild(i), segments);
			}
			return;
		}
		// Same walk as CollectLeaves, but leaves pass through hvg and contribute hvs() instead of
		// a copy.
		if (node.hvg())
		{
			segments.AddSegment(node.hvs());
		}
	}

	private static bool Insert(SceneNode node, SceneNode target)
	{
		bool result = false;
		if (!node.hvj(target))
		{
			return result;
		}
		// For a non-group target, target is wrapped in a new group that receives node unless hvx
		// holds for their hvn values; true is returned either way.
		if (!target.__n5feceb66ffc86f38d952786c())
		{
			if (!GeometryHelper.hvx(node.hvn(), target.hvn()))
			{
				DrawingGroup wrapper = WrapInGroup(target);
				wrapper.AddChild(node);
			}
			return true;
		}
		DrawingGroup group = (DrawingGroup)target;
		// Changes go into these buffers instead of being applied in the loop, which would shift
		// child indices; only SetChild edits in place.
		NodeCollection removed = new NodeCollection();
		NodeCollection added = new NodeCollection();
		for (int i = 0; i < group.ChildCount(); i++)
		{
			RectangleF rectangleF = group.GetChild(i).hvm();
			// A child whose hvm rectangle is under 1 in either side, e.g. 0.5 by 20, is queued for
			// removal and skipped.
			if (rectangleF.Width < 1f || rectangleF.Height < 1f)
			{
				removed.__n5feceb66ffc86f38d952786c(group.GetChild(i));
				continue;
			}
			if (Insert(node, group.GetChild(i)))
			{
				result = true;
				// Once a child accepts the node, later children are not visited.
				break;
			}
			if (group.GetChild(i).hvj(node))
			{
				if (GeometryHelper.hvx(node.hvn(), group.hvn()))
				{
					removed.__n5feceb66ffc86f38d952786c(group.GetChild(i));
				}
				else
				{
					group.SetChild(i, node);
				}
				result = true;
				continue;
			}
			SplitRecursive(node, group.GetChild(i), added, removed);
		}
		// Additions are applied before removals, then redundant children are pruned; the node is
		// appended only if nothing took it and hvx fails for node and group.
		group.AddChildren(added);
		group.RemoveChildren(removed);
		RemoveRedundantChildren(group);
		if (!result && !GeometryHelper.hvx(node.hvn(), group.hvn()))
		{
			group.AddChild(node);
			result = true;
		}
		return result;
	}

	private static void RemoveRedundantChildren(DrawingGroup group)
	{
		// Walking backwards keeps RemoveChildAt from shifting children not yet checked.
		for (int num = group.ChildCount() - 1; num >= 0; num--)
		{
			if (GeometryHelper.hvx(group.hvn(), group.GetChild(num).hvn()))
			{
				group.RemoveChildAt(num);
			}
		}
	}

	private static void SplitRecursive(SceneNode node, SceneNode target, NodeCollection added, NodeCollection removed)
	{
		// Groups are split bottom-up: descendants first, with this group's own buffers applied,
		// then the group itself.
		if (target.__n5feceb66ffc86f38d952786c())
		{
			DrawingGroup group = (DrawingGroup)target;
			NodeCollection groupRemoved = new NodeCollection();
			NodeCollection groupAdded = new NodeCollection();
			for (int num = group.ChildCount() - 1; num >= 0; num--)
			{
				SplitRecursive(node, group.GetChild(num), groupAdded, groupRemoved);
			}
			group.AddChildren(groupAdded);
			group.RemoveChildren(groupRemoved);
		}
		Split(node, target, added, removed);
	}

	private static void Split(SceneNode node, SceneNode target, NodeCollection added, NodeCollection removed)
	{
		NodeCollection pieces = SceneNode.hvl(node, target);
		// Null from hvl leaves target alone; an empty result only removes it; otherwise the pieces
		// replace it in the caller's buffers.
		if (pieces != null)
		{
			if (pieces.__n5feceb66ffc86f38d952786c() == 0)
			{
				removed.__n5feceb66ffc86f38d952786c(target);
				return;
			}
			if (target.__n5feceb66ffc86f38d952786c())
			{
				AssignChildren(pieces, (DrawingGroup)target);
			}
			added.__n5feceb66ffc86f38d952786c(pieces);
			removed.__n5feceb66ffc86f38d952786c(target);
		}
	}

	private static void AssignChildren(NodeCollection pieces, DrawingGroup group)
	{
		// Each child goes to the first piece it passes hvj against; that piece is replaced in the
		// collection by a new group built from it that holds the child.
		for (int i = 0; i < group.ChildCount(); i++)
		{
			for (int j = 0; j < pieces.__n5feceb66ffc86f38d952786c(); j++)
			{
				if (group.GetChild(i).hvj(pieces.apho(j)))
				{
					DrawingGroup wrapper = new DrawingGroup(pieces.apho(j));
					pieces.__n5feceb66ffc86f38d952786c(j, wrapper);
					wrapper.AddChild(group.GetChild(i));
					break;
				}
			}
		}
	}

	private static DrawingGroup WrapInGroup(SceneNode node)
	{
		DrawingGroup group = new DrawingGroup(node);
		// The new group takes node's place under hvq() when hvi holds; node itself is not added to
		// it here.
		if (SceneNode.hvi(node.hvq(), null))
		{
			node.hvq().RemoveChild(node);
			node.hvq().AddChild(group);
		}
		return group;
	}

	private void AddChildren(NodeCollection nodes)
	{
		for (int i = 0; i < nodes.__n5feceb66ffc86f38d952786c(); i++)
		{
			AddChild(nodes.apho(i));
		}
	}

	private void RemoveChild(SceneNode node)
	{
		// ArrayList.Remove drops only the first matching entry and ignores absent ones.
		children.Remove(node);
	}

	private void RemoveChildAt(int index)
	{
		children.RemoveAt(index);
	}

	private void RemoveChildren(NodeCollection nodes)
	{
		for (int i = 0; i < nodes.__n5feceb66ffc86f38d952786c(); i++)
		{
			RemoveChild(nodes.apho(i));
		}
	}
}
