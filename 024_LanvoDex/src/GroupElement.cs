/*
 * Keeps a tree of drawable elements, where each group holds an ordered list of children and draws
 * itself before them. Flatten and CollectValues walk the tree depth-first and gather data from the
 * leaves only. ContainsElement places a new element into the tree by color and containment: it
 * descends into the first child that takes it, cuts children it only partly covers into pieces,
 * and drops degenerate or same-colored children. Add is the only path that sets a child's parent
 * link.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class GroupElement : Element2
{
	private readonly ArrayList elements = new ArrayList();

	internal GroupElement(ChartPath A_0) : base(A_0)
	{
	}

	internal GroupElement(Element2 A_0) : base(A_0)
	{
	}

	internal override void Draw(Graphics A_0, PointF A_1)
	{
		base.Draw(A_0, A_1);
		for (int i = 0; i < Count; i++)
		{
			this[i].Draw(A_0, A_1);
		}
	}

	internal Element2 this[int A_0]
	{
		get
		{
			// Only the upper bound is checked here, so a negative index goes on to the ArrayList,
			// which throws its own exception.
			if (A_0 < elements.Count)
			{
				return (Element2)elements[A_0];
			}
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
		}
		set
		{
			if (A_0 < elements.Count)
			{
				elements[A_0] = value;
				return;
			}
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
		}
	}

	internal bool ContainsElement(Element2 A_0)
	{
		return Insert(A_0, this);
	}

	internal ElementList2 Flatten()
	{
		ElementList2 list = new ElementList2();
		Flatten(this, list);
		return list;
	}

	internal static void Flatten(Element2 A_0, ElementList2 A_1)
	{
		if (A_0.IsGroup)
		{
			GroupElement group = (GroupElement)A_0;
			for (int i = 0; i < group.Count; i++)
			{
				Flatten(group[i], A_1);
			}
			return;
		}
		Element2 element;
		if (A_0.TryGetElement(out element))
		{
			// The gathered leaf takes the layer of the original element's parent group.
			element.SetLayer(A_0.GetParent().GetLayer());
			A_1.Add(element);
		}
	}

	internal SegmentList CollectValues()
	{
		SegmentList segments = new SegmentList();
		CollectValues(this, segments);
		return segments;
	}

	private static void CollectValues(Element2 A_0, SegmentList A_1)
	{
		if (A_0.IsGroup)
		{
			GroupElement group = (GroupElement)A_0;
			for (int i = 0; i < group.Count; i++)
			{
				CollectValues(group[i], A_1);
			}
			return;
		}
		if (A_0.HasSegment())
		{
			A_1.AddSegment(A_0.GetSegment());
		}
	}

	private static bool Insert(Element2 A_0, Element2 A_1)
	{
		bool result = false;
		if (!A_0.IsInside(A_1))
		{
			return result;
		}
		if (!A_1.IsGroup)
		{
			// When the target is a leaf of a different color, the leaf is swapped in its parent
			// for a new group and the new element goes under that group. When the colors are near,
			// no change is made, yet the element still counts as placed.
			if (!DrawingUtils.ColorsNear(A_0.GetColor(), A_1.GetColor()))
			{
				GroupElement wrapper = WrapInGroup(A_1);
				wrapper.Add(A_0);
			}
			return true;
		}
		GroupElement group = (GroupElement)A_1;
		ElementList2 removed = new ElementList2();
		ElementList2 added = new ElementList2();
		for (int i = 0; i < group.Count; i++)
		{
			RectangleF bounds = group[i].GetBounds();
			// Children less than one unit wide or tall are queued for removal.
			if (bounds.Width < 1f || group[i].GetBounds().Height < 1f)
			{
				removed.Add(group[i]);
				continue;
			}
			// The first child that takes the element ends the loop, but the additions and removals
			// already queued are still applied below.
			if (Insert(A_0, group[i]))
			{
				result = true;
				break;
			}
			if (!group[i].IsInside(A_0))
			{
				Split(A_0, group[i], added, removed);
				continue;
			}
			// A child lying wholly inside the element is dropped if the element matches the
			// group's color. Otherwise the element takes the child's slot.
			if (DrawingUtils.ColorsNear(A_0.GetColor(), group.GetColor()))
			{
				removed.Add(group[i]);
			}
			else
			{
				group[i] = A_0;
			}
			result = true;
		}
		// Additions and removals are held until after the loop so its indexes stay valid.
		group.AddRange(added);
		group.RemoveRange(removed);
		Prune(group);
		// Nothing took the element, so it becomes a direct child unless it matches the group's
		// color.
		if (!result && !DrawingUtils.ColorsNear(A_0.GetColor(), group.GetColor()))
		{
			group.Add(A_0);
			result = true;
		}
		return result;
	}

	private static void Prune(GroupElement A_0)
	{
		// The loop runs from the end so that RemoveAt does not shift children not yet visited.
		for (int i = A_0.Count - 1; i >= 0; i--)
		{
			if (DrawingUtils.ColorsNear(A_0.GetColor(), A_0[i].GetColor()))
			{
				A_0.RemoveAt(i);
			}
		}
	}

	private static void Split(Element2 A_0, Element2 A_1, ElementList2 A_2, ElementList2 A_3)
	{
		if (!A_1.IsGroup)
		{
			Overlap(A_0, A_1, A_2, A_3);
			return;
		}
		GroupElement group = (GroupElement)A_1;
		ElementList2 removed = new ElementList2();
		ElementList2 added = new ElementList2();
		// Nested children are cut first, then the group itself is cut below.
		for (int i = group.Count - 1; i >= 0; i--)
		{
			Split(A_0, group[i], added, removed);
		}
		group.AddRange(added);
		group.RemoveRange(removed);
		Overlap(A_0, A_1, A_2, A_3);
	}

	private static void Overlap(Element2 A_0, Element2 A_1, ElementList2 A_2, ElementList2 A_3)
	{
		ElementList2 pieces = Element2.ComputeOverlap(A_0, A_1);
		// A null result leaves the target as it is. An empty list removes it and adds no pieces.
		if (pieces == null)
		{
			return;
		}
		if (pieces.Count() == 0)
		{
			A_3.Add(A_1);
			return;
		}
		if (A_1.IsGroup)
		{
			Regroup(pieces, (GroupElement)A_1);
		}
		A_2.AddRange(pieces);
		A_3.Add(A_1);
	}

	private static void Regroup(ElementList2 A_0, GroupElement A_1)
	{
		for (int i = 0; i < A_1.Count; i++)
		{
			for (int j = 0; j < A_0.Count(); j++)
			{
				// Each old child moves under the first piece that contains it, and that piece is
				// replaced by a group built from it.
				if (A_1[i].IsInside(A_0.Get(j)))
				{
					GroupElement group = new GroupElement(A_0.Get(j));
					A_0.Set(j, group);
					group.Add(A_1[i]);
					break;
				}
			}
		}
	}

	private static GroupElement WrapInGroup(Element2 A_0)
	{
		GroupElement group = new GroupElement(A_0);
		if (Element2.NotEqual(A_0.GetParent(), null))
		{
			// Remove leaves the parent link in place, so the next call still reaches the old
			// parent.
			A_0.GetParent().Remove(A_0);
			A_0.GetParent().Add(group);
		}
		return group;
	}

	private void Add(Element2 A_0)
	{
		elements.Add(A_0);
		A_0.SetParent(this);
	}

	private void AddRange(ElementList2 A_0)
	{
		for (int i = 0; i < A_0.Count(); i++)
		{
			Add(A_0.Get(i));
		}
	}

	private void Remove(Element2 A_0)
	{
		elements.Remove(A_0);
	}

	private void RemoveAt(int A_0)
	{
		elements.RemoveAt(A_0);
	}

	private void RemoveRange(ElementList2 A_0)
	{
		for (int i = 0; i < A_0.Count(); i++)
		{
			Remove(A_0.Get(i));
		}
	}

	internal override bool IsGroup
	{
		get
		{
			return true;
		}
	}

	internal int Count
	{
		get
		{
			return elements.Count;
		}
	}
}
