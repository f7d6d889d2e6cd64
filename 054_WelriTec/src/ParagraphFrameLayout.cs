/*
 * Lays out a paragraph, or a ParagraphHolder that wraps one, on top of BodyLayoutPass and then
 * places the finished lines within their frame. PrepareLayout turns the PageGeometry bounds into
 * the starting rectangle, minus any indents, and creates Node from it. Later overrides read and
 * change that Node and PageGeometry, so PrepareLayout has to run before them. ProcessWrappedTable
 * picks Fitted or Split from the IsLaidOut flag that CompleteLayout sets. PositionFrame works out
 * a horizontal slack (xMove), clamps it, and applies it according to the frame alignment. It may
 * then snap the frame's top to a line grid.
 */
using System;

internal class ParagraphFrameLayout : BodyLayoutPass
{
	public ParagraphFrameLayout(IIndexedCollection items, IRegion region) : base(items, region)
	{
		IsFrameLayout = true;
	}

	/// <summary>
	/// Reports whether the owner is a list paragraph that is indented. That holds when the resolved
	/// list level has a nonzero NumberPosition or the paragraph has a nonzero first-line indent. An
	/// owner that is not a Paragraph gives false.
	/// </summary>
	private bool HasListIndent(LayoutBase2 layout)
	{
		WelriTec.Documents.Paragraph paragraph = layout.GetOwnerObject() as WelriTec.Documents.Paragraph;
		if (paragraph == null)
		{
			return false;
		}

		WelriTec.Documents.ParagraphStyle paragraphStyle = paragraph.GetStyle();
		WelriTec.Formatting.ListFormat listFormat = null;
		// The style's list is taken only when the paragraph has no list level of its own and its
		// style does. For example, a paragraph with no CurrentListLevel whose style has one gives
		// useStyleList true.
		bool useStyleList = paragraph.ListFormat.CurrentListLevel == null && paragraphStyle != null && paragraphStyle.ListFormat.CurrentListLevel != null;
		// When useStyleList is true but HasKey(0) fails, the paragraph's own ListFormat is chosen.
		// Its CurrentListLevel is null, so the check below returns false.
		if (useStyleList && paragraphStyle.ListFormat.HasKey(0))
		{
			listFormat = paragraphStyle.ListFormat;
		}
		else
		{
			listFormat = paragraph.ListFormat;
		}

		if (listFormat == null || listFormat.ListType == WelriTec.Documents.ListType.NoList || listFormat.CurrentListLevel == null)
		{
			return false;
		}

		WelriTec.Collections.ListStyleCollection listStyles = paragraph.Document.ListStyles;
		int listLevelNumber;
		WelriTec.Documents.ListStyle listStyle;
		// The level number and custom style name come from the source chosen by useStyleList, not
		// from listFormat itself.
		if (useStyleList)
		{
			listLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
			listStyle = listStyles.FindByName(paragraphStyle.ListFormat.CustomStyleName);
		}
		else
		{
			listLevelNumber = paragraph.ListFormat.ListLevelNumber;
			listStyle = listStyles.FindByName(paragraph.ListFormat.CustomStyleName);
		}

		WelriTec.Documents.ListLevel listLevel = listStyle.GetNearLevel(listLevelNumber);
		if (listLevel.NumberPosition != 0f)
		{
			return true;
		}

		return paragraph.Format.FirstLineIndent != 0f;
	}

	protected override void PrepareLayout(LayoutBase2 layout)
	{
		// Starts from the current page bounds. Indents narrow this rectangle only while the layout
		// context has no children yet.
		System.Drawing.RectangleF combinedRect = PageGeometry.GetBounds();
		ParagraphLayoutInfo para = GetLayoutInfo() as ParagraphLayoutInfo;
		bool bWrapText = false;
		if (para != null)
		{
			// bWrapText is true exactly when the paragraph has a nonzero first-line indent.
			bWrapText = para.GetFirstLineIndent() != 0f;
		}

		if (LayoutContext.GetChildren().Count == 0)
		{
			bool isHolder = layout.GetOwnerObject() is ParagraphHolder;
			// Indents stack across these blocks. With outline index 3, first-line indent 10 and
			// left indent 20, only the third block runs: X += 30 and Width -= 30. With index -1 on
			// a non-holder, the first two blocks add 10 and then 20.
			if (bWrapText && para.GetOutlineIndex() < 0 && !isHolder)
			{
				combinedRect.X += para.GetFirstLineIndent();
				combinedRect.Width -= para.GetFirstLineIndent();
			}

			if (para.GetOutlineIndex() < 0)
			{
				combinedRect.X += para.GetLeftIndent();
				combinedRect.Width -= para.GetLeftIndent();
			}

			// Any outline index other than -1 comes here. A negative index other than -1 therefore
			// also got the two blocks above.
			if (para.GetOutlineIndex() != -1 && !isHolder)
			{
				if (bWrapText)
				{
					combinedRect.X += para.GetFirstLineIndent() + para.GetLeftIndent();
					combinedRect.Width -= para.GetFirstLineIndent() + para.GetLeftIndent();
				}
				else
				{
					combinedRect.X += para.GetLeftIndent();
					combinedRect.Width -= para.GetLeftIndent();
				}
			}

			// For a holder, the widget counted back from the end by the start index is checked.
			// For example, 5 widgets and start index 1 checks index 3. A page or column break
			// there adds both indents.
			ParagraphHolder wparagraph = layout.GetOwnerObject() as ParagraphHolder;
			if (wparagraph != null && wparagraph.GetParagraph() is WelriTec.Documents.Paragraph)
			{
				var cellOwnerPara = wparagraph.GetParagraph() as WelriTec.Documents.Paragraph;
				int len = cellOwnerPara.WidgetCollection.Count;
				if (len > 1 && len != wparagraph.GetStartIndex())
				{
					var widget = cellOwnerPara.WidgetCollection[len - 1 - wparagraph.GetStartIndex()];
					if (widget is WelriTec.Break)
					{
						WelriTec.Documents.BreakType breakType = (widget as WelriTec.Break).BreakType;
						if (breakType == WelriTec.Documents.BreakType.PageBreak || breakType == WelriTec.Documents.BreakType.ColumnBreak)
						{
							combinedRect.X += para.GetFirstLineIndent() + para.GetLeftIndent();
							combinedRect.Width -= para.GetFirstLineIndent() + para.GetLeftIndent();
						}
					}
				}
			}
		}

		// Creates Node from the adjusted rectangle. Then the region's tab state is reset with a
		// fresh TabStop and a zero tab position before the lines are laid out.
		Node = layout.CreateNode(combinedRect);
		(Region as LayoutContext2).SetTab(new TabStopLayout.TabStop());
		(Region as LayoutContext2).SetTab(0f);
	}

	/// <summary>
	/// Builds a plain BodyLayoutPass over the same region for the current elements, or returns null
	/// when there are none.
	/// </summary>
	protected override LayoutBase2 BuildFlowItem()
	{
		if (Elements() != null)
		{
			return new BodyLayoutPass(Elements(), Region);
		}

		return null;
	}

	protected override void ProcessWrappedTable(LayoutBase2 layout)
	{
		// Before CompleteLayout has set IsLaidOut, the pass is simply marked Fitted.
		CurrentContext = layout.GetContext();
		if (!IsLaidOut)
		{
			State = LayoutState.Fitted;
			return;
		}

		var para = GetLayoutInfo() as ParagraphLayoutInfo;
		// A paragraph with tabs normally stays Fitted. The inline-shape check below can reverse
		// that.
		bool flag = para != null && para.HasTabs();
		if (flag && FindFieldRange() is WelriTec.Fields.ShapeObject && (FindFieldRange() as WelriTec.Fields.ShapeObject).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			WelriTec.Documents.Paragraph para1 = (FindFieldRange() as WelriTec.Fields.ShapeObject).GetOwnerParagraph();
			if (para1 != null && para1.IsInCell && GetPreviousNode() != null)
			{
				// Compares the previous node's width plus the measured shape width with the client
				// width, using a 0.0005 tolerance. For example, 300 + 250 against 500 gives 550 >
				// 500, so flag is cleared and the pass splits.
				float shTotalWidth = GetPreviousNode().GetBounds().Width + (FindFieldRange() as IMeasurable).Measure(GetFontResolver()).Width;
				if (FloatComparer.Compare(shTotalWidth, GetClientArea().GetWidth(), 0.0005f) > 0)
				{
					flag = false;
				}
			}
		}

		if (flag)
		{
			State = LayoutState.Fitted;
			return;
		}

		// Splitting records the current layout position so the layout can resume from there.
		ResumePosition = layout.GetPosition();
		State = LayoutState.Split;
	}

	protected override void LayoutChildren(LayoutBase2 layout)
	{
		LayoutBody(layout);
		State = LayoutState.Measured;
		// A wrapped paragraph commits the page geometry right away and moves past Measured to
		// Committed.
		var para = layout.GetLayoutInfo() as ParagraphLayoutInfo;
		bool textWrappingStyle = para != null && para.IsWrapped();
		if (textWrappingStyle)
		{
			PageGeometry.Commit();
			State = LayoutState.Committed;
		}
	}

	protected override void CompleteLayout(LayoutBase2 layout)
	{
		LayoutBody(layout);
		// Stores the end position and sets IsLaidOut, which ProcessWrappedTable reads.
		EndPosition = layout.GetPosition();
		IsLaidOut = true;
	}

	protected override void AdjustRowHeights()
	{
		System.Drawing.RectangleF baseRect = Node.GetBounds();
		// Without a floating top, the bottom is the node bottom minus space-after. For example, Y
		// 100, height 40 and space-after 6 give a bottom of 134.
		if (!GetFontResolver().GetActiveItem().HasFloatingTop())
		{
			System.Drawing.RectangleF initialRect = PageGeometry.GetInitialBounds();
			// The bottom is reset first when the bounds have moved sideways from their initial X.
			if (initialRect.X != PageGeometry.GetBounds().X)
			{
				PageGeometry.ResetBottom();
			}

			baseRect.Height -= (float)Node.GetWidget().Identity().GetFormat().GetSpaceAfter();
			PageGeometry.SetBottom((double)baseRect.Bottom);
			return;
		}

		// Uses the floating top once, then clears both its flag and its value so a later call
		// takes the plain path.
		PageGeometry.SetTop((double)GetFontResolver().GetActiveItem().GetFloatingTop());
		GetFontResolver().GetActiveItem().SetHasFloatingTop(false);
		GetFontResolver().GetActiveItem().SetFloatingTop(0f);
		System.Collections.Generic.List<System.Drawing.RectangleF> rectMaxWrappingBounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
		int count = Node.GetChildren().Count;
		for (int i = 0; i < count; i++)
		{
			// Gathers the bounds of only the inline pictures among the node's direct children.
			LayoutNode child = Node.GetChildren().GetAt(i);
			if (child.GetWidget() is WelriTec.Fields.DocPicture && (child.GetWidget() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
			{
				rectMaxWrappingBounds.Add(child.GetBounds());
			}
		}

		if (rectMaxWrappingBounds.Count <= 0)
		{
			return;
		}

		// b starts as an empty rectangle at the origin. On a tie in Bottom, the later rectangle
		// wins. If the result is still empty, nothing changes.
		System.Drawing.RectangleF b = default(System.Drawing.RectangleF);
		foreach (System.Drawing.RectangleF r in rectMaxWrappingBounds)
		{
			b = b.Bottom > r.Bottom ? b : r;
		}

		if (b.IsEmpty)
		{
			return;
		}

		b.Height -= (float)Node.GetWidget().Identity().GetFormat().GetSpaceAfter();
		WelriTec.Documents.Paragraph para = null;
		if (Node.GetWidget() is WelriTec.Documents.Paragraph)
		{
			para = Node.GetWidget() as WelriTec.Documents.Paragraph;
		}
		else if (Node.GetWidget() is ParagraphHolder && (Node.GetWidget() as ParagraphHolder).GetParagraph() is WelriTec.Documents.Paragraph)
		{
			para = (Node.GetWidget() as ParagraphHolder).GetParagraph() as WelriTec.Documents.Paragraph;
		}

		// Also removes the ascent of the paragraph-mark font. For example, a picture at Y 200 with
		// height 50, space-after 6 and ascent 12 leaves height 32, so the bottom is 232.
		if (para != null)
		{
			float firstLineHeight = 0f;
			// Run font metrics are used in PS-conversion mode. Otherwise the plain font metrics
			// are used.
			if (GetFontResolver().GetUsePsConversion())
			{
				FontMetrics runMetrics = GetFontResolver().GetRunFontMetrics(GetFontResolver().GetRunFont(para.BreakCharacterFormat));
				firstLineHeight = (float)runMetrics.GetAscent();
			}
			else
			{
				FontMetrics fontMetrics = GetFontResolver().GetFontMetrics(GetFontResolver().GetFont(para.BreakCharacterFormat));
				firstLineHeight = (float)fontMetrics.GetAscent();
			}

			b.Height -= firstLineHeight;
		}

		PageGeometry.SetBottom((double)b.Bottom);
	}

	protected override void ReserveFootnoteSpace(FontResolver resolver, LayoutBase2 layout)
	{
		// When block spacing exists and the previous node holds a footnote, the bounds are
		// shortened by that spacing. For example, an area height of 700 with spacing 20 gives 680.
		if ((LayoutContext.GetWidget().Identity() as BlockSpacing).HasSpacing() && HasFootnote(layout))
		{
			PageGeometry.SetBounds(new System.Drawing.RectangleF(PageGeometry.GetArea().Location, new System.Drawing.SizeF(PageGeometry.GetArea().Width, (PageGeometry.GetArea().Height - (LayoutContext.GetWidget().Identity() as BlockSpacing).GetSpacing()))));
		}
	}

	private bool HasFootnote(LayoutBase2 layout)
	{
		// Looks only at the direct children of the previous node.
		foreach (var child in layout.GetPreviousNode().GetChildren())
		{
			if (child.GetWidget() is WelriTec.Fields.Footnote)
			{
				return true;
			}
		}

		return false;
	}

	protected override void MoveChildrenToFrame()
	{
		// The frame is positioned first, so the children are moved with their final positions.
		PositionFrame(Node);
		if (!(Node.GetWidget() is WelriTec.Documents.Paragraph))
		{
			return;
		}

		var para = Node.GetWidget().Identity() as ParagraphLayoutInfo;
		if (para == null || !para.IsInFrame() || para.GetFrameNode() == null)
		{
			return;
		}

		var selfPara = para.GetFrameNode();
		var result = selfPara.GetTier();
		foreach (LayoutNode child in Node.GetChildren())
		{
			// A child with the default tier takes the frame node's tier, unless that tier is also
			// the default.
			if (result != default(CpuTier) && child.GetTier() == default(CpuTier))
			{
				child.SetTier(result);
			}

			selfPara.GetChildren().AddNode(child);
		}

		// Clearing Node's children afterwards leaves each child in the frame node's list only.
		Node.GetChildren().Clear();
	}

	private void PositionFrame(LayoutNode frameNode)
	{
		bool hasFrameObj = false;
		bool nowrap = false;
		int childCount = frameNode.GetChildren().Count;
		frameNode.Prepare(GetFontResolver());
		ParagraphLayoutInfo para = frameNode.GetWidget().Identity() as ParagraphLayoutInfo;
		ParagraphFormat2 frameFormat = para as ParagraphFormat2;
		// An explicit frame X, meaning anything other than float.MinValue, sets the right edge to
		// frame X plus frame width. Otherwise the page bounds' right edge is used.
		if (frameNode.GetWidget() is WelriTec.Documents.Paragraph && frameFormat.HasFrame() && (frameNode.GetWidget().Identity() as ParagraphFormat2).GetFrameX() != float.MinValue)
		{
			frameNode.SetRightEdge(frameFormat.GetFrameX() + (frameNode.GetWidget() as WelriTec.Documents.Paragraph).Format.FrameWidthEx);
		}
		else
		{
			frameNode.SetRightEdge(PageGeometry.GetBounds().Right);
		}

		TableAlignment vType = para != null ? (TableAlignment)para.GetFrameAlignment() : default(TableAlignment);
		double xMove = GetFontResolver().MeasureRemainingSpace(frameNode);
		System.Drawing.PointF atPos = frameNode.GetBounds().Location;
		// When the first child does not start at the node's location, the search starts at the
		// first child that is inline. Floating shapes, OLE objects and pictures are skipped.
		if (childCount > 0 && frameNode.GetBounds().Location != frameNode.GetChildren().GetAt(0).GetBounds().Location)
		{
			foreach (LayoutNode f in frameNode.GetChildren())
			{
				var widget = f.GetWidget();
				if (widget is ShapeContainer && (widget as ShapeContainer).TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
				{
					continue;
				}

				if (widget is WelriTec.Fields.DocOleObject && (widget as WelriTec.Fields.DocOleObject).OlePicture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
				{
					continue;
				}

				if (widget is WelriTec.Fields.DocPicture && (widget as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
				{
					continue;
				}

				atPos = f.GetBounds().Location;
				break;
			}
		}

		// The search rectangle is widened by the slack so that a wrapping cell in the space the
		// text could move into is found.
		System.Drawing.RectangleF searchRect = new System.Drawing.RectangleF(atPos, new System.Drawing.SizeF((float)(frameNode.GetBounds().Width + xMove), frameNode.GetBounds().Height));
		CellLayout cell = GetFontResolver().GetActiveItem().FindWrappingCell(searchRect, LayoutContext.GetWidget());
		if (!cell.Bounds().IsEmpty
			&& cell.Style().GetWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline
			&& cell.Style().GetWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Behind
			&& cell.Style().GetWrappingStyle() != WelriTec.Documents.TextWrappingStyle.InFrontOfText
			&& cell.Bounds().X > frameNode.GetBounds().X)
		{
			double oldMove = xMove;
			System.Drawing.RectangleF lastWidget = frameNode.GetChildren().GetAt(GetFontResolver().FindNodeIndex(frameNode.GetChildren(), frameNode.GetChildren().GetLast(), false)).GetBounds();
			float maxChildRight = lastWidget.Right;
			// A wrapping cell to the right limits the slack to the gap up to it. For example, a
			// node right edge of 400 and a cell at X 380 give -20, which is clamped to 0 below.
			xMove = cell.Bounds().X - frameNode.GetBounds().Right;
			// When the cell lies beyond the last child, the gap is measured from that child if the
			// frame bounds reach the cell. Otherwise the original slack is restored.
			if (cell.Bounds().X > maxChildRight)
			{
				System.Drawing.RectangleF top = para.GetFrameBounds();
				if (top.Right >= cell.Bounds().X)
				{
					xMove = cell.Bounds().X - maxChildRight;
				}
				else
				{
					xMove = oldMove;
				}
			}
		}

		WelriTec.Documents.Paragraph self = GetParagraph();
		if (self != null && IsPlainCellParagraph(self) && self.Format.FrameWidth == 0)
		{
			xMove = 0d;
		}

		if (xMove < 0d)
		{
			xMove = 0d;
		}

		// Compression is the default when no owning section is found. The section's page setup
		// overrides it.
		WelriTec.CharacterSpacing spacing = WelriTec.CharacterSpacing.compressPunctuation;
		bool allowAdjust = false;
		if (self != null)
		{
			WelriTec.Section section = GetOwnerSection(self);
			if (section != null)
			{
				spacing = section.PageSetup.CharacterSpacingControl;
			}

			if (vType == TableAlignment.BoundsTop
				&& frameNode.GetName() != WelriTec.BookmarkStart.GetString("", 12)
				&& frameNode.GetChildren().Count > 0
				&& !frameNode.GetChildren().GetAt(0).IsBlank())
			{
				hasFrameObj = true;
			}

			// allowAdjust is the inverse of the document's compatibility adjust setting.
			allowAdjust = !self.Document.Settings.GetCompatibility().IsAdjustEnabled();
			if (vType == TableAlignment.BoundsTop && frameNode.GetName() == WelriTec.BookmarkStart.GetString("", 12) && !allowAdjust)
			{
				nowrap = true;
			}
		}

		if (spacing != WelriTec.CharacterSpacing.doNotCompress)
		{
			ApplyPunctuationCompression(frameNode);
		}

		// TOC or matching hyperlink paragraphs get no alignment. Frames with content get it only
		// at a section end that is not the document end, and only when allowAdjust is set. All
		// others get it unless nowrap is set.
		bool applyAlignment;
		if (IsTocHyperlink(self))
		{
			applyAlignment = false;
		}
		else if (hasFrameObj)
		{
			applyAlignment = self.IsEndOfSection && !self.IsEndOfDocument && allowAdjust;
		}
		else
		{
			applyAlignment = !nowrap;
		}

		if (applyAlignment)
		{
			switch (vType)
			{
				case TableAlignment.BoundsText:
					frameNode.MoveRight(GetFontResolver(), xMove);
					break;
				case TableAlignment.BoundsWrapBefore:
					frameNode.ShiftWrapped(GetFontResolver(), xMove);
					break;
				case TableAlignment.BoundsTop:
				case TableAlignment.BoundsSkip:
					// Justify reports through lineIndex the first line from which each line takes
					// the alignment.
					int lineIndex = 0;
					frameNode.Justify(GetFontResolver(), xMove, ref lineIndex);
					for (int i = lineIndex; i < frameNode.GetChildren().Count; i++)
					{
						LayoutNode line = frameNode.GetChildren().GetAt(i);
						line.SetAlignment(vType);
						line.SetBounds(line.GetBounds());
						if (i < frameNode.GetChildren().Count - 1)
						{
							LayoutNode nextLine = frameNode.GetChildren().GetAt(i + 1);
							nextLine.SetBounds(nextLine.GetBounds());
						}
					}

					break;
			}
		}

		// Snapping runs only with exactly two grid nodes, grid snap enabled and a set top. It
		// disables grid snap so it happens once.
		if (GetFontResolver().GetActiveItem().GetGridNodes().Count != 2 || !GetFontResolver().GetActiveItem().IsGridSnapEnabled() || frameNode.GetTop() == float.MinValue)
		{
			return;
		}

		GetFontResolver().GetActiveItem().SetGridSnapEnabled(false);
		System.Drawing.RectangleF gridRect = GetFontResolver().GetActiveItem().GetGridNodes().GetAt(0).GetBounds();
		// The grid starts at whichever is lower: the first grid node's bottom or the top page
		// margin.
		float gridTop = System.Math.Max(gridRect.Bottom, GetFontResolver().GetActiveItem().GetPageSetup().Margins.Top);
		float lineOffsetFromPageTop = frameNode.GetTop() - gridTop;
		double residual = lineOffsetFromPageTop % frameNode.GetFontMetrics().GetLineSpacing();
		if ((int)residual <= 0)
		{
			return;
		}

		// For example, top 130, grid 100 and line spacing 18 give an offset of 30, residual 12 and
		// cnt 1. With ascent 10, the residual lies in [10,18], so move equals the font height. An
		// offset of 10 gives cnt 0 and a move of 8.
		int cnt = (int)(lineOffsetFromPageTop / frameNode.GetFontMetrics().GetLineSpacing());
		double move;
		if (cnt == 0)
		{
			move = frameNode.GetFontMetrics().GetLineSpacing() - lineOffsetFromPageTop;
		}
		else if (residual >= frameNode.GetFontMetrics().GetAscent() && residual <= frameNode.GetFontMetrics().GetLineSpacing())
		{
			move = frameNode.GetFontMetrics().GetHeight();
		}
		else
		{
			move = System.Math.Abs(frameNode.GetFontMetrics().GetHeight() - residual);
		}

		// After the frame shifts down, PageGeometry's bottom follows the frame's new bottom.
		frameNode.ShiftLayout(0d, move, true);
		PageGeometry.SetBottom((double)frameNode.GetBounds().Bottom);
	}

	private void ApplyPunctuationCompression(LayoutNode frameNode)
	{
		float shift = 0f;
		frameNode.GetAverageSpacing((WelriTec.Fields.TextRange)null, GetFontResolver());
		// Each child is pulled left by the running total, then adds half its own width to that
		// total. Text widths 20 and 10 shift the second child by 10 and the third by 15. Skipped
		// children neither move nor add to the total.
		for (int i = 0; i < frameNode.GetChildren().Count; i++)
		{
			LayoutNode child = frameNode.GetChildren().GetAt(i);
			if (child.IsSkipped())
			{
				continue;
			}

			child.ShiftLayout((double)(-shift), 0d, true);
			if (child.GetWidget() is WelriTec.Fields.TextRange)
			{
				shift += (child.GetWidget() as WelriTec.Fields.TextRange).GetTextWidth() / 2f;
			}
			else if (child.GetWidget() is FieldWrapper)
			{
				shift += (child.GetWidget() as FieldWrapper).GetWidth() / 2f;
			}
		}
	}

	protected override void AlignHorizontally(short alignment, float width)
	{
		var shape = Node.GetBounds();
		var vAlign = alignment;
		// For -16 or -8, the node shifts left by the amount the width exceeds the shape, otherwise
		// by the full shape width. Width 300 and shape 200 give -100. The value -4 halves the
		// shift, giving -50. Other values leave the node in place.
		if (vAlign == -16 || vAlign == -8)
		{
			if (width > shape.Width)
			{
				Node.ShiftLayout((double)(-(width - shape.Width)), 0d, false);
			}
			else
			{
				Node.ShiftLayout((double)(-shape.Width), 0d, false);
			}
		}
		else if (vAlign == -4)
		{
			if (width > shape.Width)
			{
				Node.ShiftLayout((double)(-(width - shape.Width) / 2f), 0d, false);
			}
			else
			{
				Node.ShiftLayout((double)(-shape.Width / 2f), 0d, false);
			}
		}
	}

	// return the section which the specifc DocumentObject belongs to.
	private WelriTec.Section GetOwnerSection(WelriTec.DocumentObject item)
	{
		// Walks up the Owner chain and stops at the first Section. If the root is reached without
		// one, it returns null.
		WelriTec.DocumentObject tryFirstItem = item;
		while (true)
		{
			if (tryFirstItem is WelriTec.Section)
			{
				break;
			}

			if (tryFirstItem.Owner != null)
			{
				tryFirstItem = tryFirstItem.Owner;
				continue;
			}

			break;
		}

		return tryFirstItem as WelriTec.Section;
	}

	/// <summary>
	/// Returns the paragraph directly or through a holder, or null for any other widget.
	/// </summary>
	private WelriTec.Documents.Paragraph GetParagraph()
	{
		if (this.Node.GetWidget() is ParagraphHolder)
		{
			if (((Node.GetWidget() as ParagraphHolder).GetParagraph() as WelriTec.Documents.Paragraph) != null)
			{
				return (Node.GetWidget() as ParagraphHolder).GetParagraph() as WelriTec.Documents.Paragraph;
			}
		}
		else if (Node.GetWidget() is WelriTec.Documents.Paragraph)
		{
			return Node.GetWidget() as WelriTec.Documents.Paragraph;
		}

		return null;
	}

	internal bool IsTocHyperlink(WelriTec.Documents.Paragraph paragraph)
	{
		// Only the first child object is examined: either a table of contents or a hyperlink field
		// whose bookmark name starts with the BookmarkStart prefix.
		if (paragraph != null && paragraph.ChildObjects.FirstItem != null)
		{
			if (paragraph.ChildObjects.FirstItem is WelriTec.Fields.TableOfContent)
			{
				return true;
			}

			if (paragraph.ChildObjects.FirstItem is WelriTec.Fields.Field && (paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldHyperlink)
			{
				if (new WelriTec.Hyperlink(paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName != null && new WelriTec.Hyperlink(paragraph.ChildObjects.FirstItem as WelriTec.Fields.Field).BookmarkName.StartsWith(WelriTec.BookmarkStart.GetString("", 4)))
				{
					return true;
				}
			}
		}

		return false;
	}

	protected override void LayoutSectionColumns()
	{
		GetLayoutInfo();
		// Resolves the paragraph from the widget or its holder. Outline levels are applied only
		// when the region is in outline mode.
		WelriTec.Documents.Paragraph paragraph = null;
		if (Node.GetWidget() is WelriTec.Documents.Paragraph)
		{
			paragraph = (Node.GetWidget() as WelriTec.Documents.Paragraph);
		}
		else if (Node.GetWidget() is ParagraphHolder)
		{
			ParagraphHolder fHeaderFooter = Node.GetWidget() as ParagraphHolder;
			if (fHeaderFooter.GetParagraph() is WelriTec.Documents.Paragraph)
			{
				paragraph = (fHeaderFooter.GetParagraph() as WelriTec.Documents.Paragraph);
			}
		}

		if ((Region as LayoutContext2).IsOutlineMode())
		{
			ApplyOutlineLevel(paragraph);
		}
	}

	private void ApplyOutlineLevel(WelriTec.Documents.Paragraph paragraph)
	{
		// Does nothing when the region lists no outline levels or does not list the paragraph's
		// level. Otherwise the region refreshes the context, but only when that context has a
		// positive width.
		if ((this.Region as LayoutContext2).GetOutlineLevels().Count <= 0)
		{
			return;
		}

		int outLine = paragraph.Format.OutlineLevelEx;
		if (!(this.Region as LayoutContext2).GetOutlineLevels().Contains(outLine))
		{
			return;
		}

		System.Drawing.RectangleF sp = LayoutContext.GetBounds();
		if (sp.Width > 0f)
		{
			Region.Refresh(this.LayoutContext);
		}
	}
}
