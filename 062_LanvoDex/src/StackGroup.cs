/*
 * Turns a group of laid-out elements into a tree of PageSection objects stacked along one axis:
 * left to right when IsDynamic, top to bottom otherwise. BuildLayout first lets each ElementGroup
 * absorb related elements that don't overlap it, then walks the remaining elements in axis order.
 * Positive gaps between neighbours become borderless spacer sections, and nested sections are
 * added or wrapped. Any other element goes through AddElementSection, which either merges it into
 * lastSection or builds a new section stretched across the group. Every section's frame is also
 * registered under its parent's frame, so the section tree and frame tree are built side by side.
 */
using System;
using System.Collections;
using System.Drawing;

internal class StackGroup : ElementGroup
{
	/// <summary>
	/// Most recent section made by AddElementSection, which horizontally overlapping blocks are
	/// merged into; BuildLayout does not reset it.
	/// </summary>
	private PageSection lastSection;

	internal StackGroup(bool dyn)
	{
		IsDynamic = dyn;
	}

	internal PageSection BuildLayout()
	{
		PruneEmpty();
		// The outer frame takes !IsDynamic while spacer and child frames below take IsDynamic.
		SectionFrame frame = StackGroup.CreateFrame(Bounds(), !IsDynamic);
		PageSection result = new PageSection(frame);
		// Must run before the walk so grouped elements already hold their absorbed items.
		GroupElements();
		// Empty marks "no predecessor", so the first element never gets a leading spacer.
		RectangleF previous = RectangleF.Empty;
		ElementList sorted = IsDynamic
			? base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		IEnumerator enumerator = sorted.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator.Current;
				if (previous != RectangleF.Empty)
				{
					// Previous right edge 100 and item left 130 give a gap of 30, producing a
					// spacer at x 100, width 30, spanning the group's full height.
					float gap = IsDynamic
						? item.Element().Bounds().Left - previous.Right
						: item.Element().Bounds().Top - previous.Bottom;
					// Touching or overlapping neighbours (gap ≤ 0) get no spacer.
					if (gap > 0f)
					{
						RectangleF gapBounds = IsDynamic
							? new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height)
							: new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
						SectionFrame gapFrame = StackGroup.CreateFrame(gapBounds, IsDynamic);
						gapFrame.SetSpacer(true);
						gapFrame.SetBorderVisible(false);
						PageSection gapSection = new PageSection(gapFrame);
						frame.AddChild(gapFrame);
						result.AddElement((LayoutElement)gapSection);
					}
				}
				previous = item.Element().Bounds();
				PageSection section = item.Element() as PageSection;
				if (section != null)
				{
					// A nested section whose frame has the same IsVertical as the outer frame gets
					// an extra wrapper section; otherwise it and its frame are attached directly.
					if (frame.IsVertical() == section.Frame().IsVertical())
					{
						result.AddElement((LayoutElement)this.WrapSection(section, frame));
					}
					else
					{
						result.AddElement((LayoutElement)section);
						frame.AddChild(section.Frame());
					}
				}
				else
				{
					this.AddElementSection(item, result, frame);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Style is copied onto the result only after all children are added.
		result.SetStyle(Style());
		return result;
	}

	/// <summary>
	/// The wrapper frame uses the nested section's bounds and sits between the parent frame and the
	/// section's own frame.
	/// </summary>
	private PageSection WrapSection(PageSection section, SectionFrame parentFrame)
	{
		SectionFrame frame = StackGroup.CreateFrame(section.Bounds(), IsDynamic);
		frame.SetBorderVisible(false);
		PageSection wrapper = new PageSection(frame);
		parentFrame.AddChild(frame);
		wrapper.AddElement((LayoutElement)section);
		frame.AddChild(section.Frame());
		return wrapper;
	}

	/// <summary>
	/// For each non-section item, takes its related elements, drops those overlapping it on the
	/// stacking axis, and moves the rest into the item if it is an ElementGroup, marking them
	/// removed.
	/// </summary>
	private void GroupElements()
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator.Current;
				if (item.Element() is PageSection)
				{
					continue;
				}
				ElementList related = IsDynamic ? ArrangeWrapped(item, 0.5f, 0f) : ArrangeFixed(item, 0f, 0.5f);
				related.RemoveAll(StackGroup.CollectOverlapping(item, IsDynamic, related));
				if (related.IsEmpty())
				{
					continue;
				}
				// Items that are not ElementGroup absorb nothing, and their related elements stay
				// in place.
				ElementGroup group = item.Element() as ElementGroup;
				if (group == null)
				{
					continue;
				}
				IEnumerator enumerator2 = related.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ElementWrapper child = (ElementWrapper)enumerator2.Current;
						group.AddElement(child.Element());
						child.MarkRemoved();
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator2 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Filters candidates to those overlapping element horizontally when dynamic, vertically
	/// otherwise.
	/// </summary>
	private static ElementList CollectOverlapping(ElementWrapper element, bool dynamic, ElementList candidates)
	{
		ElementList result = new ElementList();
		foreach (ElementWrapper item in candidates)
		{
			bool flag = dynamic
				? GeometryUtil.OverlapsHorizontally(item.Element(), element.Element())
				: GeometryUtil.OverlapsVertically(item.Element(), element.Element());
			if (flag)
			{
				result.Append(item);
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches the rectangle across the group's cross axis: dynamic group (0,0,200,50) turns
	/// (30,10,20,5) into (30,0,20,50); otherwise X and Width come from the group.
	/// </summary>
	private RectangleF ExpandToBounds(RectangleF rectang)
	{
		if (IsDynamic)
		{
			RectangleF rectangleF = this.Bounds();
			rectang.Height = rectangleF.Height;
			rectang.Location = new PointF(rectang.Location.X, this.Bounds().Location.Y);
		}
		if (!IsDynamic)
		{
			RectangleF rectangleF2 = this.Bounds();
			rectang.Width = rectangleF2.Width;
			rectang.Location = new PointF(this.Bounds().Location.X, rectang.Location.Y);
		}
		return rectang;
	}

	/// <summary>
	/// Flattens the block via ElementTree.Collect, sorts the collected elements with ElementSorter,
	/// then adds them to target in sorted order.
	/// </summary>
	private void AddBlock(BlockElement block, ElementGroup target)
	{
		ArrayList arrayList = ElementTree.Collect(block, false);
		ElementSet elementSet = new ElementSet();
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BlockElement item = (BlockElement)enumerator.Current;
				((ElementGroup)elementSet).AddElement((LayoutElement)item);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		ElementWrapper2 wrapper = new ElementWrapper2(elementSet);
		elementSet.SetItems(wrapper.Items());
		ElementSorter.Sort(elementSet);
		IEnumerator enumerator2 = elementSet.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				object obj = enumerator2.Current;
				ElementWrapper item = (ElementWrapper)obj;
				target.AddElement(item.Element());
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator2 as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
	}

	private static float HorizontalOverlap(RectangleF first, RectangleF second)
	{
		// Projects second onto first's vertical span so only x overlap counts: x 0–100 against x
		// 80–150 gives 20, and disjoint ranges give 0.
		return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void AddElementSection(ElementWrapper item, PageSection parent, SectionFrame parentFrame)
	{
		// A block overlapping the last section horizontally by more than 1 unit has its children
		// appended there; no section is created, and lastSection stays the same.
		if (lastSection != null && item.Element() is BlockElement)
		{
			float overlap = StackGroup.HorizontalOverlap(lastSection.Bounds(), item.Element().Bounds());
			if (overlap > 1f)
			{
				IEnumerator enumerator = item.Element().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementWrapper child = (ElementWrapper)enumerator.Current;
						lastSection.AddElement(child.Element());
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				return;
			}
		}
		RectangleF bounds = this.ExpandToBounds(item.Element().Bounds());
		SectionFrame frame = StackGroup.CreateFrame(bounds, IsDynamic);
		frame.SetBorderVisible(false);
		PageSection section = new PageSection(frame);
		parentFrame.AddChild(frame);
		BlockElement block = item.Element() as BlockElement;
		if (block != null)
		{
			this.AddBlock(block, section);
		}
		else if (item.Element() is StackGroup)
		{
			StackGroup group = new StackGroup(true);
			group.SetStyle(item.Element().Style());
			IEnumerator enumerator2 = item.Element().GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementWrapper child = (ElementWrapper)enumerator2.Current;
					BlockElement childBlock = child.Element() as BlockElement;
					if (childBlock != null)
					{
						this.AddBlock(childBlock, group);
					}
					else
					{
						((ElementGroup)group).AddElement(child.Element());
					}
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			section.AddElement((LayoutElement)group);
		}
		else
		{
			section.AddElement(item.Element());
		}
		parent.AddElement((LayoutElement)section);
		// Only newly built sections become merge targets for later blocks.
		lastSection = section;
	}

	private static SectionFrame CreateFrame(RectangleF rectang, bool dynamic)
	{
		// The splitter must yield at least four segments; they are passed in the order 3, 0, 1, 2.
		RectSegment[] array = new RectangleSplitter(rectang).Segments();
		return new SectionFrame(array[3], array[0], array[1], array[2], dynamic);
	}

	internal bool IsDynamic { get; private set; }

	internal override void Render(RenderContext context)
	{
		// Draws the group's bounds outline on top of the base rendering.
		base.Render(context);
		ElementDispatch.DrawBounds(context, this.Bounds(), ElementDispatch.BoundsPen);
	}

	/// <summary>
	/// True only for a dynamic group with some child whose aspect ratio is below 1.3; an empty or
	/// non-dynamic group gives false.
	/// </summary>
	internal bool IsCompact()
	{
		bool flag = false;
		if (!IsDynamic)
		{
			return flag;
		}
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator.Current;
				if (GeometryUtil.AspectRatio(item.Element()) < 1.3f)
				{
					flag = true;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return flag;
	}

	/// <summary>
	/// True for a dynamic group unless some child's aspect ratio exceeds 1.3, so an empty dynamic
	/// group gives true; a ratio of exactly 1.3 affects neither this nor IsCompact.
	/// </summary>
	internal bool IsOversized()
	{
		bool flag = true;
		if (!IsDynamic)
		{
			return false;
		}
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator.Current;
				if (GeometryUtil.AspectRatio(item.Element()) > 1.3f)
				{
					flag = false;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return flag;
	}

	internal ElementSet Elements { get; set; }
}
