/*
 * Turns a group of page elements into a tree of LayoutBlock and Frame objects laid out along one
 * axis: left to right when wrapped, top to bottom otherwise. BuildLayout runs layout and then
 * MergeNested, and walks the elements in axis order. Between elements it inserts borderless spacer
 * frames for positive gaps, and it gives each element its own frame stretched across the cross
 * axis. PlaceElement keeps lastBlock between calls, so a ColumnLayout that overlaps the previous
 * block horizontally is folded into that block instead of getting a frame. The aspect-ratio
 * helpers answer shape questions only for wrapped layouts.
 */
using System.Collections;
using System.Drawing;

internal partial class ElementLayout : PageElementGroup
{
	internal ElementLayout(bool wrapped)
	{
		isWrapped = wrapped;
	}

	/// <summary>
	/// The root frame is horizontal exactly when the layout is not wrapped, and spacers and element
	/// frames are added to it in sorted order.
	/// </summary>
	internal LayoutBlock BuildLayout()
	{
		LayoutAll();
		Frame frame = CreateFrame(Bounds(), !IsWrapped());
		LayoutBlock block = new LayoutBlock(frame);
		MergeNested();
		// Empty means no element has been seen yet, so no gap is measured before the first one.
		RectangleF previous = RectangleF.Empty;
		ElementBoxList rows = IsWrapped()
			? BuildRows(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: BuildRows(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (ElementBox box in rows)
		{
			if (previous != RectangleF.Empty)
			{
				// For example, a previous Right of 100 and a next Left of 130 give a 30-wide
				// spacer, while touching or overlapping elements give zero or less and add
				// nothing.
				float gap = IsWrapped()
					? box.Element().Bounds().Left - previous.Right
					: box.Element().Bounds().Top - previous.Bottom;
				if (gap > 0f)
				{
					// The spacer spans the whole layout on the cross axis.
					RectangleF gapBounds = IsWrapped()
						? new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height)
						: new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
					Frame gapFrame = CreateFrame(gapBounds, IsWrapped());
					gapFrame.IsSpacer(true);
					gapFrame.HasBorder(false);
					LayoutBlock gapBlock = new LayoutBlock(gapFrame);
					frame.AddChild(gapFrame);
					block.AddElement(gapBlock);
				}
			}
			previous = box.Element().Bounds();
			// A nested block whose frame has the same orientation as the parent goes inside a
			// borderless wrapper, and any other nested block attaches its own frame directly.
			LayoutBlock nested = box.Element() as LayoutBlock;
			if (nested == null)
			{
				PlaceElement(box, block, frame);
			}
			else if (frame.Horizontal() == nested.Frame().Horizontal())
			{
				block.AddElement(WrapBlock(nested, frame));
			}
			else
			{
				block.AddElement(nested);
				frame.AddChild(nested.Frame());
			}
		}
		block.Tag(Tag());
		return block;
	}

	/// <summary>
	/// The wrapper copies the nested block's bounds and sits between the parent frame and the
	/// nested frame.
	/// </summary>
	private LayoutBlock WrapBlock(LayoutBlock nested, Frame parentFrame)
	{
		Frame wrapperFrame = CreateFrame(nested.Bounds(), IsWrapped());
		wrapperFrame.HasBorder(false);
		LayoutBlock wrapper = new LayoutBlock(wrapperFrame);
		parentFrame.AddChild(wrapperFrame);
		wrapper.AddElement(nested);
		wrapperFrame.AddChild(nested.Frame());
		return wrapper;
	}

	/// <summary>
	/// For each element that is not a block, this takes the candidates from FlowRight or
	/// FlowCenterClipped and keeps those sharing its column or row. If the element is a
	/// PageElementGroup, it moves them into it and detaches them here.
	/// </summary>
	private void MergeNested()
	{
		foreach (ElementBox box in this)
		{
			if (box.Element() is LayoutBlock)
			{
				continue;
			}
			ElementBoxList covered = IsWrapped() ? FlowRight(box, 0.5f, 0f) : FlowCenterClipped(box, 0f, 0.5f);
			covered.Retain(SelectCovered(box, IsWrapped(), covered));
			if (covered.IsEmpty())
			{
				continue;
			}
			PageElementGroup group = box.Element() as PageElementGroup;
			if (group == null)
			{
				continue;
			}
			foreach (ElementBox item in covered)
			{
				group.AddElement(item.Element());
				item.Detach();
			}
		}
	}

	/// <summary>
	/// Tests column overlap when wrapped and row overlap otherwise, and keeps the candidates in
	/// their input order.
	/// </summary>
	private static ElementBoxList SelectCovered(ElementBox owner, bool wrapped, ElementBoxList candidates)
	{
		ElementBoxList result = new ElementBoxList();
		foreach (ElementBox candidate in candidates)
		{
			bool isCovered = wrapped
				? GeometryHelper.OverlapsColumn(candidate.Element().Bounds(), owner.Element().Bounds())
				: GeometryHelper.OverlapsRow(candidate.Element().Bounds(), owner.Element().Bounds());
			if (isCovered)
			{
				result.Add(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// For example, with layout bounds (0,0,500,800), an unwrapped rect (10,20,30,40) becomes
	/// (0,20,500,40).
	/// </summary>
	private RectangleF StretchToBounds(RectangleF rect)
	{
		if (IsWrapped())
		{
			rect.Height = Bounds().Height;
			rect.Location = new PointF(rect.Location.X, Bounds().Location.Y);
			return rect;
		}
		rect.Width = Bounds().Width;
		rect.Location = new PointF(Bounds().Location.X, rect.Location.Y);
		return rect;
	}

	/// <summary>
	/// Flattens the columns, arranges them inside a list sized by NodeWrapper, then hands each
	/// arranged element to the target.
	/// </summary>
	private void AddColumns(ColumnLayout columns, PageElementGroup target)
	{
		ArrayList flattened = ItemFlattener.Flatten(columns, false);
		ChildList2 list = new ChildList2();
		foreach (ColumnLayout column in flattened)
		{
			list.AddElement(column);
		}
		NodeWrapper wrapper = new NodeWrapper(list);
		list.Bounds(wrapper.Bounds());
		Arranger.Arrange(list);
		foreach (ElementBox box in list)
		{
			target.AddElement(box.Element());
		}
	}

	/// <summary>
	/// Gives the horizontal overlap length, so X 0–100 against X 80–150 yields 20, and with no
	/// overlap the result is 0.
	/// </summary>
	private static float Overlap(RectangleF first, RectangleF second)
	{
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceElement(ElementBox box, LayoutBlock parent, Frame parentFrame)
	{
		// A column overlapping the last block by more than 1 unit gives its children to that block
		// and returns early, leaving lastBlock unchanged.
		if (lastBlock != null && box.Element() is ColumnLayout)
		{
			float overlap = Overlap(lastBlock.Bounds(), box.Element().Bounds());
			if (overlap > 1f)
			{
				foreach (ElementBox child in box.Element())
				{
					lastBlock.AddElement(child.Element());
				}
				return;
			}
		}
		RectangleF bounds = StretchToBounds(box.Element().Bounds());
		Frame frame = CreateFrame(bounds, IsWrapped());
		frame.HasBorder(false);
		LayoutBlock block = new LayoutBlock(frame);
		parentFrame.AddChild(frame);
		if (box.Element() is ColumnLayout)
		{
			AddColumns((ColumnLayout)box.Element(), block);
		}
		else if (box.Element() is ElementLayout)
		{
			// The element is rebuilt as a wrapped layout with the same tag, and its ColumnLayout
			// children are flattened into it.
			ElementLayout layout = new ElementLayout(true);
			layout.Tag(box.Element().Tag());
			foreach (ElementBox child in box.Element())
			{
				ColumnLayout columns = child.Element() as ColumnLayout;
				if (columns == null)
				{
					layout.AddElement(child.Element());
				}
				else
				{
					AddColumns(columns, layout);
				}
				block.AddElement(layout);
			}
		}
		else
		{
			block.AddElement(box.Element());
		}
		parent.AddElement(block);
		lastBlock = block;
	}

	/// <summary>
	/// Passes the fourth RectSplitter part first, then the first three in order.
	/// </summary>
	private static Frame CreateFrame(RectangleF bounds, bool horizontal)
	{
		RectPart[] parts = new RectSplitter(bounds).Parts();
		return new Frame(parts[3], parts[0], parts[1], parts[2], horizontal);
	}

	internal bool IsWrapped()
	{
		return isWrapped;
	}

	/// <summary>
	/// The outline is drawn after the base content.
	/// </summary>
	internal override void RenderTo(DrawContext context)
	{
		base.RenderTo(context);
		RenderHelper.DrawFrame(context, Bounds(), RenderHelper.FramePen);
	}

	/// <summary>
	/// An unwrapped layout always gives false, and a wrapped one gives true once any item has an
	/// aspect ratio below 1.3.
	/// </summary>
	internal bool HasNarrowItem()
	{
		bool result = false;
		if (IsWrapped())
		{
			foreach (ElementBox box in this)
			{
				if (GeometryHelper.AspectRatio(box.Element().Bounds()) < 1.3f)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// An empty wrapped group gives true, and any single item with a ratio above 1.3 makes the
	/// result false.
	/// </summary>
	internal bool AllItemsWide()
	{
		if (!IsWrapped())
		{
			return false;
		}
		foreach (ElementBox box in this)
		{
			if (GeometryHelper.AspectRatio(box.Element().Bounds()) > 1.3f)
			{
				return false;
			}
		}
		return true;
	}

	internal ChildList2 Container()
	{
		return container;
	}

	internal void Container(ChildList2 value)
	{
		container = value;
	}
}
