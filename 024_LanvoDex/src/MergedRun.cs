/*
 * Builds one text run from page elements and keeps two extra side runs, leadingRun and
 * trailingRun, for elements merged in beside the main sequence. AddElement flattens nested runs,
 * blocks and groups into their single elements, and routes a nested run's side runs into this
 * run's matching side runs. UpdateBounds keeps the cached bounds field current after every change,
 * and FontStyle works out a dominant style lazily from character counts. SplitIntoRuns turns the
 * main and side images into TextSegment objects and joins them into text pieces with padding,
 * keeping positioned elements as separate entries in the output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using PageElement = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class MergedRun : FlowBlock
{
	/// <summary>
	/// Set only by MergeTrailing; while true, trailingRun is non-null and is drawn, measured and
	/// described with this run.
	/// </summary>
	internal bool hasLeading;

	/// <summary>
	/// Set only by MergeElements; while true, leadingRun is non-null.
	/// </summary>
	internal bool hasTrailing;

	internal FlowBlock trailingRun;

	internal FlowBlock leadingRun;

	private RectangleF bounds;

	private PageElement.FontStyle fontStyle;

	/// <summary>
	/// Share of characters one style must exceed before DetectFontStyle reports it; set to 0.7 in
	/// the static constructor.
	/// </summary>
	private static float spacingRatio;

	/// <summary>
	/// Comparer from TextSegment.CreateComparer, used to order the mixed segment and
	/// positioned-element list in CollectSegments.
	/// </summary>
	private static IComparer sortOrder;

	internal MergedRun(FlowBlock block)
	{
		for (int i = 0; i < block.ItemCount(); i++)
		{
			this.AddElement(block.ElementAt(i));
			// Bounds are recomputed after each element rather than once at the end.
			this.UpdateBounds();
		}
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal MergedRun(ElementLine line)
	{
		foreach (ElementLocation current in line)
		{
			this.AddElement(current.GetElement());
			// Each consumed location is marked so it is not taken again into another run.
			current.MarkConsumed();
			this.UpdateBounds();
		}
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal MergedRun(ArrayList elements)
		: base(elements)
	{
		this.UpdateBounds();
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	internal MergedRun(ImageElement element)
		: base(element)
	{
		this.UpdateBounds();
		this.fontStyle = PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main elements, then a frame per run. The side run tied to hasLeading gets
	/// TrailingPen and the one tied to hasTrailing gets LeadingPen.
	/// </summary>
	internal override void Draw(CanvasBlock canvas)
	{
		base.Draw(canvas);
		RenderHelper.DrawRectangle(canvas, this.Bounds(), RenderHelper.RunPen);
		if (this.hasLeading)
		{
			this.trailingRun.Draw(canvas);
			RenderHelper.DrawRectangle(canvas, this.trailingRun.Bounds(), RenderHelper.TrailingPen);
		}
		if (this.hasTrailing)
		{
			this.leadingRun.Draw(canvas);
			RenderHelper.DrawRectangle(canvas, this.leadingRun.Bounds(), RenderHelper.LeadingPen);
		}
	}

	/// <summary>
	/// Returns false and leaves the run unchanged when the element is none of the handled types.
	/// The MergedRun test must come before the FlowBlock test: a MergedRun is a FlowBlock, and the
	/// generic branch would drop its side runs.
	/// </summary>
	internal override bool AddElement(PageElementBase element)
	{
		bool added = true;
		if (element is ImageElement || element is IPositionedElement)
		{
			base.AddElement(element);
		}
		else
		{
			MergedRun run = element as MergedRun;
			if (run != null)
			{
				for (int i = 0; i < run.ItemCount(); i++)
				{
					this.AddElement(run.ElementAt(i));
				}
				// A nested run's trailingRun elements go through MergeTrailing and its leadingRun
				// elements through MergeElements, so side content stays on the same side here.
				if (run.hasLeading)
				{
					for (int j = 0; j < run.trailingRun.ItemCount(); j++)
					{
						this.MergeTrailing(run.trailingRun.ElementAt(j));
					}
				}
				if (run.hasTrailing)
				{
					for (int k = 0; k < run.leadingRun.ItemCount(); k++)
					{
						this.MergeElements(run.leadingRun.ElementAt(k));
					}
				}
			}
			else
			{
				FlowBlock block = element as FlowBlock;
				if (block != null)
				{
					foreach (ElementLocation location in block)
					{
						this.AddElement(location.GetElement());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementLocation location in group)
						{
							this.AddElement(location.GetElement());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		if (added)
		{
			this.UpdateBounds();
			this.fontStyle = PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Adds an image to leadingRun, or flattens a MergedRun's main elements and both side runs into
	/// it. hasTrailing is set and leadingRun created before the type check, so a call that throws
	/// still leaves both in place.
	/// </summary>
	internal void MergeElements(PageElementBase element)
	{
		this.hasTrailing = true;
		if (this.leadingRun == null)
		{
			this.leadingRun = new FlowBlock();
		}
		if (element is ImageElement)
		{
			this.leadingRun.AddElement(element);
		}
		else
		{
			if (!(element is MergedRun))
			{
				throw new InvalidOperationException(PdfNamedAction.b("껦✟籨ⱪ㉬偮驰犴⵶ㅸ䵺兼陾罀不ⵂ㝄㹆䁈䭊居Ⱞ䥐䵒兔ዖ禘㙚縜办㝠Ɇ缄丆℈竊叐禌┎畐穒搔瑦ⱘ草䙺丼呾础䥂膬穄⑆唈介", 2));
			}
			MergedRun run = (MergedRun)element;
			for (int i = 0; i < run.ItemCount(); i++)
			{
				this.leadingRun.AddElement(run.ElementAt(i));
			}
			if (run.hasLeading)
			{
				for (int j = 0; j < run.trailingRun.ItemCount(); j++)
				{
					this.leadingRun.AddElement(run.trailingRun.ElementAt(j));
				}
			}
			if (run.hasTrailing)
			{
				for (int k = 0; k < run.leadingRun.ItemCount(); k++)
				{
					this.leadingRun.AddElement(run.leadingRun.ElementAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirror of MergeElements for trailingRun and hasLeading, with the same flattening and the
	/// same early flag setting.
	/// </summary>
	internal void MergeTrailing(PageElementBase element)
	{
		this.hasLeading = true;
		if (this.trailingRun == null)
		{
			this.trailingRun = new FlowBlock();
		}
		if (element is ImageElement)
		{
			this.trailingRun.AddElement(element);
		}
		else
		{
			if (!(element is MergedRun))
			{
				throw new InvalidOperationException(PdfNamedAction.b("껦✟籨ⱪ㉬偮驰犴⵶ㅸ䵺兼陾罀不ⵂ㝄㹆䁈䭊居Ⱞ䥐䵒兔ዖ禘㙚縜办㝠Ɇ缄丆℈竊叐禌┎畐穒搔瑦ⱘ草䙺丼呾础䥂膬穄⑆唈介", 15));
			}
			MergedRun run = (MergedRun)element;
			for (int i = 0; i < run.ItemCount(); i++)
			{
				this.trailingRun.AddElement(run.ElementAt(i));
			}
			if (run.hasLeading)
			{
				for (int j = 0; j < run.trailingRun.ItemCount(); j++)
				{
					this.trailingRun.AddElement(run.trailingRun.ElementAt(j));
				}
			}
			if (run.hasTrailing)
			{
				for (int k = 0; k < run.leadingRun.ItemCount(); k++)
				{
					this.trailingRun.AddElement(run.leadingRun.ElementAt(k));
				}
			}
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from RectangleUtil.CreateEmpty and reads only side-run elements. leadingRun elements
	/// can raise the top, and trailingRun elements can lower the bottom. Both can widen left or
	/// right. Example: top 10 and an element top of 6 give height += 4 and Y = 6.
	/// </summary>
	private void UpdateBounds()
	{
		base.Invalidate();
		this.bounds = RectangleUtil.CreateEmpty();
		if (this.hasTrailing)
		{
			for (int i = 0; i < this.leadingRun.ItemCount(); i++)
			{
				RectangleF elementBounds = this.leadingRun.ElementAt(i).Bounds();
				if (this.bounds.Top > elementBounds.Top)
				{
					this.bounds.Height = this.bounds.Height + (this.bounds.Top - elementBounds.Top);
					this.bounds.Y = elementBounds.Y;
				}
				if (this.bounds.Left > elementBounds.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - elementBounds.Left);
					this.bounds.X = elementBounds.X;
				}
				if (this.bounds.Right < elementBounds.Right)
				{
					this.bounds.Width = this.bounds.Width + (elementBounds.Right - this.bounds.Right);
				}
			}
		}
		if (this.hasLeading)
		{
			for (int j = 0; j < this.trailingRun.ItemCount(); j++)
			{
				RectangleF elementBounds = this.trailingRun.ElementAt(j).Bounds();
				if (this.bounds.Bottom < elementBounds.Bottom)
				{
					this.bounds.Height = this.bounds.Height + (elementBounds.Bottom - this.bounds.Bottom);
				}
				if (this.bounds.Left > elementBounds.Left)
				{
					this.bounds.Width = this.bounds.Width + (this.bounds.Left - elementBounds.Left);
					this.bounds.X = elementBounds.X;
				}
				if (this.bounds.Right < elementBounds.Right)
				{
					this.bounds.Width = this.bounds.Width + (elementBounds.Right - this.bounds.Right);
				}
			}
		}
	}

	/// <summary>
	/// Counts described characters per style. Regular 8 and Bold 2 give ratios 0.8/0.2, so Regular
	/// is set. Regular 6 and Bold 4 give 0.6/0.4, so nothing passes 0.7 and the result is Mixed.
	/// With zero total, 0/0 is NaN, the comparison fails, and the result is Mixed.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < this.ItemCount(); i++)
		{
			PageElementBase element = base.ElementAt(i);
			// One element may count toward more than one style when its flags combine, so ratios
			// can sum past 1.
			if ((element.FontStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				array[0] += element.DescribeElements().Length;
			}
			if ((element.FontStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				array[1] += element.DescribeElements().Length;
			}
			if ((element.FontStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				array[2] += element.DescribeElements().Length;
			}
			total += element.DescribeElements().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			array[j] /= total;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(array[k] > spacingRatio))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				this.fontStyle |= PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				this.fontStyle |= PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				this.fontStyle |= PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			this.fontStyle = PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// Walks the sorted segments and keeps text in a builder while segments can join. A segment
	/// that cannot join the next one gets the builder contents and is added. A positioned element
	/// flushes the pending segment and is added as-is. The last segment gets any leftover builder
	/// text in front.
	/// </summary>
	internal ArrayList SplitIntoRuns(bool useFlow, RecognitionMode mode, float startX, float baseline)
	{
		ArrayList result = new ArrayList();
		if (this.AllRowsEmpty())
		{
			return result;
		}
		ArrayList items = this.CollectSegments(useFlow);
		StringBuilder stringBuilder = new StringBuilder(this.ItemCount());
		TextSegment current = null;
		TextSegment previous = null;
		int paddingCount = 0;
		float offset = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextSegment segment = items[index] as TextSegment;
			if (segment != null)
			{
				// Only the first item, if it is a segment, gets padding measured from startX.
				if (index == 0)
				{
					string leading = segment.BuildPadding(startX, baseline, ref offset);
					if (leading.Length > 0)
					{
						segment.SetText(leading + segment.Text());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					// The gap is measured from the right edge of the previous segment to this one.
					string gap = segment.BuildPadding(current.Left() + current.SegmentBounds().Width, baseline, ref offset);
					paddingCount += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// The builder already holds this segment's text and the gap after it. On a
					// break, that becomes the flushed segment's whole text.
					if (!segment.CanJoin(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetPaddingCount(current.PaddingCount() + paddingCount);
						stringBuilder.Length = 0;
						paddingCount = 0;
						if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaselineOffset(segment.BaselineOffset());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				IPositionedElement element = items[index] as IPositionedElement;
				if (element != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// Spaces are added only in the default mode. Distance over space width
						// gives the count, rounding up only past 0.6. For example, 2.7 gives 3
						// spaces, 2.5 gives 2, and 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float distance = element.Bounds().Right - current.SegmentBounds().Right;
							float spaceWidth = current.SpaceWidth();
							double spaceCount = distance / spaceWidth;
							if (spaceCount > 0.6f)
							{
								int whole = (int)Math.Floor(spaceCount);
								int count = (spaceCount - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetPaddingCount(current.PaddingCount() + paddingCount);
						if (current.SuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaselineOffset(segment.BaselineOffset());
						}
						result.Add(current);
					}
					// A positioned element breaks any join, so the state is reset and no segment
					// carries over.
					previous = null;
					current = null;
					result.Add(element);
					stringBuilder.Length = 0;
					paddingCount = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		if (current == null)
		{
			return result;
		}
		// Text held for joined segments that were never flushed is put in front of the last
		// segment, with padding built from the previous segment.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string trailing = previous.BuildPadding(current.Left() + current.Size().Width, baseline, ref offset);
			if (trailing == PdfNamedAction.b("", 8))
			{
				paddingCount++;
			}
			current.SetPaddingCount(current.PaddingCount() + paddingCount);
			current.SetText(stringBuilder.ToString() + trailing + current.Text());
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// leadingRun images become Superscript segments, trailingRun images become Subscript segments,
	/// and main images become Regular segments. Positioned main elements are added unchanged. The
	/// mixed list is then sorted with sortOrder.
	/// </summary>
	private ArrayList CollectSegments(bool useFlow)
	{
		ArrayList arrayList = new ArrayList();
		if (this.hasTrailing)
		{
			foreach (ElementLocation item in this.leadingRun)
			{
				ImageElement image = item.GetElement() as ImageElement;
				if (image != null)
				{
					arrayList.Add(new TextSegment(image, useFlow, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.hasLeading)
		{
			foreach (ElementLocation item2 in this.trailingRun)
			{
				ImageElement image2 = item2.GetElement() as ImageElement;
				if (image2 != null)
				{
					arrayList.Add(new TextSegment(image2, useFlow, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementLocation item3 in this)
		{
			ImageElement image3 = item3.GetElement() as ImageElement;
			if (image3 != null)
			{
				arrayList.Add(new TextSegment(image3, useFlow, PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			IPositionedElement positioned = item3.GetElement() as IPositionedElement;
			if (positioned != null)
			{
				arrayList.Add(positioned);
			}
		}
		arrayList.Sort(MergedRun.sortOrder);
		return arrayList;
	}

	/// <summary>
	/// Returns only side-run locations, trailingRun first; main elements are not included.
	/// </summary>
	internal ElementLine FlattenedElements()
	{
		ElementLine line = new ElementLine();
		if (this.hasLeading)
		{
			foreach (ElementLocation item in this.trailingRun)
			{
				line.AddLocation(item);
			}
		}
		if (this.hasTrailing)
		{
			foreach (ElementLocation item2 in this.leadingRun)
			{
				line.AddLocation(item2);
			}
		}
		return line;
	}

	/// <summary>
	/// With side runs present, main and side elements are merged, sorted by position, and
	/// concatenated with a final newline.
	/// </summary>
	internal override string DescribeElements()
	{
		if (this.hasLeading || this.hasTrailing)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < this.ItemCount(); i++)
			{
				arrayList.Add(base.ElementAt(i));
			}
			if (this.hasLeading)
			{
				for (int j = 0; j < this.trailingRun.ItemCount(); j++)
				{
					arrayList.Add(this.trailingRun.ElementAt(j));
				}
			}
			if (this.hasTrailing)
			{
				for (int k = 0; k < this.leadingRun.ItemCount(); k++)
				{
					arrayList.Add(this.leadingRun.ElementAt(k));
				}
			}
			ElementSorter.SortByPosition(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((PageElementBase)arrayList[l]).DescribeElements());
			}
			return stringBuilder.ToString() + "\n";
		}
		return base.DescribeElements();
	}

	internal new RectangleF FirstElementBounds()
	{
		return base.FirstElementBounds();
	}

	/// <summary>
	/// The style is detected lazily, only while the cached value equals the enum default. Adding an
	/// element resets it to Undefined.
	/// </summary>
	internal override PageElement.FontStyle FontStyle()
	{
		if (this.fontStyle == default(PageElement.FontStyle))
		{
			this.DetectFontStyle();
		}
		return this.fontStyle;
	}

	/// <summary>
	/// Falls back to the first side-run element when the main list is empty, and throws when there
	/// is nothing to anchor to.
	/// </summary>
	internal override PointF AnchorPoint()
	{
		if (this.ItemCount() != 0)
		{
			return base.AnchorPoint();
		}
		if (this.hasLeading)
		{
			return this.trailingRun.ElementAt(0).AnchorPoint();
		}
		if (this.hasTrailing)
		{
			return this.leadingRun.ElementAt(0).AnchorPoint();
		}
		throw new InvalidOperationException(PdfNamedAction.b("橒嚔≖䙘Ṛẜⱞㅠ苢⩤账结抨瑪愬്䭎", 16));
	}

	/// <summary>
	/// The offset is taken from the main elements' anchor and applied to both side runs and the
	/// cached bounds, which are shifted rather than recomputed.
	/// </summary>
	internal override void SetAnchorPoint(PointF point)
	{
		PointF offset = new PointF(point.X - base.AnchorPoint().X, point.Y - base.AnchorPoint().Y);
		this.OffsetBy(offset);
		if (this.hasLeading)
		{
			this.trailingRun.OffsetBy(offset);
		}
		if (this.hasTrailing)
		{
			this.leadingRun.OffsetBy(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasLeadingChildren()
	{
		return this.hasLeading;
	}

	internal bool HasTrailingChildren()
	{
		return this.hasTrailing;
	}

	static MergedRun()
	{
		spacingRatio = 0.7f;
		sortOrder = TextSegment.CreateComparer();
	}
}
