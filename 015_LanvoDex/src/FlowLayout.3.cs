/*
 * Turns a group of page elements into a tree of layout blocks and frames along one axis. When
 * enabled, elements run left to right; otherwise they run top to bottom. BuildLayout merges
 * aligned neighbours into containers first, then walks the sorted elements. It puts an invisible
 * separator frame in each positive gap and wraps or merges each element into a block that fills
 * the whole cross axis. The lastBlock field carries state between PlaceElement calls, so an
 * overlapping text line can join the block before it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowLayout : ElementContainer
{
	/// <summary>
	/// True picks the horizontal flow: elements are sorted by Left and gaps are measured along x.
	/// </summary>
	private bool enabled;

	private ElementGroup group;

	/// <summary>
	/// The block made by the latest PlaceElement call; a following text line that overlaps it
	/// horizontally is merged into it.
	/// </summary>
	private LayoutBlock lastBlock;

	internal FlowLayout(bool enabled)
	{
		this.enabled = enabled;
	}

	internal bool IsEnabled
	{
		get
		{
			return enabled;
		}
	}

	internal ElementGroup Group
	{
		get
		{
			return group;
		}
		set
		{
			group = value;
		}
	}

	internal LayoutBlock BuildLayout()
	{
		Normalize();
		// The root frame gets the opposite orientation flag to the child frames made in this
		// method.
		LayoutFrame frame = CreateFrame(GetBounds(), !IsEnabled);
		LayoutBlock block = new LayoutBlock(frame);
		MergeNested();
		RectangleF previous = RectangleF.Empty;
		ElementList sorted;
		if (IsEnabled)
		{
			sorted = base.GetSortedElements(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			sorted = base.GetSortedElements(PageElementSortDimensionEnum.Top, false);
		}
		foreach (ElementHolder holder in sorted)
		{
			// No gap is measured before the first element, because previous is still empty.
			if (previous != RectangleF.Empty)
			{
				float gap;
				if (IsEnabled)
				{
					RectangleF current = holder.GetElement().GetBounds();
					// With previous.Right = 100 and current.Left = 112, gap is 12, so a separator
					// 12 wide starts at x = 100 and spans the container's full height.
					gap = current.Left - previous.Right;
				}
				else
				{
					RectangleF current = holder.GetElement().GetBounds();
					gap = current.Top - previous.Bottom;
				}
				// Touching or overlapping elements get no separator.
				if (gap > 0f)
				{
					RectangleF gapBounds;
					if (IsEnabled)
					{
						gapBounds = new RectangleF(previous.Right, GetBounds().Top, gap, GetBounds().Height);
					}
					else
					{
						RectangleF bounds = GetBounds();
						gapBounds = new RectangleF(bounds.Left, previous.Bottom, GetBounds().Width, gap);
					}
					LayoutFrame gapFrame = CreateFrame(gapBounds, IsEnabled);
					gapFrame.SetSeparator(true);
					gapFrame.SetVisible(false);
					LayoutBlock gapBlock = new LayoutBlock(gapFrame);
					frame.AddChild(gapFrame);
					block.Add(gapBlock);
				}
			}
			previous = holder.GetElement().GetBounds();
			if (!(holder.GetElement() is LayoutBlock))
			{
				PlaceElement(holder, block, frame);
			}
			else
			{
				LayoutBlock child = (LayoutBlock)holder.GetElement();
				// A child whose separator flag matches the root frame's is wrapped in an invisible
				// frame; otherwise its own frame is attached directly.
				if (frame.IsSeparator() == child.GetFrame().IsSeparator())
				{
					block.Add(WrapBlock(child, frame));
				}
				else
				{
					block.Add(child);
					frame.AddChild(child.GetFrame());
				}
			}
		}
		block.SetAttributes(GetAttributes());
		return block;
	}

	private LayoutBlock WrapBlock(LayoutBlock inner, LayoutFrame parentFrame)
	{
		LayoutFrame frame = CreateFrame(inner.GetBounds(), IsEnabled);
		frame.SetVisible(false);
		LayoutBlock wrapper = new LayoutBlock(frame);
		parentFrame.AddChild(frame);
		wrapper.Add(inner);
		frame.AddChild(inner.GetFrame());
		return wrapper;
	}

	/// <summary>
	/// Runs before sorting in BuildLayout. Each non-block element that is also a container absorbs
	/// its aligned neighbours, which are then marked consumed.
	/// </summary>
	private void MergeNested()
	{
		ElementContainer container = null;
		foreach (ElementHolder holder in this)
		{
			if (holder.GetElement() is LayoutBlock)
			{
				continue;
			}
			ElementList neighbours;
			if (IsEnabled)
			{
				neighbours = CollectVertical(holder, 0.5f, 0f);
			}
			else
			{
				neighbours = CollectHorizontal(holder, 0f, 0.5f);
			}
			neighbours.SetItems(FilterAligned(holder, IsEnabled, neighbours));
			if (neighbours.IsEmpty())
			{
				continue;
			}
			// A holder with aligned neighbours is skipped if its element is not a container, so
			// those neighbours stay where they are.
			container = holder.GetElement() as ElementContainer;
			if (container == null)
			{
				continue;
			}
			foreach (ElementHolder neighbour in neighbours)
			{
				container.Add(neighbour.GetElement());
				neighbour.MarkConsumed();
			}
		}
	}

	private static ElementList FilterAligned(ElementHolder target, bool horizontal, ElementList candidates)
	{
		ElementList result = new ElementList();
		foreach (ElementHolder candidate in candidates)
		{
			bool aligned;
			if (horizontal)
			{
				aligned = GeometryHelper.IsHorizontallyAligned(candidate.GetElement(), target.GetElement());
			}
			else
			{
				aligned = GeometryHelper.IsVerticallyAligned(candidate.GetElement(), target.GetElement());
			}
			if (aligned)
			{
				result.Append(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches rect across the container on the cross axis. With the flow enabled, container Top
	/// 50 and Height 200, the rect (10,70,30,20) becomes (10,50,30,200).
	/// </summary>
	private RectangleF AdjustToBounds(RectangleF rect)
	{
		if (IsEnabled)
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
	/// Collects the text lines reachable from line, applies the group wrapper's result, sorts the
	/// group, and adds each element to target in that order.
	/// </summary>
	private void GroupLine(TextLine line, ElementContainer target)
	{
		ArrayList lines = ElementCollector.Collect(line, false);
		ElementGroup lineGroup = new ElementGroup();
		foreach (TextLine item in lines)
		{
			lineGroup.Add(item);
		}
		GroupWrapper wrapper = new GroupWrapper(lineGroup);
		lineGroup.Apply(wrapper.GetResult());
		ElementSorter.Sort(lineGroup);
		foreach (ElementHolder holder in lineGroup)
		{
			target.Add(holder.GetElement());
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Second is moved into first's vertical band, so only x-overlap counts: first at x 0..100
		// and second at x 90..150 give 10, and no overlap gives 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceElement(ElementHolder holder, LayoutBlock parent, LayoutFrame parentFrame)
	{
		if (lastBlock != null && holder.GetElement() is TextLine)
		{
			float overlap = HorizontalOverlap(lastBlock.GetBounds(), holder.GetElement().GetBounds());
			// Overlap must exceed one unit. The line's children then join the previous block and
			// no new frame is made.
			if (overlap > 1f)
			{
				foreach (ElementHolder child in holder.GetElement())
				{
					lastBlock.Add(child.GetElement());
				}
				return;
			}
		}
		RectangleF bounds = AdjustToBounds(holder.GetElement().GetBounds());
		LayoutFrame frame = CreateFrame(bounds, IsEnabled);
		frame.SetVisible(false);
		LayoutBlock block = new LayoutBlock(frame);
		parentFrame.AddChild(frame);
		if (holder.GetElement() is TextLine)
		{
			TextLine line = (TextLine)holder.GetElement();
			GroupLine(line, block);
		}
		else if (holder.GetElement() is FlowLayout)
		{
			// A nested FlowLayout is rebuilt as a new enabled layout that keeps its attributes,
			// and each of its text lines is grouped on the way in.
			FlowLayout nested = new FlowLayout(true);
			nested.SetAttributes(holder.GetElement().GetAttributes());
			foreach (ElementHolder child in holder.GetElement())
			{
				TextLine childLine = child.GetElement() as TextLine;
				if (childLine != null)
				{
					GroupLine(childLine, nested);
				}
				else
				{
					nested.Add(child.GetElement());
				}
				block.Add(nested);
			}
		}
		else
		{
			block.Add(holder.GetElement());
		}
		parent.Add(block);
		lastBlock = block;
	}

	private static LayoutFrame CreateFrame(RectangleF bounds, bool horizontal)
	{
		RectPart[] parts = new RectangleSplitter(bounds).GetParts();
		return new LayoutFrame(parts[3], parts[0], parts[1], parts[2], horizontal);
	}

	internal override void Render(RenderContext2 context)
	{
		base.Render(context);
		RenderContext.DrawBounds(context, GetBounds(), RenderContext.BoundsPen);
	}

	/// <summary>
	/// Returns true only when the flow is enabled and at least one element's scale is below 1.3.
	/// </summary>
	internal bool FitsBelowThreshold()
	{
		bool result = false;
		if (IsEnabled)
		{
			foreach (ElementHolder holder in this)
			{
				if (GeometryHelper.GetScale(holder.GetElement()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	internal bool HasLargeElement()
	{
		// When enabled, the result stays true unless some element's scale exceeds 1.3. An empty
		// enabled container gives true, and a scale of exactly 1.3 does not flip it.
		bool result = true;
		if (!IsEnabled)
		{
			result = false;
		}
		else
		{
			foreach (ElementHolder holder in this)
			{
				if (GeometryHelper.GetScale(holder.GetElement()) > 1.3f)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}
}
