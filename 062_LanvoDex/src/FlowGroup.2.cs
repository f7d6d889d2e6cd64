/*
 * Turns a group of page elements into a LayoutBlock tree whose EdgeFrames nest to match it.
 * Members are laid out left to right when the group is auto-fit and top to bottom otherwise.
 * LayoutElements drives the work: it drops empty members, folds aligned neighbours into collection
 * members through MergeNested, sorts the rest into rows, inserts undrawn gap frames between spaced
 * members, and hands each non-block member to PlaceElement. PlaceElement keeps the latest block in
 * LastBlock, so a following composite that overlaps it horizontally joins that block instead of
 * getting its own frame. The isAutoFit flag, fixed at construction, picks the axis in every step.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowGroup : ElementCollection2
{
	internal bool IsAutoFit
	{
		get
		{
			return this.isAutoFit;
		}
	}

	internal PageElementList Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	/// <summary>
	/// A_0 fixes the layout axis for the object's lifetime; nothing else in this class assigns
	/// isAutoFit.
	/// </summary>
	internal FlowGroup(bool A_0)
	{
		this.isAutoFit = A_0;
	}

	internal LayoutBlock LayoutElements()
	{
		this.RemoveEmpty();
		// The outer frame gets the opposite of IsAutoFit as its flag, while every frame made
		// inside the loop below gets IsAutoFit itself.
		EdgeFrame frame = CreateFrame(this.Bounds(), !this.IsAutoFit);
		LayoutBlock result = new LayoutBlock(frame);
		// Merging runs before BuildRows, so rows are built after neighbours have been moved into
		// their collections and released.
		this.MergeNested();
		// Empty stands for "no previous member", so the first member never gets a gap frame before
		// it.
		RectangleF previous = RectangleF.Empty;
		ElementBuffer rows;
		if (this.IsAutoFit)
		{
			rows = base.BuildRows(PageElementSortDimensionEnum.Left, false);
		}
		else
		{
			rows = base.BuildRows(PageElementSortDimensionEnum.Top, false);
		}
		IEnumerator enumerator = rows.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (previous != RectangleF.Empty)
				{
					RectangleF bounds = wrapper.Element().Bounds();
					// The gap is measured along the layout axis: with IsAutoFit, a previous right
					// edge of 100 and a current left edge of 130 give 30, and a gap frame at x
					// 100, width 30, spanning the group's full height is added. Touching or
					// overlapping members give zero or less and add nothing.
					float gap;
					if (this.IsAutoFit)
					{
						gap = bounds.Left - previous.Right;
					}
					else
					{
						gap = bounds.Top - previous.Bottom;
					}
					if (gap > 0f)
					{
						RectangleF gapBounds;
						if (this.IsAutoFit)
						{
							gapBounds = new RectangleF(previous.Right, this.Bounds().Top, gap, this.Bounds().Height);
						}
						else
						{
							gapBounds = new RectangleF(this.Bounds().Left, previous.Bottom, this.Bounds().Width, gap);
						}
						EdgeFrame gapFrame = CreateFrame(gapBounds, this.IsAutoFit);
						gapFrame.SetGap(true);
						gapFrame.SetDrawn(false);
						LayoutBlock gapBlock = new LayoutBlock(gapFrame);
						frame.AddChild(gapFrame);
						result.AddElement(gapBlock);
					}
				}
				// previous is updated for every member, including blocks and members later merged
				// into LastBlock.
				previous = wrapper.Element().Bounds();
				if (wrapper.Element() is LayoutBlock)
				{
					LayoutBlock block = (LayoutBlock)wrapper.Element();
					// A block whose frame has the same gap flag as the outer frame is wrapped in
					// an extra undrawn frame by WrapBlock; otherwise it is added as is and its
					// frame becomes a direct child of the outer frame.
					if (frame.IsGap() == block.Frame().IsGap())
					{
						result.AddElement(this.WrapBlock(block, frame));
					}
					else
					{
						result.AddElement(block);
						frame.AddChild(block.Frame());
					}
				}
				else
				{
					this.PlaceElement(wrapper, result, frame);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		result.SetStyle(this.GetStyle());
		return result;
	}

	/// <summary>
	/// Nests A_0's frame two levels below A_1: A_1 gets a new undrawn frame the size of A_0, that
	/// frame gets A_0's own frame, and the returned block holds A_0 as its only element.
	/// </summary>
	private LayoutBlock WrapBlock(LayoutBlock A_0, EdgeFrame A_1)
	{
		EdgeFrame frame = CreateFrame(A_0.Bounds(), this.IsAutoFit);
		frame.SetDrawn(false);
		LayoutBlock block = new LayoutBlock(frame);
		A_1.AddChild(frame);
		block.AddElement(A_0);
		frame.AddChild(A_0.Frame());
		return block;
	}

	/// <summary>
	/// For each member that is not a LayoutBlock, finds neighbours with FlowDown (auto-fit) or
	/// FlowLeftSingle and keeps those in the same column or row. If the member is an
	/// ElementCollection2, each neighbour's element is moved into it and the neighbour's wrapper is
	/// released; other members leave their neighbours untouched.
	/// </summary>
	private void MergeNested()
	{
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (wrapper.Element() is LayoutBlock)
				{
					continue;
				}
				ElementBuffer neighbours;
				if (this.IsAutoFit)
				{
					neighbours = FlowDown(wrapper, 0.5f, 0f);
				}
				else
				{
					neighbours = FlowLeftSingle(wrapper, 0f, 0.5f);
				}
				neighbours.KeepOnly(SelectAligned(wrapper, this.IsAutoFit, neighbours));
				if (neighbours.IsEmpty())
				{
					continue;
				}
				ElementCollection2 target = wrapper.Element() as ElementCollection2;
				if (target == null)
				{
					continue;
				}
				IEnumerator enumerator2 = neighbours.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ElementWrapper neighbour = (ElementWrapper)enumerator2.Current;
						target.AddElement(neighbour.Element());
						neighbour.Release();
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator2 as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable2;
			if ((disposable2 = (enumerator as IDisposable)) != null)
			{
				disposable2.Dispose();
			}
		}
	}

	/// <summary>
	/// Returns a new buffer holding the members of A_2 that share a column with A_0 when A_1 is
	/// true, or a row when it is false; an empty A_2 gives an empty buffer.
	/// </summary>
	private static ElementBuffer SelectAligned(ElementWrapper A_0, bool A_1, ElementBuffer A_2)
	{
		ElementBuffer buffer = new ElementBuffer();
		IEnumerator enumerator = A_2.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				bool flag;
				if (A_1)
				{
					flag = GeometryHelper.IsInSameColumn(wrapper.Element(), A_0.Element());
				}
				else
				{
					flag = GeometryHelper.IsInSameRow(wrapper.Element(), A_0.Element());
				}
				if (flag)
				{
					buffer.Add(wrapper);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return buffer;
	}

	/// <summary>
	/// Stretches A_0 across the group on the cross axis: with IsAutoFit, a rectangle at x 40, width
	/// 20 inside a group at y 10, height 200 becomes x 40, width 20, y 10, height 200. Otherwise X
	/// and Width come from the group and Y and Height are kept.
	/// </summary>
	private RectangleF FitToBounds(RectangleF A_0)
	{
		if (this.IsAutoFit)
		{
			RectangleF rectangleF = this.Bounds();
			A_0.Height = rectangleF.Height;
			A_0.Location = new PointF(A_0.Location.X, this.Bounds().Location.Y);
		}
		else
		{
			RectangleF rectangleF = this.Bounds();
			A_0.Width = rectangleF.Width;
			A_0.Location = new PointF(this.Bounds().Location.X, A_0.Location.Y);
		}
		return A_0;
	}

	/// <summary>
	/// Collects elements of A_0 through ElementFilter.Collect into a new list, appends the result
	/// of an ElementWrapper2 built over that list, arranges the list, then adds each arranged
	/// element to A_1 in list order.
	/// </summary>
	private void Flatten(CompositeElement A_0, ElementCollection2 A_1)
	{
		ArrayList arrayList = ElementFilter.Collect(A_0, false);
		PageElementList list = new PageElementList();
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				list.AddElement((CompositeElement)enumerator.Current);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		ElementWrapper2 wrapper = new ElementWrapper2(list);
		list.AppendChildren(wrapper.Result());
		ElementArranger.Arrange(list);
		IEnumerator enumerator2 = list.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				ElementWrapper item = (ElementWrapper)enumerator2.Current;
				A_1.AddElement(item.Element());
			}
		}
		finally
		{
			IDisposable disposable2;
			if ((disposable2 = (enumerator2 as IDisposable)) != null)
			{
				disposable2.Dispose();
			}
		}
	}

	/// <summary>
	/// A_1 is moved onto A_0's vertical span before intersecting, so only horizontal overlap
	/// counts: x ranges 0 to 100 and 80 to 150 give 20 whatever the Y values; disjoint ranges give
	/// 0.
	/// </summary>
	private static float HorizontalOverlap(RectangleF A_0, RectangleF A_1)
	{
		return RectangleF.Intersect(A_0, new RectangleF(A_1.X, A_0.Y, A_1.Width, A_0.Height)).Width;
	}

	private void PlaceElement(ElementWrapper A_0, LayoutBlock A_1, EdgeFrame A_2)
	{
		// Merging needs an earlier block and a CompositeElement member; more than 1 unit of
		// overlap sends its children into LastBlock and returns without a new frame or a change to
		// LastBlock.
		if (this.LastBlock != null && A_0.Element() is CompositeElement)
		{
			float overlap = HorizontalOverlap(this.LastBlock.Bounds(), A_0.Element().Bounds());
			if (overlap > 1f)
			{
				IEnumerator enumerator = A_0.Element().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementWrapper child = (ElementWrapper)enumerator.Current;
						this.LastBlock.AddElement(child.Element());
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				return;
			}
		}
		// Any other member gets its own undrawn frame, stretched to the group's cross extent and
		// attached under A_2.
		RectangleF rectangleF = this.FitToBounds(A_0.Element().Bounds());
		EdgeFrame frame = CreateFrame(rectangleF, this.IsAutoFit);
		frame.SetDrawn(false);
		LayoutBlock block = new LayoutBlock(frame);
		A_2.AddChild(frame);
		if (A_0.Element() is CompositeElement)
		{
			this.Flatten((CompositeElement)A_0.Element(), block);
		}
		else if (A_0.Element() is FlowGroup)
		{
			// A nested FlowGroup is rebuilt as a new auto-fit group with the same style,
			// flattening composite children into it and adding other children directly.
			FlowGroup group = new FlowGroup(true);
			group.SetStyle(A_0.Element().GetStyle());
			IEnumerator enumerator2 = A_0.Element().GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ElementWrapper child = (ElementWrapper)enumerator2.Current;
					CompositeElement composite = child.Element() as CompositeElement;
					if (composite != null)
					{
						this.Flatten(composite, group);
					}
					else
					{
						group.AddElement(child.Element());
					}
					block.AddElement(group);
				}
			}
			finally
			{
				IDisposable disposable2;
				if ((disposable2 = (enumerator2 as IDisposable)) != null)
				{
					disposable2.Dispose();
				}
			}
		}
		else
		{
			block.AddElement(A_0.Element());
		}
		A_1.AddElement(block);
		// Recorded so that the next overlapping composite member is merged into this block.
		this.LastBlock = block;
	}

	/// <summary>
	/// Builds a frame from the rectangle's four edges; A_1 is passed through unchanged, so each
	/// caller chooses the flag.
	/// </summary>
	private static EdgeFrame CreateFrame(RectangleF A_0, bool A_1)
	{
		BoxEdge[] array = new RectangleSplitter(A_0).GetEdges();
		return new EdgeFrame(array[3], array[0], array[1], array[2], A_1);
	}

	internal override void Accept(ElementVisitor A_0)
	{
		base.Accept(A_0);
		// After the base visit, the group's own bounds are written with GroupStyle.
		ElementWriter.Write(A_0, this.Bounds(), ElementWriter.GroupStyle);
	}

	/// <summary>
	/// Only auto-fit groups can report overflow: true once any member's GeometryHelper.AspectRatio
	/// value is below 1.3, false for an empty group.
	/// </summary>
	internal bool HasOverflow()
	{
		bool result = false;
		if (this.IsAutoFit)
		{
			IEnumerator enumerator = this.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
					if (GeometryHelper.AspectRatio(wrapper.Element()) < 1.3f)
					{
						result = true;
						break;
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Auto-fit groups report underflow unless some member's ratio exceeds 1.3, so an empty group
	/// gives true; a member at exactly 1.3 triggers neither this nor HasOverflow.
	/// </summary>
	internal bool HasUnderflow()
	{
		if (!this.IsAutoFit)
		{
			return false;
		}
		bool result = true;
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
				if (!(GeometryHelper.AspectRatio(wrapper.Element()) > 1.3f))
				{
					continue;
				}
				result = false;
				break;
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	private bool isAutoFit;

	private PageElementList items;
}
