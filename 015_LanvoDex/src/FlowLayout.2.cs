/*
 * Converts the elements of a layout region into a tree of boxes. LayoutElements first lets
 * MergeNeighbors move aligned neighbors into their layout containers. It then walks the elements
 * in order along the flow axis, adding spacer boxes for gaps and giving each element a box through
 * AddLocation or Wrap. The flow mode decides the axis in every step: true sorts by left edge and
 * measures horizontal gaps, false sorts by top edge and measures vertical gaps. AddLocation keeps
 * its last container in lastBox, so a following paragraph that overlaps it horizontally joins that
 * container.
 */
using System.Collections;
using System.Drawing;

internal partial class FlowLayout : LayoutContainer
{
	/// <summary>
	/// True selects horizontal flow along X, false vertical flow along Y.
	/// </summary>
	internal FlowLayout(bool mode)
	{
		flowMode = mode;
	}

	internal BoxContainer LayoutElements()
	{
		Prepare();
		// The root box runs across the flow axis, while the spacer and element boxes made below
		// use the flow mode itself.
		ElementBox rootBox = CreateBox(GetBounds(), !GetFlowMode());
		BoxContainer result = new BoxContainer(rootBox);
		// Runs before sorting, so the walk below sees the elements after neighbors have been moved
		// into their containers.
		MergeNeighbors();
		RectangleF previousBounds = RectangleF.Empty;
		ElementSelection sorted;
		if (GetFlowMode())
		{
			sorted = SelectSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			sorted = SelectSorted(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		}
		foreach (ElementLocation location in sorted)
		{
			// The first element has no predecessor, so no spacer comes before it.
			if (previousBounds != RectangleF.Empty)
			{
				float gap;
				if (GetFlowMode())
				{
					RectangleF bounds = location.GetElement().GetBounds();
					gap = bounds.Left - previousBounds.Right;
				}
				else
				{
					RectangleF bounds = location.GetElement().GetBounds();
					gap = bounds.Top - previousBounds.Bottom;
				}
				// Only a positive gap makes a spacer. For example, in flow mode a previous right
				// edge of 40 and a next left edge of 55 give a gap of 15.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (GetFlowMode())
					{
						// The spacer covers the gap on the flow axis and the container's full
						// extent on the other axis, for example X 40 to 55 over the whole height.
						gapBounds = new RectangleF(previousBounds.Right, GetBounds().Top, gap, GetBounds().Height);
					}
					else
					{
						gapBounds = new RectangleF(GetBounds().Left, previousBounds.Bottom, GetBounds().Width, gap);
					}
					ElementBox spacerBox = CreateBox(gapBounds, GetFlowMode());
					spacerBox.SetSpacer(true);
					spacerBox.SetFixed(false);
					BoxContainer spacer = new BoxContainer(spacerBox);
					rootBox.AddChild(spacerBox);
					result.AddItem(spacer);
				}
			}
			previousBounds = location.GetElement().GetBounds();
			if (!(location.GetElement() is BoxContainer))
			{
				AddLocation(location, result, rootBox);
			}
			else
			{
				BoxContainer child = (BoxContainer)location.GetElement();
				// A child box with the same orientation as the root gets an extra box from Wrap. A
				// child with the crossing orientation is attached directly.
				if (rootBox.IsHorizontal() == child.GetBox().IsHorizontal())
				{
					result.AddItem(Wrap(child, rootBox));
				}
				else
				{
					result.AddItem(child);
					rootBox.AddChild(child.GetBox());
				}
			}
		}
		result.SetDirection(GetDirection());
		return result;
	}

	/// <summary>
	/// Wraps the container in a new non-fixed box of its own bounds and links that box into both
	/// the box tree and the container tree.
	/// </summary>
	private BoxContainer Wrap(BoxContainer container, ElementBox parentBox)
	{
		ElementBox box = CreateBox(container.GetBounds(), GetFlowMode());
		box.SetFixed(false);
		BoxContainer wrapper = new BoxContainer(box);
		parentBox.AddChild(box);
		wrapper.AddItem(container);
		box.AddChild(container.GetBox());
		return wrapper;
	}

	/// <summary>
	/// Neighbors are merged only into elements that are themselves LayoutContainers; neighbors of
	/// any other element stay where they are.
	/// </summary>
	private void MergeNeighbors()
	{
		foreach (ElementLocation location in this)
		{
			if (location.GetElement() is BoxContainer)
			{
				continue;
			}
			ElementSelection neighbors;
			if (GetFlowMode())
			{
				neighbors = GetHorizontalNeighbors(location, 0.5f, 0f);
			}
			else
			{
				neighbors = GetVerticalNeighbors(location, 0f, 0.5f);
			}
			neighbors.Replace(FilterAligned(location, GetFlowMode(), neighbors));
			if (neighbors.IsEmpty())
			{
				continue;
			}
			LayoutContainer target = location.GetElement() as LayoutContainer;
			if (target == null)
			{
				continue;
			}
			foreach (ElementLocation neighbor in neighbors)
			{
				target.Add(neighbor.GetElement());
				neighbor.Detach();
			}
		}
	}

	/// <summary>
	/// Keeps, in their original order, the candidates that GeometryHelper places in the same row or
	/// column as the element.
	/// </summary>
	private static ElementSelection FilterAligned(ElementLocation location, bool horizontal, ElementSelection candidates)
	{
		ElementSelection result = new ElementSelection();
		foreach (ElementLocation candidate in candidates)
		{
			bool aligned;
			if (horizontal)
			{
				aligned = GeometryHelper.ContainsInRow(candidate.GetElement(), location.GetElement());
			}
			else
			{
				aligned = GeometryHelper.ContainsInColumn(candidate.GetElement(), location.GetElement());
			}
			if (aligned)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Keeps the flow-axis extent and stretches the rect across the container. Example: with
	/// container (0,0,100,50) in flow mode, rect (10,20,30,10) becomes (10,0,30,50).
	/// </summary>
	private RectangleF AlignToBounds(RectangleF rect)
	{
		if (GetFlowMode())
		{
			rect.Height = GetBounds().Height;
			rect.Location = new PointF(rect.Location.X, GetBounds().Location.Y);
		}
		else
		{
			rect.Width = GetBounds().Width;
			rect.Location = new PointF(GetBounds().Location.X, rect.Location.Y);
		}
		return rect;
	}

	/// <summary>
	/// Lines get locations from an ElementWrapper so that ElementSorter can order them before they
	/// are added to target.
	/// </summary>
	private void AddParagraphLines(ParagraphElement paragraph, LayoutContainer target)
	{
		ArrayList lines = ElementHelper.GetLines(paragraph, false);
		ElementList list = new ElementList();
		foreach (ParagraphElement line in lines)
		{
			list.AddItem(line);
		}
		ElementWrapper wrapper = new ElementWrapper(list);
		list.SetLocations(wrapper.GetLocations());
		ElementSorter.Sort(list);
		foreach (ElementLocation location in list)
		{
			target.Add(location.GetElement());
		}
	}

	/// <summary>
	/// Overlap of the X ranges, ignoring Y. Example: 0..100 and 80..150 give 20, and disjoint
	/// ranges give 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddLocation(ElementLocation location, BoxContainer parent, ElementBox parentBox)
	{
		if (lastBox != null && location.GetElement() is ParagraphElement)
		{
			float overlap = HorizontalOverlap(lastBox.GetBounds(), location.GetElement().GetBounds());
			// If a paragraph overlaps the previous container by more than one unit, its children
			// go into lastBox and no new box is made.
			if (overlap > 1f)
			{
				foreach (ElementLocation child in location.GetElement())
				{
					lastBox.Add(child.GetElement());
				}
				return;
			}
		}
		RectangleF bounds = AlignToBounds(location.GetElement().GetBounds());
		ElementBox box = CreateBox(bounds, GetFlowMode());
		box.SetFixed(false);
		BoxContainer container = new BoxContainer(box);
		parentBox.AddChild(box);
		if (location.GetElement() is ParagraphElement)
		{
			AddParagraphLines((ParagraphElement)location.GetElement(), container);
		}
		else if (location.GetElement() is FlowLayout)
		{
			// A nested FlowLayout is rebuilt as a horizontal-flow layout with the same direction,
			// with its paragraphs split into lines.
			FlowLayout nested = new FlowLayout(true);
			nested.SetDirection(location.GetElement().GetDirection());
			foreach (ElementLocation child in location.GetElement())
			{
				ParagraphElement paragraph = child.GetElement() as ParagraphElement;
				if (paragraph != null)
				{
					AddParagraphLines(paragraph, nested);
				}
				else
				{
					nested.Add(child.GetElement());
				}
				container.AddItem(nested);
			}
		}
		else
		{
			container.Add(location.GetElement());
		}
		parent.AddItem(container);
		// Remembered so that the next overlapping paragraph can be merged into it.
		lastBox = container;
	}

	private static ElementBox CreateBox(RectangleF bounds, bool horizontal)
	{
		BoxSide[] sides = new RectangleConverter(bounds).GetSides();
		return new ElementBox(sides[3], sides[0], sides[1], sides[2], horizontal);
	}

	internal bool GetFlowMode()
	{
		return flowMode;
	}

	internal override void ApplyLayout(FlowVisitor visitor)
	{
		base.ApplyLayout(visitor);
		Renderer.DrawBounds(visitor, GetBounds(), Renderer.FlowLayoutStyle);
	}

	/// <summary>
	/// Only flow-mode layouts can be compact: this is true when any element's aspect ratio is below
	/// 1.3, and false when the layout is empty.
	/// </summary>
	internal bool IsCompact()
	{
		bool result = false;
		if (!GetFlowMode())
		{
			return result;
		}
		foreach (ElementLocation location in this)
		{
			if (GeometryHelper.GetAspectRatio(location.GetElement()) < 1.3f)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// An empty flow-mode layout counts as expanded, and a ratio of exactly 1.3 does not stop a
	/// layout from being expanded.
	/// </summary>
	internal bool IsExpanded()
	{
		if (!GetFlowMode())
		{
			return false;
		}
		bool result = true;
		foreach (ElementLocation location in this)
		{
			if (GeometryHelper.GetAspectRatio(location.GetElement()) > 1.3f)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	internal ElementList GetItemList()
	{
		return itemList;
	}

	internal void SetItemList(ElementList list)
	{
		itemList = list;
	}
}
