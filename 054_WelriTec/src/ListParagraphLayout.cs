/*
 * Lays out one paragraph's lines inside a column or cell and then positions them.
 * PrepareLayoutArea builds CurrentSelection from the client bounds narrowed by indents.
 * LayoutRemainder sets childrenLaidOut, which WalkTableContent reads to choose Fits or Split, and
 * RelayoutBlock can turn Done into BreakPending. FinishLayout aligns the line through AlignLine
 * and may move its children into a merge target. CurrentSelection, currentTableCell and
 * LayoutHelper are shared by nearly every method, so PrepareLayoutArea has to run before the
 * methods that read CurrentSelection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListParagraphLayout : ColumnBalancer
{
	/// <summary>
	/// Marks the layout as pending from the start, so the base class lays this element out before
	/// anything is read from it.
	/// </summary>
	public ListParagraphLayout(BodyElement owner, LayoutElement deputy) : base(owner, deputy)
	{
		isLayoutPending = true;
	}

	/// <summary>
	/// Resolves which list format governs the paragraph and reports true when its level has a
	/// non-zero number position; otherwise the result is whether the paragraph has a first-line
	/// indent.
	/// </summary>
	private bool HasListIndent(LayoutBase2 layout)
	{
		WelriTec.Documents.ParagraphStyle style;
		WelriTec.Formatting.ListFormat listFormat;
		int listlevelnum;
		WelriTec.Documents.ListStyle finalStyle;
		WelriTec.Collections.ListStyleCollection listStyles;
		WelriTec.Documents.ListLevel level;
		WelriTec.Documents.Paragraph paragraph = layout.GetDocumentObject() as WelriTec.Documents.Paragraph;
		if (null == paragraph) return false;
		style = paragraph.GetStyle();
		listFormat = null;
		// The paragraph's own list format wins whenever it has a current level; the style's format
		// is used only when the paragraph has none and the style exists, has a level and has key
		// 0.
		if (null != paragraph.ListFormat.CurrentListLevel || null == style || null == style.ListFormat.CurrentListLevel || !style.ListFormat.HasKey(0))
		{
			listFormat = paragraph.ListFormat;
		}
		else
		{
			listFormat = style.ListFormat;
		}
		if (null == listFormat || listFormat.ListType == WelriTec.Documents.ListType.NoList || null == listFormat.CurrentListLevel)
		{
			return false;
		}
		finalStyle = null;
		listStyles = paragraph.Document.ListStyles;
		// The level number and custom list style name come from the style only when the paragraph
		// itself has no current level but its style does.
		if (null == paragraph.ListFormat.CurrentListLevel && null != style && null != style.ListFormat.CurrentListLevel)
		{
			listlevelnum = style.ListFormat.ListLevelNumber;
			finalStyle = listStyles.FindByName(style.ListFormat.CustomStyleName);
		}
		else
		{
			listlevelnum = paragraph.ListFormat.ListLevelNumber;
			finalStyle = listStyles.FindByName(paragraph.ListFormat.CustomStyleName);
		}
		level = finalStyle.GetNearLevel(listlevelnum);

		if (level.NumberPosition != 0)
			return true;
		return paragraph.Format.FirstLineIndent != 0;
	}

	/// <summary>
	/// Indents are applied only while the geometry helper has no children, that is, for the first
	/// line. Each step adds to X and takes the same amount from Width, so the right edge never
	/// moves. Example: X 72, width 450, left indent 18, first-line indent 9, list level -1, not a
	/// LayoutNode: the left indent gives X 90, width 432; the first-line indent gives X 99, width
	/// 423.
	/// </summary>
	protected override void PrepareLayoutArea(LayoutBase2 layout)
	{
		System.Drawing.RectangleF layoutRect = LayoutHelper.GetClientBounds();
		BaseDocumentFormatter format = GetFormatter() as BaseDocumentFormatter;
		bool hasLeftIndent = false;
		if (format != null)
		{
			hasLeftIndent = format.GetLeftIndent() != 0f;
		}
		if (GeometryHelper.GetChildren().Count == 0)
		{
			if (hasLeftIndent && format.GetListLevel() < 0 && !(layout.GetDocumentObject() is LayoutNode))
			{
				layoutRect.X += format.GetLeftIndent();
				layoutRect.Width -= format.GetLeftIndent();
			}
			if (format.GetListLevel() < 0)
			{
				layoutRect.X += format.GetFirstLineIndent();
				layoutRect.Width -= format.GetFirstLineIndent();
			}
			if (format.GetListLevel() != -1 && !(layout.GetDocumentObject() is LayoutNode))
			{
				if (hasLeftIndent)
				{
					layoutRect.X += format.GetLeftIndent() + format.GetFirstLineIndent();
					layoutRect.Width -= format.GetLeftIndent() + format.GetFirstLineIndent();
				}
				else
				{
					layoutRect.X += format.GetFirstLineIndent();
					layoutRect.Width -= format.GetFirstLineIndent();
				}
			}
			// A LayoutNode carrying a split paragraph checks the widget just before its split
			// point. With 5 widgets and split index 1, that is widget 3. If it is a page or column
			// break, both indents are applied again.
			LayoutNode node = layout.GetDocumentObject() as LayoutNode;
			if (node != null && node.GetContent() is WelriTec.Documents.Paragraph)
			{
				WelriTec.Documents.Paragraph paragraph = node.GetContent() as WelriTec.Documents.Paragraph;
				int count = paragraph.WidgetCollection.Count;
				if (count > 1 && count != node.GetSplitIndex())
				{
					DocumentObject widget = paragraph.WidgetCollection[count - 1 - node.GetSplitIndex()];
					WelriTec.Break lastBreak = widget as WelriTec.Break;
					if (lastBreak != null && (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak))
					{
						layoutRect.X += format.GetLeftIndent() + format.GetFirstLineIndent();
						layoutRect.Width -= format.GetLeftIndent() + format.GetFirstLineIndent();
					}
				}
			}
		}
		// The new layout item becomes CurrentSelection. The cell item is given empty padding and a
		// zero start offset so no earlier inset carries over.
		CurrentSelection = layout.CreateLayoutItem(layoutRect);
		(currentTableCell as PageLayoutItem).ApplyPadding(new FrameLayoutContext.EmptyPadding());
		(currentTableCell as PageLayoutItem).SetStartOffset(0f);
	}

	/// <summary>
	/// Each following element gets a fresh ColumnBalancer placed in currentTableCell; null ends the
	/// walk.
	/// </summary>
	protected override LayoutBase2 LayoutNextObject()
	{
		if (GetNextElement() == null)
		{
			return null;
		}
		return new ColumnBalancer(GetNextElement(), currentTableCell);
	}

	/// <summary>
	/// Before children are laid out the status is always Fits. After that, the result depends on
	/// the formatter allowing overflow.
	/// </summary>
	protected override void WalkTableContent(LayoutBase2 layout)
	{
		layoutArea = layout.GetLayoutArea();
		if (!childrenLaidOut)
		{
			layoutStatus = LayoutStatus.Fits;
			return;
		}
		BaseDocumentFormatter format = GetFormatter() as BaseDocumentFormatter;
		bool fits = format != null && format.AllowsOverflow();
		// An inline shape in a table cell fails when the item width plus the shape's measured
		// width exceeds the cell's available width by more than 0.0005. Example: 300 + 120 = 420
		// against 400 gives Split.
		if (fits && format != null && GetElement() is ShapeObject
			&& (GetElement() as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline)
		{
			WelriTec.Documents.Paragraph paragraph = (GetElement() as ShapeObject).GetOwnerParagraph();
			if (paragraph != null && paragraph.IsInCell && GetLayoutItem() != null)
			{
				RectangleF itemBounds = GetLayoutItem().GetBounds();
				SizeF size = (GetElement() as Document2).MeasureSize(GetLayouter());
				float width = itemBounds.Width + size.Width;
				if (FloatComparer.Compare(width, GetCellBounds().GetAvailableWidth(), 0.0005f) > 0)
				{
					fits = false;
				}
			}
		}
		if (fits)
		{
			layoutStatus = LayoutStatus.Fits;
			return;
		}
		// On Split, the layout's remainder is kept in splitRemainder for the next pass.
		splitRemainder = layout.GetRemainder();
		layoutStatus = LayoutStatus.Split;
	}

	/// <summary>
	/// Children are laid out first. A page break after the paragraph then asks LayoutHelper for a
	/// break and turns Done into BreakPending.
	/// </summary>
	protected override void RelayoutBlock(LayoutBase2 layout)
	{
		LayoutChildren(layout);
		layoutStatus = LayoutStatus.Done;
		BaseDocumentFormatter format = layout.GetFormatter() as BaseDocumentFormatter;
		bool breakAfter = format != null && format.HasPageBreakAfter();
		if (breakAfter)
		{
			LayoutHelper.RequestBreak();
			layoutStatus = LayoutStatus.BreakPending;
		}
	}

	protected override void LayoutRemainder(LayoutBase2 layout)
	{
		LayoutChildren(layout);
		// Setting childrenLaidOut here is what lets WalkTableContent go past its early Fits
		// return.
		pendingRemainder = layout.GetRemainder();
		childrenLaidOut = true;
	}

	/// <summary>
	/// Moves the vertical cursor below the current line, less the paragraph spacing.
	/// </summary>
	protected override void UpdateVerticalPosition()
	{
		System.Drawing.RectangleF layoutRect = CurrentSelection.GetBounds();
		// Without floating layout: if the last bounds do not start at the client X, the helper is
		// reset first. Example: bottom 200, height 20, spacing 6 pt gives height 14 and a move to
		// 194.
		if (!GetLayouter().RootBlock().HasFloatingLayout())
		{
			System.Drawing.RectangleF lastBounds = LayoutHelper.GetLastBounds();
			if (lastBounds.X != LayoutHelper.GetClientBounds().X)
			{
				LayoutHelper.Reset();
			}
			layoutRect.Height -= (float)CurrentSelection.GetEntity().GetFormat().GetSpacing().ToPoints();
			LayoutHelper.MoveTo(layoutRect.Bottom);
			return;
		}
		// With floating layout, the cursor restarts at the root block's start Y and fast skipping
		// is turned off before inline pictures are measured.
		LayoutHelper.SetTop(GetLayouter().RootBlock().GetStartY());
		GetLayouter().RootBlock().SetFastSkip(false);
		GetLayouter().RootBlock().SetFastSkipY(0f);
		System.Collections.Generic.List<System.Drawing.RectangleF> centers = new List<System.Drawing.RectangleF>();
		for (int i = 0, size = CurrentSelection.GetChildren().Count; i < size; i++)
		{
			LayoutItem child = CurrentSelection.GetChildren().GetItem(i);
			if (child.GetEntity() is WelriTec.Fields.DocPicture && (child.GetEntity() as WelriTec.Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				centers.Add(child.GetBounds());
			}
		}
		if (centers.Count <= 0)
		{
			return;
		}
		// The search starts from an all-zero rectangle. Each picture whose bottom is at least as
		// low replaces it, so the last of equally low pictures wins.
		System.Drawing.RectangleF lowest = default(System.Drawing.RectangleF);
		foreach (System.Drawing.RectangleF center in centers)
		{
			lowest = lowest.Bottom > center.Bottom ? lowest : center;
		}
		// An empty result, meaning zero or negative width or height, leaves the cursor where it
		// is.
		if (lowest.IsEmpty)
		{
			return;
		}
		lowest.Height -= (float)CurrentSelection.GetEntity().GetFormat().GetSpacing().ToPoints();
		// The paragraph's break-character line height is also subtracted, so the cursor lands
		// above the last text line under the picture.
		WelriTec.Documents.Paragraph paragraph = GetCurrentParagraph();
		if (paragraph != null)
		{
			float lineHeight = 0f;
			// The height comes from run metrics when UsePsCoversion is set, otherwise from font
			// metrics of a created font.
			if (GetLayouter().UsePsCoversion())
			{
				FontMetrics metrics = GetLayouter().GetRunMetrics(GetLayouter().MeasureFormat(paragraph.BreakCharacterFormat));
				lineHeight = (float)metrics.GetHeight();
			}
			else
			{
				FontMetrics metrics = GetLayouter().GetFontMetrics(GetLayouter().CreateFont(paragraph.BreakCharacterFormat));
				lineHeight = (float)metrics.GetHeight();
			}
			lowest.Height -= lineHeight;
		}
		LayoutHelper.MoveTo(lowest.Bottom);
	}

	/// <summary>
	/// Shrinks the helper's bounds by the footnote separator height. This happens only when the
	/// format has a separator and the layout contains a footnote; location and width stay the same.
	/// </summary>
	protected override void ReserveFootnoteSpace(FontResolver resolver, LayoutBase2 layout)
	{
		if (!(GeometryHelper.GetEntity().GetFormat() as CellRunList).HasSeparator())
		{
			return;
		}
		if (!ContainsFootnote(layout))
		{
			return;
		}
		System.Drawing.RectangleF bounds = LayoutHelper.GetBounds();
		LayoutHelper.SetBounds(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, bounds.Height - (GeometryHelper.GetEntity().GetFormat() as CellRunList).GetSeparatorHeight())));
	}

	/// <summary>
	/// Only direct children of the layout item are checked; footnotes nested deeper are not found.
	/// </summary>
	private bool ContainsFootnote(LayoutBase2 layout)
	{
		foreach (LayoutItem item in layout.GetLayoutItem().GetChildren())
		{
			if (item.GetEntity() is WelriTec.Fields.Footnote)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Aligns the line first. Then, for a paragraph whose formatter merges with a previous target,
	/// every child moves to that target.
	/// </summary>
	protected override void FinishLayout()
	{
		AlignLine(CurrentSelection);
		if (!(CurrentSelection.GetEntity() is WelriTec.Documents.Paragraph))
		{
			return;
		}
		BaseDocumentFormatter format = CurrentSelection.GetEntity().GetFormat() as BaseDocumentFormatter;
		if (format == null || !format.MergesWithPrevious() || format.GetMergeTarget() == null)
		{
			return;
		}
		AlignmentMode mode = format.GetMergeTarget().GetAlignmentMode();
		foreach (LayoutItem child in CurrentSelection.GetChildren())
		{
			// Children with no alignment mode of their own take the target's mode, unless the
			// target's mode is None.
			if (mode != AlignmentMode.None && child.GetAlignmentMode() == AlignmentMode.None)
			{
				child.SetAlignmentMode(mode);
			}
			format.GetMergeTarget().GetChildren().AddItem(child);
		}
		// Clearing afterwards leaves the moved children owned only by the merge target.
		CurrentSelection.GetChildren().Clear();
	}

	/// <summary>
	/// Order: prepare the line, set its right limit, measure trailing space, adjust it for floating
	/// shapes, compress punctuation, apply the alignment, then snap the second line to the line
	/// pitch.
	/// </summary>
	private void AlignLine(LayoutItem line)
	{
		bool isLastLine = false;
		bool isBreakLine = false;
		int childCount = line.GetChildren().Count;
		line.Prepare(GetLayouter());
		BaseDocumentFormatter format = line.GetEntity().GetFormat() as BaseDocumentFormatter;
		// A framed paragraph with a set frame X is limited to frame X plus frame width; otherwise
		// the client bounds' right edge is the limit.
		if (line.GetEntity() is WelriTec.Documents.Paragraph && (format as ParagraphLayoutFormatter).IsFrame()
			&& (line.GetEntity().GetFormat() as ParagraphLayoutFormatter).GetFrameX() != float.MinValue)
		{
			line.SetMaxRight((line.GetEntity().GetFormat() as ParagraphLayoutFormatter).GetFrameX() + (line.GetEntity() as WelriTec.Documents.Paragraph).Format.FrameWidthEx);
		}
		else
		{
			line.SetMaxRight(LayoutHelper.GetClientBounds().Right);
		}
		// The formatter's alignment is converted to ContextKind by numeric value; with no
		// formatter the line is treated as left-aligned.
		ContextKind alignment = format != null ? (ContextKind)(int)format.GetAlignment() : ContextKind.Left;
		double space = GetLayouter().MeasureTrailingSpace(line);
		System.Drawing.PointF start = line.GetBounds().Location;
		// When the first child does not start at the line's origin, the start becomes the first
		// inline child. Non-inline shapes, OLE objects and pictures are skipped, so floating
		// objects never decide the start.
		if (childCount > 0 && line.GetBounds().Location != line.GetChildren().GetItem(0).GetBounds().Location)
		{
			foreach (LayoutItem child in line.GetChildren())
			{
				if (child.GetEntity() is ShapeContainer2 && (child.GetEntity() as ShapeContainer2).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					continue;
				}
				if (child.GetEntity() is WelriTec.Fields.DocOleObject && (child.GetEntity() as WelriTec.Fields.DocOleObject).OlePicture.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					continue;
				}
				if (child.GetEntity() is WelriTec.Fields.DocPicture && (child.GetEntity() as WelriTec.Fields.DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
				{
					continue;
				}
				start = child.GetBounds().Location;
				break;
			}
		}
		System.Drawing.RectangleF lineRect = new System.Drawing.RectangleF(start, new System.Drawing.SizeF((float)(line.GetBounds().Width + space), line.GetBounds().Height));
		// A wrapping floating item that starts right of the line's X changes the space to the gap
		// before the float. Example: float X 400, line right 380, last visible right 350, content
		// right 420 gives a space of 400 - 350 = 50.
		FloatingItem floating = GetLayouter().RootBlock().WrapAround(lineRect, GeometryHelper.GetEntity());
		if (!floating.GetBounds().IsEmpty)
		{
			TextWrappingStyle wrapping = floating.GetShape().GetTextWrappingStyle();
			if (wrapping != TextWrappingStyle.Inline && wrapping != TextWrappingStyle.Behind && wrapping != TextWrappingStyle.InFrontOfText
				&& floating.GetBounds().X > line.GetBounds().X)
			{
				double previousSpace = space;
				float lastRight = line.GetChildren().GetItem(GetLayouter().FindVisibleIndex(line.GetChildren(), line.GetChildren().GetLast(), false)).GetBounds().Right;
				space = floating.GetBounds().X - line.GetBounds().Right;
				if (floating.GetBounds().X > lastRight)
				{
					System.Drawing.RectangleF contentBounds = format.GetContentBounds();
					if (contentBounds.Right >= floating.GetBounds().X)
					{
						space = floating.GetBounds().X - lastRight;
					}
					else
					{
						space = previousSpace;
					}
				}
			}
		}
		WelriTec.Documents.Paragraph paragraph = GetCurrentParagraph();
		// In a cell without a frame width the space is zeroed, and any negative space is clamped
		// to 0, so alignment never moves children left.
		if (paragraph != null && IsInCellContext(paragraph) && paragraph.Format.FrameWidth == 0)
		{
			space = 0d;
		}
		if (space < 0d)
		{
			space = 0d;
		}
		// Punctuation is compressed unless the owning section's page setup says not to; without a
		// section it is compressed.
		CharacterSpacing checkCharacterSpacingControl = CharacterSpacing.compressPunctuation;
		bool expandLineBreaks = false;
		if (paragraph != null)
		{
			WelriTec.Section section = getSectionBelongTo(paragraph);
			if (section != null)
			{
				checkCharacterSpacingControl = section.PageSetup.CharacterSpacingControl;
			}
			// The two flags depend on whether the line's text equals the resolved string.
			// isBreakLine also requires that line breaks are not expanded.
			if (alignment == ContextKind.Justify && line.GetText() != BookmarkStart.ResolveString("", 0)
				&& line.GetChildren().Count > 0 && !line.GetChildren().GetItem(0).IsPlaceholder())
			{
				isLastLine = true;
			}
			expandLineBreaks = !paragraph.Document.Settings.GetCompatibility().DoNotExpandLineBreaks();
			if (alignment == ContextKind.Justify && line.GetText() == BookmarkStart.ResolveString("", 0) && !expandLineBreaks)
			{
				isBreakLine = true;
			}
		}
		if (checkCharacterSpacingControl != CharacterSpacing.doNotCompress)
		{
			CompressPunctuation(line);
		}
		// Table-of-contents paragraphs keep their positions; no alignment is applied.
		if (!IsTocParagraph(paragraph))
		{
			bool apply;
			// When a flag is set, alignment applies only to a last line that ends a section but
			// not the document, with line breaks expanded; otherwise it always applies.
			if (isLastLine || isBreakLine)
			{
				apply = isLastLine && paragraph.IsEndOfSection && !paragraph.IsEndOfDocument && expandLineBreaks;
			}
			else
			{
				apply = true;
			}
			if (apply)
			{
				// Left alignment has no case and so keeps the measured positions.
				switch (alignment)
				{
					case ContextKind.Center:
						line.AlignCenter(GetLayouter(), space);
						break;
					case ContextKind.Right:
						line.AlignRight(GetLayouter(), space);
						break;
					case ContextKind.Justify:
					case ContextKind.Distribute:
						{
							int startIndex = 0;
							// Justify reports through startIndex the first child to tag; each
							// child from there gets the line's alignment kind.
							line.Justify(GetLayouter(), space, ref startIndex);
							for (int i = startIndex; i < line.GetChildren().Count; i++)
							{
								LayoutItem child = line.GetChildren().GetItem(i);
								child.SetContextKind(alignment);
								System.Drawing.RectangleF childBounds = child.GetBounds();
								child.SetBounds(new System.Drawing.RectangleF(childBounds.X, childBounds.Y, childBounds.Width, childBounds.Height));
								if (i < line.GetChildren().Count - 1)
								{
									LayoutItem next = line.GetChildren().GetItem(i + 1);
									System.Drawing.RectangleF nextBounds = next.GetBounds();
									next.SetBounds(new System.Drawing.RectangleF(nextBounds.Location.X, nextBounds.Location.Y, nextBounds.Width, nextBounds.Height));
								}
							}
						}
						break;
				}
			}
		}
		// Runs only once, for the second line, while the first-line flag is still set. Offset is
		// the line's top minus the lower of the first line's bottom and the top margin; drift is
		// that offset modulo the pitch. Example: pitch 18, offset 12 gives lineCount 0 and a shift
		// of 6. Offset 30 gives drift 12; the shift is the descent if 12 lies between the height
		// and the pitch, otherwise the absolute value of descent minus 12.
		if (GetLayouter().RootBlock().GetLines().Count == 2 && GetLayouter().RootBlock().IsFirstLine() && line.GetTop() != float.MinValue)
		{
			GetLayouter().RootBlock().SetFirstLine(false);
			System.Drawing.RectangleF firstLine = GetLayouter().RootBlock().GetLines().GetItem(0).GetBounds();
			float top = Math.Max(firstLine.Bottom, GetLayouter().RootBlock().GetPageSetup().Margins.Top);
			float offset = line.GetTop() - top;
			double drift = offset % line.GetMetrics().GetLinePitch();
			double oyShift = 0d;
			if ((int)drift > 0)
			{
				int lineCount = (int)(offset / line.GetMetrics().GetLinePitch());
				if (lineCount == 0)
				{
					oyShift = line.GetMetrics().GetLinePitch() - offset;
					line.Offset(0d, oyShift, true);
				}
				else if (drift >= line.GetMetrics().GetHeight() && drift <= line.GetMetrics().GetLinePitch())
				{
					oyShift = line.GetMetrics().GetDescent();
					line.Offset(0d, oyShift, true);
				}
				else
				{
					oyShift = Math.Abs(line.GetMetrics().GetDescent() - drift);
					line.Offset(0d, oyShift, true);
				}
				// The cursor follows the shifted line so the next line starts below it.
				LayoutHelper.MoveTo(line.GetBounds().Bottom);
			}
		}
	}

	/// <summary>
	/// Resets spacing, then shifts each visible child left by the running total before adding half
	/// of its own compressed width. Example: widths 4 then 6 move the second child 2 and the third
	/// 5.
	/// </summary>
	private void CompressPunctuation(LayoutItem line)
	{
		float shift = 0f;
		line.ResetSpacing((WelriTec.Fields.TextRange)null, GetLayouter());
		for (int i = 0; i < line.GetChildren().Count; i++)
		{
			LayoutItem child = line.GetChildren().GetItem(i);
			if (child.IsSkipped())
			{
				continue;
			}
			child.Offset(-shift, 0d, true);
			if (child.GetEntity() is WelriTec.Fields.TextRange)
			{
				shift += (child.GetEntity() as WelriTec.Fields.TextRange).GetCompressedWidth() / 2f;
			}
			else if (child.GetEntity() is TextFragment)
			{
				shift += (child.GetEntity() as TextFragment).GetCompressedWidth() / 2f;
			}
		}
	}

	/// <summary>
	/// For codes -16 and -8 the selection moves left by its full width, or only by the excess when
	/// the width is larger. Example: width 50, rect 30 gives 20; width 20 gives 30. Code -4 moves
	/// half as far; other codes leave it in place.
	/// </summary>
	protected override void ApplyTabAlignment(short ch, float width)
	{
		System.Drawing.RectangleF rect = CurrentSelection.GetBounds();

		short _byte = ch;
		if (_byte == -16 || _byte == -8)
		{
			if (width > rect.Width)
			{
				CurrentSelection.Offset(-(width - rect.Width), 0d, false);
			}
			else
			{
				CurrentSelection.Offset(-rect.Width, 0d, false);
			}
		}
		else if (_byte == -4)
		{
			if (width > rect.Width)
			{
				CurrentSelection.Offset(-(width - rect.Width) / 2f, 0d, false);
			}
			else
			{
				CurrentSelection.Offset(-rect.Width / 2f, 0d, false);
			}
		}
	}

	/// <summary>
	/// Walks the Owner chain upward and returns the first Section, or null if the root is reached
	/// without one.
	/// </summary>
	WelriTec.Section getSectionBelongTo(WelriTec.DocumentObject docObj)
	{
		WelriTec.DocumentObject obj = docObj;
		while (!(obj is WelriTec.Section) && obj.Owner != null)
		{
			obj = obj.Owner;
		}
		return obj as WelriTec.Section;
	}

	/// <summary>
	/// Returns the entity itself when it is a paragraph, or a LayoutNode's content when that is a
	/// paragraph; otherwise null.
	/// </summary>
	WelriTec.Documents.Paragraph GetCurrentParagraph()
	{
		if (CurrentSelection.GetEntity() as WelriTec.Documents.Paragraph != null)
		{
			return CurrentSelection.GetEntity() as WelriTec.Documents.Paragraph;
		}
		if (CurrentSelection.GetEntity() as LayoutNode != null)
		{
			if ((CurrentSelection.GetEntity() as LayoutNode).GetContent() as WelriTec.Documents.Paragraph != null)
			{
				return (CurrentSelection.GetEntity() as LayoutNode).GetContent() as WelriTec.Documents.Paragraph;
			}
		}
		return null;
	}

	/// <summary>
	/// True when the first child is a table of contents, or a hyperlink field whose bookmark name
	/// starts with the resolved prefix; null or empty input gives false.
	/// </summary>
	internal bool IsTocParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		if (paragraph == null)
		{
			return false;
		}
		if (paragraph.ChildObjects.FirstItem == null)
		{
			return false;
		}
		if (paragraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
		{
			return true;
		}
		if (!(paragraph.ChildObjects.FirstItem is WelriTec.Fields.Field))
		{
			return false;
		}
		if ((paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field).Type != WelriTec.FieldType.FieldHyperlink)
		{
			return false;
		}
		string bookmarkName = new WelriTec.Hyperlink(paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName;
		if (bookmarkName == null)
		{
			return false;
		}
		return bookmarkName.StartsWith(WelriTec.BookmarkStart.ResolveString("", 8));
	}

	/// <summary>
	/// The outline is updated only when the cell's page item is selected.
	/// </summary>
	protected override void LayoutColumns()
	{
		GetFormatter();
		WelriTec.Documents.Paragraph paragraph = GetCurrentParagraph();
		if ((currentTableCell as PageLayoutItem).IsSelected())
		{
			UpdateOutline(paragraph);
		}
	}

	/// <summary>
	/// Adds an outline entry when the selected indices include the paragraph's outline level and
	/// the geometry has positive width.
	/// </summary>
	private void UpdateOutline(WelriTec.Documents.Paragraph paragraph)
	{
		if ((currentTableCell as PageLayoutItem).GetSelectedIndices().Count <= 0)
		{
			return;
		}
		int outlineLevel = paragraph.Format.OutlineLevelEx;
		if (!(currentTableCell as PageLayoutItem).GetSelectedIndices().Contains(outlineLevel))
		{
			return;
		}
		System.Drawing.RectangleF bounds = GeometryHelper.GetBounds();
		if (bounds.Width > 0f)
		{
			currentTableCell.AddOutlineEntry(GeometryHelper);
		}
	}
}
