/*
 * Turns page elements into flow-document groups. Sequences and styled groups become a bounded
 * group of paragraphs, a lone layout becomes a flow entry, and anything else goes to the base
 * visitor. For a sequence, BuildFormat derives line spacing, margins, alignment and position from
 * its geometry, CollectItems flattens its rows into text segments and layouts, and AppendSegments
 * merges neighbouring segments into paragraphs. Vertical position carries from one call to the
 * next through DocumentState.lke, DocumentState.ljs and yfq, so elements must be visited in
 * document order.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ContextWalker : ElementVisitor
{
	/// <summary>
	/// Set by TryBuildGroup: true when it built a group itself, false when it handed the element to
	/// the base visitor; the entry point adds currentGroup to the document only when this is true.
	/// </summary>
	private bool groupCompleted;

	/// <summary>
	/// Passed into every FlowEntry that AppendLayout creates after SetFlowOption stores it.
	/// </summary>
	private bool flowOption;

	/// <summary>
	/// Group under construction; AppendSegments flushes merged paragraphs into it mid-loop, so
	/// TryBuildGroup assigns it before calling AppendSegments.
	/// </summary>
	private ElementGroup currentGroup;

	internal ContextWalker(ElementVisitor parent, DocumentContext2 context)
		: base(parent, context)
	{
	}

	internal ContextWalker(DocumentContext2 context)
		: this(null, context)
	{
	}

	internal override bool __n5feceb66ffc86f38d952786c(Element3 element)
	{
		// TryBuildGroup writes currentGroup through the out parameter, so a delegated element
		// leaves it null.
		bool handled = TryBuildGroup(element, out currentGroup);
		if (handled && groupCompleted)
		{
			DocumentState.lkc().Add(currentGroup);
		}
		return handled;
	}

	internal bool TryBuildGroup(Element3 element, out ElementGroup group)
	{
		group = null;
		// Sequences and styled groups take the grouping path; a plain layout becomes the group by
		// itself, because AppendLayout receives a null group.
		if (!IsGroupOrSequence(element))
		{
			if (IsLayout(element))
			{
				AppendLayout((ElementLayout)element, ref group);
				groupCompleted = true;
				return true;
			}
			bool handled = base.ljp(element);
			groupCompleted = false;
			return handled;
		}
		StyledGroup styledGroup = element as StyledGroup;
		if (styledGroup != null)
		{
			// A styled group is rewrapped as a new sequence holding each cell's current element,
			// with lhk given the group's lhj() value, then reprocessed; the recursion ends because
			// the wrapper is an ElementSequence.
			ElementSequence sequence = new ElementSequence();
			sequence.lhk(element.lhj());
			foreach (CellCursor item in styledGroup)
			{
				sequence.Add(item.Current());
			}
			return TryBuildGroup(sequence, out group);
		}
		ElementSequence elementSequence = (ElementSequence)element;
		elementSequence.__n0b918943df0962bc7a1824c0();
		// The format is built before items are collected because BuildFormat updates the shared
		// vertical position that later layouts move on from.
		ColumnLayout format = BuildFormat(elementSequence);
		group = new BoundedElement(format);
		currentGroup = group;
		ArrayList container = CollectItems(elementSequence);
		AppendSegments(container, ref group);
		groupCompleted = true;
		return true;
	}

	/// <summary>
	/// Picks the alignment whose edge of the layout lies closest to the anchor: left edges, right
	/// edges or lhi() X positions. For example, differences of 40, 3 and 12 give index 1, so Right.
	/// </summary>
	private static ColumnLayout BuildAlignmentFormat(ElementLayout layout)
	{
		HorizontalAlignmentEnum occurrenceHAlignment = HorizontalAlignmentEnum.Left;
		double[] array = new double[3];
		bool found = false;
		Element3 anchor = ItemFactory.nxl(layout, ref found);
		array[0] = Math.Abs(layout.GetBounds().Left - anchor.__ne7f6c011776e8db7cd330b54().Left);
		array[1] = Math.Abs(layout.GetBounds().Right - anchor.__ne7f6c011776e8db7cd330b54().Right);
		array[2] = Math.Abs(layout.lhi().X - anchor.lhi().X);
		ListStatistics.FindMin(array, out int closest);
		if (closest == 2)
		{
			occurrenceHAlignment = HorizontalAlignmentEnum.Center;
		}
		else if (closest == 1)
		{
			occurrenceHAlignment = HorizontalAlignmentEnum.Right;
		}
		else
		{
			// Reached only if FindMin reports an index outside 0 to 2.
			if (closest != 0)
			{
				throw new InvalidOperationException("");
			}
			occurrenceHAlignment = HorizontalAlignmentEnum.Left;
		}
		ColumnLayout obj = new ColumnLayout();
		obj.aoeh(FormatAttributeEnum.HorizontalAlignment, occurrenceHAlignment);
		return obj;
	}

	/// <summary>
	/// True only when the parent is a LayoutBuilder that is not horizontal; any other parent counts
	/// as horizontal.
	/// </summary>
	private static bool IsInVerticalLayout(Element3 element)
	{
		if (element.lhj() is LayoutBuilder)
		{
			return !((LayoutBuilder)element.lhj()).IsHorizontal();
		}
		return false;
	}

	/// <summary>
	/// Runs of text segments are merged while the text check and segment.qsq(current) both pass; a
	/// failing pair flushes current as a paragraph. Any non-segment item also flushes the pending
	/// segment, and layouts are appended in place, so item order is kept.
	/// </summary>
	private void AppendSegments(ArrayList items, ref ElementGroup group)
	{
		TextSegment current = null;
		TextSegment previous = null;
		float position = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			TextSegment segment = items[i] as TextSegment;
			if (segment != null)
			{
				if (current == null)
				{
					// Current is null here, so previous becomes null too; the trailing gap step
					// therefore runs only when the last run had an earlier flushed segment.
					previous = current;
					current = segment;
				}
				else if (current.qst().IndexOf("") == -1 && segment.qsq(current))
				{
					current.qsq(current.qst() + segment.qst());
				}
				else
				{
					ParagraphElement value = CreateParagraph(current);
					// This adds to currentGroup while the flush below adds to group; TryBuildGroup
					// makes both the same object.
					currentGroup.Add(value);
					previous = current;
					current = segment;
				}
				continue;
			}
			if (current != null)
			{
				group.Add(CreateParagraph(current));
				current = null;
			}
			ElementLayout layout = items[i] as ElementLayout;
			if (layout != null)
			{
				AppendLayout(layout, ref group);
			}
		}
		if (current != null)
		{
			if (previous != null)
			{
				string gap = current.qsq(previous.qta().Right, -1f, ref position);
				// A single-space gap is prefixed to the final text and qss() is raised by one to
				// match the longer text.
				if (gap == " ")
				{
					current.qsq(gap + current.qst());
					current.qsq(current.qss() + 1);
				}
			}
			ParagraphElement last = CreateParagraph(current);
			if (group is BoundedElement)
			{
				((BoundedElement)group).Bounds = current.qsu();
			}
			group.Add(last);
		}
	}

	private void AppendLayout(ElementLayout layout, ref ElementGroup group)
	{
		// The layout counts as horizontal unless its parent is a vertical LayoutBuilder; the entry
		// becomes the group when there is none yet.
		FlowEntry entry = new FlowEntry(layout, !IsInVerticalLayout(layout), flowOption, layout.GetSelected(), BuildAlignmentFormat(layout));
		if (group == null)
		{
			group = entry;
		}
		else
		{
			group.Add(entry);
		}
		bool found = false;
		Element3 anchor = ItemFactory.nxl(layout, ref found);
		// The layout's bottom-left corner, mapped through the anchor, becomes the shared vertical
		// position from which the next sequence's top margin is measured.
		PointF pointF = anchor.__nd4735e3a265e16eee03f5971(new PointF(layout.GetBounds().Left, layout.GetBounds().Bottom));
		DocumentState.lke(pointF.Y);
	}

	private ParagraphElement CreateParagraph(TextSegment segment)
	{
		ColumnLayout format = new ColumnLayout();
		// DocumentState.ljy chooses one combined Font attribute over separate face, style and
		// size; colour is always set.
		if (!DocumentState.ljy)
		{
			format.aoeh(FormatAttributeEnum.FontFace, segment.qsy());
			format.aoeh(FormatAttributeEnum.FontStyle, segment.qsz());
			format.aoeh(FormatAttributeEnum.FontSize, segment.qsx());
		}
		else
		{
			format.aoeh(FormatAttributeEnum.Font, segment.qsr());
		}
		format.aoeh(FormatAttributeEnum.Color, segment.qtb());
		return new ParagraphElement(segment.qst(), segment.qsw(), format, segment.qss());
	}

	private ArrayList CollectItems(ElementSequence sequence)
	{
		ArrayList arrayList = new ArrayList();
		// Rows with more than one element are sorted by left edge first, so text is read left to
		// right.
		for (int i = 0; i < sequence.lin(); i++)
		{
			ElementCollection row = sequence.lhv(i);
			if (row.lip() > 1)
			{
				row.lhv(PageElementSortDimensionEnum.Left, false);
			}
			for (int j = 0; j < row.lip(); j++)
			{
				StyledGroup styledGroup = row.__n5feceb66ffc86f38d952786c(j) as StyledGroup;
				// Elements that are neither styled groups nor layouts are dropped.
				if (styledGroup == null)
				{
					ElementLayout layout = row.__n5feceb66ffc86f38d952786c(j) as ElementLayout;
					if (layout != null)
					{
						arrayList.Add(layout);
					}
					continue;
				}
				// The right limit is -1 when ljz is the default mode, otherwise the sequence's
				// right edge.
				ArrayList container = styledGroup.__n5feceb66ffc86f38d952786c(DocumentState.ljy, DocumentState.ljz, sequence.__ne7f6c011776e8db7cd330b54().Left, (DocumentState.ljz == default(RecognitionMode)) ? (-1f) : sequence.__ne7f6c011776e8db7cd330b54().Right);
				if (container.Count == 0)
				{
					continue;
				}
				TextSegment lastSegment = container[container.Count - 1] as TextSegment;
				// In every row but the last, each styled group's final segment gets a '\r' (when
				// ljx) or a space and one more in qss().
				if (lastSegment != null && i != sequence.lin() - 1)
				{
					lastSegment.qsq(lastSegment.qst() + (DocumentState.ljx ? '\r' : ' '));
					lastSegment.qsq(lastSegment.qss() + 1);
				}
				arrayList.AddRange(container);
			}
		}
		return arrayList;
	}

	private ColumnLayout BuildFormat(ElementSequence sequence)
	{
		ColumnLayout format = new ColumnLayout();
		float width = sequence.__n4ec9599fc203d176a301536c();
		bool flag = true;
		// The sequence counts as continuing the previous one when its parent matches
		// DocumentState.ljs on both compared members; otherwise yfq is cleared.
		if (DocumentState.ljs != null && sequence.lhj() != null && DocumentState.ljs.__ne7f6c011776e8db7cd330b54() == sequence.lhj().__ne7f6c011776e8db7cd330b54() && DocumentState.ljs.__n3fdba35f04dc8c462986c992() == sequence.lhj().__n3fdba35f04dc8c462986c992())
		{
			flag = false;
		}
		else
		{
			yfq = null;
		}
		Element3 container = sequence.lhj();
		// Climbs to the outermost ancestor in an unbroken chain of ElementGroup3 parents.
		while (container != null && container.lhj() is ElementGroup3)
		{
			container = container.lhj();
		}
		if (flag && !(container is ElementGroup3))
		{
			format.aoeh(FormatAttributeEnum.LineInterval, (DocumentState.ljz == default(RecognitionMode)) ? sequence.liv() : sequence.liu());
		}
		else
		{
			float num = sequence.liu();
			float num4 = Math.Max(sequence.__n5f9c4ab08cac7457e9111a30(), (yfq != null) ? yfq.__n5f9c4ab08cac7457e9111a30() : sequence.__n5f9c4ab08cac7457e9111a30());
			float num5 = (num4 > 10f) ? num4 : 10f;
			// Spacing grows by its excess over the larger of this and the previous sequence's
			// value, floored at 10. For example, 14 and 12 give 14 + 2/12 ≈ 14.17.
			num += (num - num5) / num5;
			format.aoeh(FormatAttributeEnum.LineInterval, num);
		}
		format.aoeh(FormatAttributeEnum.HorizontalAlignment, sequence.__n6b86b273ff34fce19d6b804e());
		PointF pointF = sequence.lhj().__nd4735e3a265e16eee03f5971(new PointF(sequence.__ne7f6c011776e8db7cd330b54().Left, sequence.__ne7f6c011776e8db7cd330b54().Top));
		// Distance from the previous element's bottom to this sequence's top, in the parent's
		// mapped coordinates.
		float num2 = pointF.Y - DocumentState.lke();
		if (flag)
		{
			if (container is ElementGroup3 && sequence.lip() > 0)
			{
				float top = sequence.lhv(0).__ne7f6c011776e8db7cd330b54().Y;
				Element3 previous = DocumentState.ljs;
				while (previous != null && !(previous.__ne7f6c011776e8db7cd330b54() == container.__ne7f6c011776e8db7cd330b54() && previous.__n3fdba35f04dc8c462986c992() == container.__n3fdba35f04dc8c462986c992()))
				{
					previous = previous.lhj();
				}
				// The gap is used when it exceeds 1 and an ancestor of the previous parent matches
				// the container; otherwise the first row's offset below the container top,
				// floored.
				float topMargin = (num2 > 1f && previous != null) ? num2 : ((float)Math.Floor((double)(top - container.__ne7f6c011776e8db7cd330b54().Y)));
				format.aoeh(FormatAttributeEnum.TopMargin, topMargin);
			}
			else
			{
				// Negative gaps clamp to 0; others are floored, so 7.8 becomes 7.
				format.aoeh(FormatAttributeEnum.TopMargin, (num2 < 0f) ? 0f : ((float)Math.Floor(num2)));
			}
		}
		else if (DocumentState.ljz != default(RecognitionMode))
		{
			format.aoeh(FormatAttributeEnum.TopMargin, (num2 < 0f) ? 0f : ((float)Math.Floor(num2)));
		}
		// Updated only after the comparison above, so the next call sees this sequence's parent.
		DocumentState.ljs = sequence.lhj();
		// A left offset at or past the style sheet width falls back to 0.
		if (DocumentState.lkc().GetStyleSheet().aoei(FormatAttributeEnum.Width) && pointF.X >= (float)DocumentState.lkc().GetStyleSheet().aoej(FormatAttributeEnum.Width))
		{
			pointF.X = 0f;
		}
		format.aoeh(FormatAttributeEnum.LeftMargin, pointF.X);
		PointF pointF2 = sequence.lhj().__nd4735e3a265e16eee03f5971(new PointF(sequence.__ne7f6c011776e8db7cd330b54().Right, sequence.__ne7f6c011776e8db7cd330b54().Bottom));
		// A right margin is set only for multi-row sequences, when ljx is off, a width is known
		// and the parent is narrower than that width; it clamps at 0.
		if (sequence.lin() > 1 && !DocumentState.ljx && DocumentState.lkc().GetStyleSheet().aoei(FormatAttributeEnum.Width))
		{
			RectangleF rectangleF = sequence.lhj().__ne7f6c011776e8db7cd330b54();
			if (rectangleF.Width < (float)DocumentState.lkc().GetStyleSheet().aoej(FormatAttributeEnum.Width))
			{
				RectangleF rectangleF2 = sequence.lhj().__ne7f6c011776e8db7cd330b54();
				float right = rectangleF2.Right - width;
				RectangleF rectangleF3 = sequence.__ne7f6c011776e8db7cd330b54();
				float num7 = right - rectangleF3.X;
				format.aoeh(FormatAttributeEnum.RightMargin, (num7 < 0f) ? 0f : num7);
			}
		}
		RectangleF rectangleF4 = sequence.__ne7f6c011776e8db7cd330b54();
		// With bounds width 120, width 100 and height 52, num9 is 1.04, and 52 − 52/1.04 = 2 is
		// added to lkf.
		float num9 = 1f + (rectangleF4.Width / width - 1f) / 5f;
		RectangleF rectangleF5 = sequence.__ne7f6c011776e8db7cd330b54();
		float height = rectangleF5.Height;
		RectangleF rectangleF6 = sequence.__ne7f6c011776e8db7cd330b54();
		DocumentState.lkd(DocumentState.lkf() + (height - rectangleF6.Height / num9));
		DocumentState.lke(pointF2.Y);
		StyledGroup firstGroup = sequence.lie(0, 0).Current() as StyledGroup;
		if (firstGroup != null)
		{
			RectangleF rectangleF7;
			if (firstGroup.HasSecond() || firstGroup.HasFirst())
			{
				rectangleF7 = firstGroup.yew(0).Current().__ne7f6c011776e8db7cd330b54();
			}
			else
			{
				rectangleF7 = firstGroup.Bounds3();
			}
			// Y moves down by the previous bottom's overlap with the group top, but only when that
			// overlap is between zero and one __n5f9c4ab08cac7457e9111a30 value.
			float offset = DocumentState.lke() - rectangleF7.Top;
			float num10 = (offset > 0f && offset < sequence.__n5f9c4ab08cac7457e9111a30()) ? offset : 0f;
			format.aoeh(FormatAttributeEnum.Y, rectangleF7.Y + num10);
			format.aoeh(FormatAttributeEnum.X, rectangleF7.X);
			format.aoeh(FormatAttributeEnum.Height, rectangleF7.Height + sequence.__n5f9c4ab08cac7457e9111a30() * 1.5f);
		}
		// Kept so the next continuing sequence can compare its spacing value against this one.
		yfq = sequence;
		return format;
	}

	private static bool IsGroupOrSequence(Element3 element)
	{
		if (!(element is ElementSequence))
		{
			return element is StyledGroup;
		}
		return true;
	}

	private static bool IsLayout(Element3 element)
	{
		return element is ElementLayout;
	}

	/// <summary>
	/// Affects only flow entries created after the call.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlowOption(bool value)
	{
		flowOption = value;
	}
}
