/*
 * Static navigation helpers over a layout tree of spans, slots and tracks and the grid items
 * inside them. Most searches skip a slot whose segment range is hidden, or a span whose connector
 * range is hidden. FindSegmentOf descends from a span to the slot beneath it. CountLeadingMarkers
 * packs marker depth and hidden state into one signed number, which SkipToNextNode, IsRepeated and
 * HasAnyCount read. Sibling searches climb out of nested tracks before stepping sideways.
 */
using System;

internal class TreeWalker
{
	/// <summary>
	/// The search starts from trackRef's start item, or from the first item of the first target
	/// that has one. It returns the track ref of the first visible slot; a span counts only when
	/// its connector and its inner slot's segment are both visible.
	/// </summary>
	internal static TrackRef FindFirstSegment(TrackRef trackRef, GridTarget target)
	{
		GridItem item = ((trackRef != null) ? trackRef.GetStartItem() : FirstChildOf(target));
		if (item == null)
		{
			return null;
		}
		// A Node item is climbed from its track to the parent row, and any other item uses its
		// parent. The walk then goes through that element and its later siblings.
		for (LayoutElement element = ((item.Kind() == CellKind.Node) ? ((LayoutNode2)item).GetTrack().ParentRow() : item.GetParent()); element != null; element = element.GetNextSibling())
		{
			switch (element.Kind())
			{
			case NodeKind.Span:
			{
				GridSpan span = (GridSpan)element;
				if (!span.GetConnector().GetRange().IsHidden())
				{
					SlotNode spanSlot = FindSegmentOf(span);
					if (!spanSlot.GetSegment().GetRange().IsHidden())
					{
						return spanSlot.GetTrackRef();
					}
				}
				break;
			}
			case NodeKind.Slot:
			{
				SlotNode slot = (SlotNode)element;
				if (!slot.GetSegment().GetRange().IsHidden())
				{
					return slot.GetTrackRef();
				}
				break;
			}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null for terminal items. An empty field, or a node whose parent is not open, simply
	/// steps to GetNext.
	/// </summary>
	internal static GridItem SkipToNextNode(GridItem item)
	{
		if (item.IsTerminal())
		{
			return null;
		}
		if ((item.Kind() == CellKind.Field && !item.HasContent()) || (item.Kind() == CellKind.Node && !item.GetParent().IsOpen()))
		{
			return item.GetNext();
		}
		// Zero from CountLeadingMarkers means unmarked, so the container's next item is taken. A
		// negative value means a hidden connector and gives null. A positive value continues only
		// if the owning slot has a previous slot with the same segment range.
		int num = CountLeadingMarkers(item);
		if (num == 0)
		{
			return ((TrackRef)item).GetContainer().GetNextAfter(item);
		}
		if (num < 0)
		{
			return null;
		}
		// For a field, the owning slot is its parent; otherwise the slot is found from the
		// grandparent span.
		if (FindPreviousSibling((item.Kind() == CellKind.Field) ? ((SlotNode)item.GetParent()) : FindSegmentOf((GridSpan)item.GetParent().GetParent())) != null)
		{
			return item.GetNext();
		}
		return null;
	}

	/// <summary>
	/// Descends through first children until a kind other than Field, Node, Wrapper or Marker is
	/// reached. A Marker skips two levels in one step.
	/// </summary>
	internal static Leaf ResolveLeaf(GridItem item)
	{
		while (true)
		{
			switch (item.Kind())
			{
			case CellKind.Field:
			case CellKind.Node:
			case CellKind.Wrapper:
				item = item.GetFirstChild();
				break;
			case CellKind.Marker:
				item = item.GetFirstChild().GetFirstChild();
				break;
			default:
				return (Leaf)item;
			}
		}
	}

	/// <summary>
	/// Descends through first children, remembering the deepest Field or Node it passes and
	/// stepping over Marker and Wrapper. The first other kind ends the walk; the result is null if
	/// no Field or Node came before it.
	/// </summary>
	internal static TrackRef FindLastMarked(GridItem item)
	{
		GridItem marked = null;
		while (true)
		{
			switch (item.Kind())
			{
			case CellKind.Field:
			case CellKind.Node:
				marked = item;
				break;
			case CellKind.Marker:
			case CellKind.Wrapper:
				break;
			default:
				return (TrackRef)marked;
			}
			item = item.GetFirstChild();
		}
	}

	/// <summary>
	/// Follows span, then first track, then first cell's content, until a Slot appears. Each
	/// non-slot element on the way is cast to GridSpan.
	/// </summary>
	internal static SlotNode FindSegmentOf(GridSpan span)
	{
		for (LayoutElement element = span; element != null; element = ((GridSpan)element).GetFirstTrack().FirstChildAsCell().GetContent())
		{
			if (element.Kind() == NodeKind.Slot)
			{
				return (SlotNode)element;
			}
		}
		return null;
	}

	/// <summary>
	/// Skips targets with no first item along the GetNextTarget chain, and returns null when none
	/// has one.
	/// </summary>
	internal static GridItem FirstChildOf(GridTarget target)
	{
		for (; target != null && target.GetFirstItem() == null; target = target.GetNextTarget())
		{
		}
		if (target != null)
		{
			return target.GetFirstItem();
		}
		return null;
	}

	/// <summary>
	/// True only for positive codes, whereas HasAnyCount also accepts the negative hidden-connector
	/// codes.
	/// </summary>
	internal static bool IsRepeated(GridItem item)
	{
		return CountLeadingMarkers(item) >= 1;
	}

	internal static bool HasAnyCount(GridItem item)
	{
		return CountLeadingMarkers(item) != 0;
	}

	/// <summary>
	/// Uses the same visibility test as FindFirstSegment, but reads the ranges through each
	/// element's annotation.
	/// </summary>
	internal static LayoutElement FindNextRelevant(LayoutElement start)
	{
		for (LayoutElement element = start; element != null; element = element.GetNextSibling())
		{
			NodeKind kind = element.Kind();
			if (kind != NodeKind.Span)
			{
				if (kind == NodeKind.Slot && !((AnnotatedSegment)element.GetAnnotation()).GetRange().IsHidden())
				{
					return element;
				}
			}
			else if (!((AnnotatedConnector)element.GetAnnotation()).GetRange().IsHidden() && !FindSegmentOf((GridSpan)element).GetSegment().GetRange().IsHidden())
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// A value is spanning if it is a Token reporting IsSpanning, or a span whose first track's
	/// owner container starts with a Marker. Spanning values give Value4 when the annotation is
	/// set, and Value2 otherwise. Any other value is cast to Sequence2.
	/// </summary>
	internal static Choice348 Classify(object value)
	{
		Annotation annotation = Annotation.GetFor(value);
		bool flag = ((value is Token token) ? token.IsSpanning() : ((value is GridSpan span) && span.GetFirstTrack().OwnerContainer().GetFirstChild()
			.Kind() == CellKind.Marker));
		if (flag)
		{
			if (annotation.IsSet())
			{
				return Choice348.Value4;
			}
			return Choice348.Value2;
		}
		if (annotation.IsSet() && !HasHiddenAncestor((Sequence2)value))
		{
			return Choice348.Value3;
		}
		return Choice348.Value1;
	}

	/// <summary>
	/// Walks every ancestor, keeping the last Span and the last Slot met, which are the outermost
	/// of each. It reports hidden if that slot's segment or that span's connector is hidden.
	/// </summary>
	private static bool HasHiddenAncestor(Sequence2 sequence)
	{
		GridSpan span = null;
		SlotNode slot = null;
		for (LayoutElement element = sequence.GetParent(); element != null; element = element.GetParent())
		{
			switch (element.Kind())
			{
			case NodeKind.Span:
				span = (GridSpan)element;
				break;
			case NodeKind.Slot:
				slot = (SlotNode)element;
				break;
			}
		}
		bool result = false;
		if (slot != null)
		{
			result = slot.GetSegment().GetRange().IsHidden();
		}
		if (span != null)
		{
			result = result || span.GetConnector().GetRange().IsHidden();
		}
		return result;
	}

	/// <summary>
	/// Steps back to the first slot of the run that shares this segment range. If that slot sits in
	/// a track, the boundary is the first child of the enclosing connector's first track.
	/// GetNextBoundary mirrors this with last children.
	/// </summary>
	internal static GridItem GetPreviousBoundary(SlotNode slot)
	{
		SlotNode last = slot;
		for (SlotNode current = slot; current != null; current = FindPreviousSibling(current))
		{
			last = current;
		}
		if (last.GetParent().Kind() == NodeKind.Track)
		{
			return FindEnclosingConnector(last).GetFirstTrack().GetFirstChild();
		}
		return last.GetFirstChild();
	}

	internal static GridItem GetNextBoundary(SlotNode slot)
	{
		SlotNode last = slot;
		for (SlotNode current = slot; current != null; current = FindNextSibling(current))
		{
			last = current;
		}
		if (last.GetParent().Kind() == NodeKind.Track)
		{
			return FindEnclosingConnector(last).GetLastTrack().GetLastChild();
		}
		return last.GetLastChild();
	}

	/// <summary>
	/// A slot nested in tracks is first lifted: two levels per track parent, then one more. The
	/// neighbour, or the slot under it if it is a span, counts only when its segment range passes
	/// the != comparison.
	/// </summary>
	internal static SlotNode FindNextSibling(SlotNode slot)
	{
		LayoutElement element = slot;
		if (element.GetParent().Kind() == NodeKind.Track)
		{
			for (; element.GetParent().Kind() == NodeKind.Track; element = element.GetParent().GetParent())
			{
			}
			element = element.GetParent();
		}
		if (element.GetNextSibling() == null)
		{
			return null;
		}
		SlotNode next = ((!(element.GetNextSibling() is SlotNode)) ? FindSegmentOf((GridSpan)element.GetNextSibling()) : ((SlotNode)element.GetNextSibling()));
		if (next.GetSegment().GetRange() != slot.GetSegment().GetRange())
		{
			return null;
		}
		return next;
	}

	internal static SlotNode FindPreviousSibling(SlotNode slot)
	{
		LayoutElement element = slot;
		if (element.GetParent().Kind() == NodeKind.Track)
		{
			for (; element.GetParent().Kind() == NodeKind.Track; element = element.GetParent().GetParent())
			{
			}
			element = element.GetParent();
		}
		if (element.GetPreviousSibling() == null)
		{
			return null;
		}
		SlotNode previous = ((!(element.GetPreviousSibling() is SlotNode)) ? FindSegmentOf((GridSpan)element.GetPreviousSibling()) : ((SlotNode)element.GetPreviousSibling()));
		if (previous.GetSegment().GetRange() != slot.GetSegment().GetRange())
		{
			return null;
		}
		return previous;
	}

	/// <summary>
	/// Returns the nearest Span, starting with start itself, whose parent is not a GridTrack.
	/// </summary>
	internal static GridSpan FindEnclosingConnector(LayoutElement start)
	{
		for (LayoutElement element = start; element != null; element = element.GetParent())
		{
			if (element.Kind() == NodeKind.Span && !(element.GetParent() is GridTrack))
			{
				return (GridSpan)element;
			}
		}
		return null;
	}

	/// <summary>
	/// A field gives 1 when it has no Marker ancestor and its slot's segment is hidden, and 0
	/// otherwise. Kinds other than Field and Node give 0.
	/// </summary>
	internal static int CountLeadingMarkers(GridItem item)
	{
		CellKind kind = item.Kind();
		if (kind != CellKind.Node)
		{
			if (kind == CellKind.Field)
			{
				TextField field = (TextField)item;
				if (field.FindAncestor(CellKind.Marker) == null && field.GetSlot().GetSegment().GetRange().IsHidden())
				{
					return 1;
				}
				return 0;
			}
			return 0;
		}
		LayoutNode2 node = (LayoutNode2)item;
		// num counts consecutive Marker first children, moving down two levels per step. With a
		// hidden connector the result is -1-num; for example, two markers give -3, so every hidden
		// connector yields a negative value.
		int num = 0;
		for (GridItem current = node; current != null; current = current.GetFirstChild().GetFirstChild())
		{
			if (current.GetFirstChild().Kind() != CellKind.Marker)
			{
				break;
			}
			num++;
		}
		if (node.GetTrack().ParentRow().GetConnector().GetRange().IsHidden())
		{
			return -1 - num;
		}
		// When the connector is visible, only an unmarked node in a hidden segment gives 1.
		if (num == 0 && FindSegmentOf(node.GetTrack().ParentRow()).GetSegment().GetRange().IsHidden())
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Value4 results are always expandable; other results are expandable only when the item has no
	/// Anchor ancestor.
	/// </summary>
	internal static bool IsExpandable(Result result)
	{
		if (result.GetChoice() != Choice348.Value4)
		{
			return result.GetItem().FindAncestor(CellKind.Anchor) == null;
		}
		return true;
	}

	/// <summary>
	/// Scans forward for the next TextField in the same group; the scan stops at a non-TextField,
	/// because 'as' yields null. The result is the smaller of the field's depth and that match's
	/// level; for example, depth 3 and level 1 give 1.
	/// </summary>
	internal static int GetCommonDepth(TextField field)
	{
		TextField match = field;
		do
		{
			match = match.GetNext() as TextField;
		}
		while (match != null && field.GetGroup() != match.GetGroup());
		int num = field.GetDepth();
		if (match != null && match.GetLevel() < num)
		{
			return match.GetLevel();
		}
		return num;
	}

	/// <summary>
	/// Marks the children, recursively, before the item itself. A Wrapper item and everything under
	/// it stay unmarked.
	/// </summary>
	internal static void MarkSubtree(GridItem item)
	{
		if (item.Kind() != CellKind.Wrapper)
		{
			GridTarget target = item as GridTarget;
			if (target != null)
			{
				for (GridItem child = target.GetFirstItem(); child != null; child = child.GetNextSibling())
				{
					MarkSubtree(child);
				}
			}
			item.SetMarked(true);
		}
	}
}
