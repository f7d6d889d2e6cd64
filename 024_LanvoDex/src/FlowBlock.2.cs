/*
 * Groups layout elements into one block whose main rows can carry an attached superscript list
 * (head) and subscript list (tail). The constructors and TryAdd copy elements in and then call
 * UpdateBounds. UpdateBounds recalculates the base, then grows a cached rectangle so it covers the
 * head items upward and sideways and the tail items downward and sideways. Write, Text, Offset and
 * Children each visit the main rows plus whichever of head and tail is flagged. GetRuns turns
 * head, tail and main sources into script runs, mixes in the fields and sorts them with one shared
 * comparer. It then merges neighbouring runs into text runs, inserting spacing between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;

internal class FlowBlock : ElementList
{
	/// <summary>
	/// The share of text length a style must exceed before ComputeStyle records it (0.7, set in the
	/// static constructor); for example, 80 bold characters out of 100 gives 0.8, which passes.
	/// </summary>
	private static readonly float styleThreshold;

	/// <summary>
	/// Created once and shared; CollectRuns uses it to order runs and fields before GetRuns merges
	/// them.
	/// </summary>
	private static readonly IComparer runComparer;

	/// <summary>
	/// AddHead sets this flag before it creates the list, and head is only read while the flag is
	/// set, so the flag also guards against a null list.
	/// </summary>
	private bool hasHead;

	/// <summary>
	/// Works like hasHead, but for the subscript list.
	/// </summary>
	private bool hasTail;

	private ElementList head;

	private ElementList tail;

	/// <summary>
	/// The cached rectangle returned by Bounds(); UpdateBounds rebuilds it and Offset(PointF)
	/// shifts it.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Reset to Undefined whenever the constructors or TryAdd change the content, so that Style()
	/// can compute it again.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	internal FlowBlock(ElementList rows)
	{
		// Bounds are recalculated after every single row is added, not once at the end.
		for (int i = 0; i < rows.Count(); i++)
		{
			((ContainerBase)this).Add(rows.GetAt(i));
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowBlock(ElementCollection elements)
	{
		foreach (IElement item in elements)
		{
			((ContainerBase)this).Add(item.Node());
			// Each source element is detached once its node has been copied into this block.
			item.Detach();
			UpdateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowBlock(ArrayList rows)
		: base(rows)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal FlowBlock(PageSource source)
		: base((ILayoutNode)source)
	{
		UpdateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Write(IFlowWriter writer)
	{
		base.Write(writer);
		// The main rows are marked as baseline, then the tail is written and marked as subscript,
		// then the head is written and marked as superscript.
		FontWriter.MarkRegion(writer, Bounds(), FontWriter.Baseline);
		if (hasTail)
		{
			((ILayoutNode)tail).Write(writer);
			FontWriter.MarkRegion(writer, tail.Bounds(), FontWriter.Subscript);
		}
		if (hasHead)
		{
			((ILayoutNode)head).Write(writer);
			FontWriter.MarkRegion(writer, head.Bounds(), FontWriter.Superscript);
		}
	}

	internal override bool TryAdd(ILayoutNode node)
	{
		bool added = true;
		// The result of base.TryAdd is ignored, so PageSource and FieldElement nodes always count
		// as added here.
		if (node is PageSource || node is FieldElement)
		{
			base.TryAdd(node);
		}
		else if (node is FlowBlock block)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				((ContainerBase)this).Add(block.GetAt(i));
			}
			// The merged block's scripts go through AddTail and AddHead, which set the flags and
			// recalculate bounds once per item.
			if (block.hasTail)
			{
				for (int i = 0; i < block.tail.Count(); i++)
				{
					AddTail(block.tail.GetAt(i));
				}
			}
			if (block.hasHead)
			{
				for (int i = 0; i < block.head.Count(); i++)
				{
					AddHead(block.head.GetAt(i));
				}
			}
		}
		else if (node is ElementList list)
		{
			foreach (IElement item in list)
			{
				((ContainerBase)this).Add(item.Node());
			}
		}
		else if (node is LayoutRow row)
		{
			foreach (IElement item in row)
			{
				((ContainerBase)this).Add(item.Node());
			}
		}
		else
		{
			// For unsupported node types the block is left unchanged: no bounds recalculation and
			// no style reset.
			added = false;
		}
		if (added)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	internal void AddHead(ILayoutNode node)
	{
		hasHead = true;
		// The list is created lazily on the first add.
		if (head == null)
		{
			head = new ElementList();
		}
		if (node is PageSource)
		{
			((ContainerBase)head).Add(node);
		}
		else if (node is FlowBlock block)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				((ContainerBase)head).Add(block.GetAt(i));
			}
			if (block.hasTail)
			{
				for (int i = 0; i < block.tail.Count(); i++)
				{
					((ContainerBase)head).Add(block.tail.GetAt(i));
				}
			}
			if (block.hasHead)
			{
				for (int i = 0; i < block.head.Count(); i++)
				{
					((ContainerBase)head).Add(block.head.GetAt(i));
				}
			}
		}
		else
		{
			// Any node type other than PageSource or FlowBlock throws.
			throw new InvalidOperationException(PdfNamedAction.b("\u20ab㫢㗷敱猷浩㭣፥䉧砩■爫扭愯剳", 8));
		}
		UpdateBounds();
	}

	internal void AddTail(ILayoutNode node)
	{
		hasTail = true;
		if (tail == null)
		{
			tail = new ElementList();
		}
		if (node is PageSource)
		{
			((ContainerBase)tail).Add(node);
		}
		else if (node is FlowBlock block)
		{
			for (int i = 0; i < block.Count(); i++)
			{
				((ContainerBase)tail).Add(block.GetAt(i));
			}
			if (block.hasTail)
			{
				for (int i = 0; i < block.tail.Count(); i++)
				{
					((ContainerBase)tail).Add(block.tail.GetAt(i));
				}
			}
			if (block.hasHead)
			{
				for (int i = 0; i < block.head.Count(); i++)
				{
					((ContainerBase)tail).Add(block.head.GetAt(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("\u20ab㫢㗷敱猷浩㭣፥䉧砩■爫扭愯剳", 4));
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.Recalculate();
		bounds = GeometryUtil.CreateBounds();
		if (hasHead)
		{
			for (int i = 0; i < head.Count(); i++)
			{
				RectangleF itemBounds = head.GetAt(i).Bounds();
				// Head items can extend the block upward. For example, Y=10 and Height=20 with an
				// item Top of 4 gives Height=26 and Y=4, so the bottom stays at 30. Head items
				// never extend the bottom.
				if (bounds.Top > itemBounds.Top)
				{
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
		if (hasTail)
		{
			for (int i = 0; i < tail.Count(); i++)
			{
				RectangleF itemBounds = tail.GetAt(i).Bounds();
				// Tail items can extend the bottom, left and right, but never the top.
				if (bounds.Bottom < itemBounds.Bottom)
				{
					bounds.Height += itemBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeStyle()
	{
		// Index 0 is regular, 1 is bold and 2 is italic, each weighted by text length. An element
		// can count toward several styles.
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < Count(); i++)
		{
			if ((GetAt(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += GetAt(i).Text().Length;
			}
			if ((GetAt(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += GetAt(i).Text().Length;
			}
			if ((GetAt(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += GetAt(i).Text().Length;
			}
			total += GetAt(i).Text().Length;
		}
		// Each sum becomes a fraction of the total text length.
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= total;
		}
		bool matched = false;
		// Every style above the threshold is ORed into the cached style. For example, 60 bold and
		// 40 regular characters out of 100 give 0.6 and 0.4, so neither passes and the style
		// becomes Mixed.
		for (int i = 0; i < 3; i++)
		{
			if (!(shares[i] > styleThreshold))
			{
				continue;
			}
			switch (i)
			{
			case 0:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				matched = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				matched = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				matched = true;
				break;
			}
		}
		if (!matched)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal ArrayList GetRuns(bool runOption, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float origin, float unit)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		// The runs come back already sorted, so the merging below depends on the comparer's order.
		ArrayList runs = CollectRuns(runOption);
		StringBuilder text = new StringBuilder(Count());
		ScriptRun current = null;
		ScriptRun previous = null;
		int padding = 0;
		float remainder = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			ScriptRun run = runs[index] as ScriptRun;
			if (run != null)
			{
				// Only the first run gets the leading spacing, measured from origin.
				if (index == 0)
				{
					string lead = run.Spacing(origin, unit, ref remainder);
					if (lead.Length > 0)
					{
						run.SetText(lead + run.Text());
					}
				}
				// current holds the run before this one. Its text and the gap from its right edge
				// (X plus width) are added to the builder. When the new run does not continue
				// current, the collected text is written into current and current is emitted;
				// otherwise the text keeps growing.
				if (current != null)
				{
					text.Append(current.Text());
					string gap = run.Spacing(current.X() + current.Size().Width, unit, ref remainder);
					padding += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!run.Continues(current))
					{
						current.SetText(text.ToString());
						current.SetPadding(current.Padding() + padding);
						text.Length = 0;
						padding = 0;
						// A superscript or subscript run takes the anchor of the run that follows
						// it.
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				FieldElement field = runs[index] as FieldElement;
				if (field != null)
				{
					if (current != null)
					{
						text.Append(current.Text());
						// In the default mode, the gap before a field is converted into spaces.
						// For example, a gap of 13 with a space width of 5 gives a ratio of 2.6;
						// the floor is 2, and the fraction 0.6 does not exceed 0.6, so 2 spaces
						// are added. A ratio of 2.7 would give 3 spaces, and a ratio of 0.6 or
						// less gives none.
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gapWidth = field.Bounds().Right - current.Rect().Right;
							float spaceWidth = current.SpaceWidth();
							double ratio = gapWidth / spaceWidth;
							if (ratio > 0.6f)
							{
								int count = (int)Math.Floor(ratio);
								if (ratio - count > 0.6f)
								{
									count++;
								}
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.SetText(text.ToString());
						current.SetPadding(current.Padding() + padding);
						if (current.ScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(run.Anchor());
						}
						result.Add(current);
					}
					// A field ends the chain: any pending run is emitted first, then the field on
					// its own, and all merge state is cleared.
					previous = null;
					current = null;
					result.Add(field);
					text.Length = 0;
					padding = 0;
				}
			}
			// previous keeps the last non-null run; current becomes this entry, which is null when
			// the entry is a field.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		// Nothing is pending when the last entry was a field.
		if (current == null)
		{
			return result;
		}
		// Any text still collected is placed in front of the final run's text, with spacing
		// computed from the previous run.
		if (text.Length != 0 && previous != null)
		{
			string trailing = previous.Spacing(current.X() + current.Size().Width, unit, ref remainder);
			if (trailing == PdfNamedAction.b("", 8))
			{
				padding++;
			}
			current.SetPadding(current.Padding() + padding);
			current.SetText(text.ToString() + trailing + current.Text());
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Before sorting, the order is head runs (superscript), tail runs (subscript), then main runs
	/// and fields. Any other node type is skipped.
	/// </summary>
	private ArrayList CollectRuns(bool runOption)
	{
		ArrayList runs = new ArrayList();
		if (hasHead)
		{
			foreach (IElement item in head)
			{
				PageSource source = item.Node() as PageSource;
				if (source != null)
				{
					runs.Add(new ScriptRun(source, runOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTail)
		{
			foreach (IElement item in tail)
			{
				PageSource source = item.Node() as PageSource;
				if (source != null)
				{
					runs.Add(new ScriptRun(source, runOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IElement item in this)
		{
			PageSource source = item.Node() as PageSource;
			if (source != null)
			{
				runs.Add(new ScriptRun(source, runOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			FieldElement field = item.Node() as FieldElement;
			if (field != null)
			{
				runs.Add(field);
			}
		}
		runs.Sort(runComparer);
		return runs;
	}

	/// <summary>
	/// Returns only the tail elements followed by the head elements, never the main rows.
	/// </summary>
	internal ElementCollection Children()
	{
		ElementCollection children = new ElementCollection();
		if (hasTail)
		{
			foreach (IElement item in tail)
			{
				children.Add(item);
			}
		}
		if (hasHead)
		{
			foreach (IElement item in head)
			{
				children.Add(item);
			}
		}
		return children;
	}

	internal override string Text()
	{
		// Without scripts the base text is used unchanged.
		if (!(hasTail | hasHead))
		{
			return base.Text();
		}
		ArrayList parts = new ArrayList();
		for (int i = 0; i < Count(); i++)
		{
			parts.Add(GetAt(i));
		}
		if (hasTail)
		{
			for (int i = 0; i < tail.Count(); i++)
			{
				parts.Add(tail.GetAt(i));
			}
		}
		if (hasHead)
		{
			for (int i = 0; i < head.Count(); i++)
			{
				parts.Add(head.GetAt(i));
			}
		}
		// The main rows and the scripts are sorted together, so script text sits among the main
		// text in that order, and a fixed suffix is appended.
		ListSorter.Sort(parts);
		StringBuilder stringBuilder = new StringBuilder();
		for (int j = 0; j < parts.Count; j++)
		{
			stringBuilder.Append(((ILayoutNode)parts[j]).Text());
		}
		stringBuilder.Append(PdfNamedAction.b("䱦뷨뷰겲詴", 10));
		return stringBuilder.ToString();
	}

	internal RectangleF LayoutBounds()
	{
		return ContentBounds();
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		// The style is computed lazily, and only while the cached value equals the enum default.
		if (style == default(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle))
		{
			ComputeStyle();
		}
		return style;
	}

	internal override PointF Offset()
	{
		// When there are no main rows, the offset falls back to the first tail element, then to
		// the first head element, and throws if neither exists.
		if (Count() != 0)
		{
			return base.Offset();
		}
		if (hasTail)
		{
			return tail.GetAt(0).Offset();
		}
		if (hasHead)
		{
			return head.GetAt(0).Offset();
		}
		throw new InvalidOperationException(PdfNamedAction.b("偐偲偾偤偲健偩偫侵勭剳沷氹儻夥剳勨夺剳孷嬨枩夥傭倧冽偽", 13));
	}

	internal override void Offset(PointF value)
	{
		// The delta is measured from the base offset and applied to the main rows, the scripts and
		// the cached bounds, so bounds are not recomputed. For example, a base offset of (10,5)
		// with value (12,8) moves everything by (2,3).
		PointF delta = new PointF(value.X - base.Offset().X, value.Y - base.Offset().Y);
		MoveBy(delta);
		if (hasTail)
		{
			tail.MoveBy(delta);
		}
		if (hasHead)
		{
			head.MoveBy(delta);
		}
		bounds.X += delta.X;
		bounds.Y += delta.Y;
	}

	internal bool HasTail()
	{
		return hasTail;
	}

	internal bool HasHead()
	{
		return hasHead;
	}

	static FlowBlock()
	{
		styleThreshold = 0.7f;
		runComparer = ScriptRun.CreateComparer();
	}
}
