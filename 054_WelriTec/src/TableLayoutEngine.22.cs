internal partial class TableLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// Lays out the table held in csx within the area A_0 and returns the layout element csy, or
	/// null when the first row cannot fit. It first picks margins and a start rectangle, then
	/// places the cell bounds and shrinks or clamps the area. Next it lays out rows until the state
	/// leaves Unknown. Last, it registers wrap regions for text boxes and for wrapping tables. For
	/// most text boxes, the page's clip regions and the static FrameLayoutEngine lists are saved
	/// before the row loop and restored after it.
	/// </summary>
	public override LayoutElement LayoutTable(System.Drawing.RectangleF A_0)
	{
		// Cleared when the table is stacked directly under a previous table, and passed to
		// LayoutCellBounds as its adjust flag.
		bool adjustPosition = true;
		// Cell widths are computed through cbr unless already flagged as calculated; the
		// not-fitted branch below clears that flag so they are computed again on the next call.
		if (csx is WelriTec.Table && !(csx as WelriTec.Table).IsHasCaculatedCellWidth)
		{
			(csx as WelriTec.Table).cbr();
		}
		sdx = csx as WelriTec.Table;
		WelriTec.Section section = null;
		// GetOwnerSectionMargins also fills section by ref, and the section's text direction,
		// column count and page client height are read from it below.
		WelriTec.Documents.MarginsF margins = GetOwnerSectionMargins(ref section);
		if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
		{
			// For right-to-left text direction the width and height are swapped and the location
			// is kept, so a 400x600 area becomes 600x400.
			A_0 = new System.Drawing.RectangleF(A_0.Location, new System.Drawing.SizeF(A_0.Height, A_0.Width));
		}
		// see keeps this area, and its width is compared later with the final area to decide
		// whether the stored TableBounds are reused.
		see = A_0;
		if (!ctm().lhh())
		{
			System.Drawing.RectangleF textBoxBounds = A_0;
			// For text boxes anchored to a paragraph or line, the space is measured from the
			// vertical offset: Y=100, height 300 and offset 50 give Y=150 with height 250.
			if (sdx.IsTextBox && (sdx.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph || sdx.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line))
			{
				textBoxBounds.Y += sdx.TableFormat.Positioning.VertPosition;
				textBoxBounds.Height -= sdx.TableFormat.Positioning.VertPosition;
			}
			// A first row with a positive height taller than the space left is not fitted. This
			// applies to a plain top-level table whose first row is not already split, or to a
			// wrapping text box whose top-to-bottom first row still fits on the page after its
			// offset.
			if ((!sdx.IsTextBox && sdx.Rows[0].Height > 0f && A_0.Height < sdx.Rows[0].Height && !sdx.IsInCell && !sdx.IsFrame && !sdx.IsSplitFirstRow)
				|| (sdx.IsTextBox && !sdx.TextBoxFormat.IsInShape
					&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
					&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
					&& !textBoxBounds.IsEmpty
					&& sdx.Rows[0].Height > 0f
					&& sdx.Rows[0].Height + sdx.TableFormat.Positioning.VertPosition <= section.PageSetup.ClientHeight
					&& textBoxBounds.Height < sdx.Rows[0].Height
					&& sdx.Rows[0].Cells.Count > 0
					&& sdx.Rows[0].Cells[0].CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottom
					&& (sdx.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph || sdx.TextBoxFormat.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Line)))
			{
				// Returns null with state NotFitted and row info starting at row 0; setting
				// IsSplitFirstRow stops the plain-table test from firing again.
				sdx.IsHasCaculatedCellWidth = false;
				sdx.IsSplitFirstRow = true;
				csw = new RowLayoutInfo(sel(), 0);
				csv = Spire.Layouting.LayoutState.NotFitted;
				return null;
			}
		}
		// Absolutely positioned tables are placed by seo, except a split continuation whose cell
		// widths are not yet flagged as calculated.
		if (sek().UseAbsolutePosition && (!sek().IsSplitted || sdx.IsHasCaculatedCellWidth))
		{
			// For a table nested in a cell of a non-SDT table, margins come from that cell's
			// paddings, then from the outer table's paddings, and otherwise from an empty
			// Paddings.
			if (sdx.Owner != null && sdx.Owner.Owner != null && sdx.Owner.Owner.Owner != null && sdx.Owner.Owner.Owner is WelriTec.Table && !(sdx.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
			{
				WelriTec.TableCell ownerCell = sdx.Owner as WelriTec.TableCell;
				WelriTec.Table ownerTable = sdx.Owner.Owner.Owner as WelriTec.Table;
				WelriTec.Formatting.Paddings paddings;
				if (!ownerCell.CellFormat.Paddings.IsEmpty)
				{
					paddings = ownerCell.CellFormat.Paddings;
				}
				else if (!ownerTable.TableFormat.Paddings.IsEmpty)
				{
					paddings = ownerTable.TableFormat.Paddings;
				}
				else
				{
					paddings = new WelriTec.Formatting.Paddings();
				}
				margins = new WelriTec.Documents.MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
			}
			else if (sdx.IsTextBox && sdx.IsTextBoxInTable && sdx.TextBoxFormat.IsAllowInCell && sdx.Owner != null && sdx.Owner.Owner != null && sdx.Owner.Owner.Owner != null && sdx.Owner.Owner.Owner.Owner != null && sdx.Owner.Owner.Owner.Owner is WelriTec.Table && !(sdx.Owner.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
			{
				// Same padding fallback for a text box in a table cell, looked up one ownership
				// level higher.
				WelriTec.TableCell outerCell = sdx.Owner.Owner as WelriTec.TableCell;
				WelriTec.Table outerTable = sdx.Owner.Owner.Owner.Owner as WelriTec.Table;
				WelriTec.Formatting.Paddings outerPaddings;
				if (!outerCell.CellFormat.Paddings.IsEmpty)
				{
					outerPaddings = outerCell.CellFormat.Paddings;
				}
				else if (!outerTable.TableFormat.Paddings.IsEmpty)
				{
					outerPaddings = outerTable.TableFormat.Paddings;
				}
				else
				{
					outerPaddings = new WelriTec.Formatting.Paddings();
				}
				margins = new WelriTec.Documents.MarginsF(outerPaddings.Left, outerPaddings.Top, outerPaddings.Right, outerPaddings.Bottom);
			}
			// seo places the area from the chosen margins and updates A_0 in place.
			seo(sdx, margins, ref A_0);
		}
		else
		{
			// Walks back over empty paragraphs to the nearest earlier table; any other sibling
			// ends the search.
			WelriTec.Interface.IDocumentObject previous = sdx.PreviousSibling;
			while (previous != null)
			{
				if (previous is WelriTec.Table)
				{
					WelriTec.Table previousTable = previous as WelriTec.Table;
					// An earlier flowing, left-aligned table on this same page, in a single-column
					// section, that overlaps this start moves the table to 0.75 below its bottom
					// and to its X.
					if (!(previous as FloatingObject).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition
						&& previousTable.LastLayoutPage == ctm().lei()
						&& previousTable.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Left
						&& section.Columns.Count == 1
						&& A_0.Y < previousTable.bzl.Bottom)
					{
						A_0.Y = previousTable.bzl.Bottom + 0.75f;
						A_0.X = previousTable.bzl.X;
						adjustPosition = false;
					}
					break;
				}
				if (!(previous is WelriTec.Documents.Paragraph) || (previous as WelriTec.Documents.Paragraph).Text != string.Empty)
				{
					break;
				}
				previous = previous.PreviousSibling;
			}
		}
		LayoutCellBounds(ref A_0, adjustPosition);
		// When the position reported by led() is at its last, a text box's first row height
		// becomes AtLeast.
		if (sdx != null && sdx.IsTextBox && ctm().led().IsAtLast)
		{
			sdx.Rows[0].HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
		}
		System.Drawing.Font font;
		// The measured font is the break mark of the first cell's last paragraph, or the cell's
		// character format when that cell has no paragraph.
		if (sdx.Rows[0].Cells[0].LastParagraph != null)
		{
			font = sdx.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
		}
		else
		{
			font = sdx.Rows[0].Cells[0].CharacterFormat.Font;
		}
		// Only the measured height is kept; the width becomes the table's layout width, and the
		// result is the size used to avoid wrapped objects.
		System.Drawing.SizeF sizeF = ctm().lhn(WelriTec.Collections.ColumnCollection.b("", 14), font, null);
		sizeF.Width = sdx.LayoutWidth;
		WelriTec.Section ownerSection = sdx.cbu();
		System.Drawing.RectangleF tableBounds = sdx.TableBounds;
		// In a multi-column section being laid out again, a wrapping table whose original area is
		// narrower than the current one reuses its stored TableBounds instead of shrinking.
		if (!tableBounds.IsEmpty && sdx.TableFormat.WrapTextAround && !sdx.IsTextBox && !sdx.IsSDTTable && see.Width < A_0.Width && ownerSection != null && ownerSection.Columns.Count > 1 && ownerSection.ReLayout)
		{
			A_0 = sdx.TableBounds;
			InflateForCellSpacing(ref A_0);
			cty(A_0);
		}
		else
		{
			ShrinkToAvoidWrappedObjects(sizeF, ref A_0);
		}
		if (sdx.IsTextBox && !ctm().lhh()
			&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
			&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
			&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
		{
			// An empty clamp result leaves both the area and cty unchanged.
			System.Drawing.RectangleF clampedBounds = ClampToPage(sdx.TextBox.Format, A_0);
			if (!clampedBounds.IsEmpty)
			{
				InflateForCellSpacing(ref A_0);
				cty(clampedBounds);
			}
		}
		ComputeDifferences();
		ctt(A_0.Location);
		// Both per-cell arrays are sized by the cell count of the row given by sel() and are
		// replaced on each call.
		sdr = new double[sdx.Rows[sel().__nd4735e3a265e16eee03f5971()].Cells.Count];
		sds = new int[sdx.Rows[sel().__nd4735e3a265e16eee03f5971()].Cells.Count];
		sed = A_0;
		sdx.TableBounds = A_0;
		// The page clip regions and the FrameLayoutEngine rectangle and style lists are pushed and
		// replaced with empty lists, so rows inside the box are laid out against empty lists; the
		// same condition pops them back after the loop.
		if (sdx.IsTextBox && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
		{
			sef.Push(ctm().lei().ohb());
			seh.Push(FrameLayoutEngine.hyi);
			seg.Push(FrameLayoutEngine.hyj);
			ctm().lei().ogx(new System.Collections.Generic.List<ClipRegionShape>());
			FrameLayoutEngine.hyi = new System.Collections.Generic.List<System.Drawing.RectangleF>();
			FrameLayoutEngine.hyj = new System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>();
		}
		// Each pass lays out and splits one row. Running out of items ends the loop, and the state
		// is set to Fitted only when sdt is set.
		while (true)
		{
			if (!TryAdvanceItem())
			{
				if (sdt)
				{
					csv = Spire.Layouting.LayoutState.Fitted;
				}
				break;
			}
			// Hidden rows are skipped by advancing sdl, and passing the last row marks the table
			// Fitted.
			while (sem() < sdx.Rows.Count && sdx.Rows[sem()].Hidden)
			{
				sdl++;
			}
			if (sem() >= sdx.Rows.Count)
			{
				csv = Spire.Layouting.LayoutState.Fitted;
			}
			else
			{
				LayoutRowCells();
				SplitTableRow();
			}
			if (csv != Spire.Layouting.LayoutState.Unknown)
			{
				break;
			}
		}
		AdjustCellBorders();
		AdjustTableBounds();
		// The previous-table check above compares this page.
		sdx.LastLayoutPage = ctm().lei();
		if (sdx.IsTextBox && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
		{
			if (sef.Count > 0)
			{
				ctm().lei().ogx((System.Collections.Generic.List<ClipRegionShape>)sef.Pop());
			}
			if (seh.Count > 0)
			{
				FrameLayoutEngine.hyi = (System.Collections.Generic.List<System.Drawing.RectangleF>)seh.Pop();
			}
			if (seg.Count > 0)
			{
				FrameLayoutEngine.hyj = (System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>)seg.Pop();
			}
		}
		bool inHeaderFooter = sdx.Owner is WelriTec.HeaderFooter;
		if (sdx.IsTextBox)
		{
			// The wrap region is the laid-out bounds grown by the four wrap distances: X=100 and
			// width 200 with left and right distances of 9 give X=91 and width 218.
			ClipRegionShape wrapShape = new ClipRegionShape();
			System.Drawing.RectangleF rect = csy.cwu();
			rect = new System.Drawing.RectangleF(rect.X - sdx.TextBoxFormat.WrapDistanceLeft, rect.Y - sdx.TextBoxFormat.WrapDistanceTop, rect.Width + sdx.TextBoxFormat.WrapDistanceRight + sdx.TextBoxFormat.WrapDistanceLeft, rect.Height + sdx.TextBoxFormat.WrapDistanceBottom + sdx.TextBoxFormat.WrapDistanceTop);
			wrapShape.IsComplete(sdx.TextBoxFormat.IsAllowInCell);
			wrapShape.Bounds(rect);
			wrapShape.Transform().ojb(sdx.TextBoxFormat.TextWrappingStyle);
			wrapShape.Transform().ojb(sdx.TextBoxFormat.TextWrappingType);
			wrapShape.Style(sdx.TextBox as LayoutItem2);
			wrapShape.IsFilled(ctm().lhk());
			// Only text boxes that are not in front, behind, inline or inside a shape add a region
			// that text flows around.
			if (sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
				&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
				&& sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
				&& !sdx.TextBox.Format.IsInShape)
			{
				ctm().lei().ogs(wrapShape);
			}
			// The item goes to ohl when the box is in front of text or has a positive order index.
			// It goes to ogx when the box is behind text or has a negative order index. Inline
			// boxes and zero-order boxes are not added, and text boxes return here without the
			// table wrap step.
			LayoutItem wrapItem = new LayoutItem();
			wrapItem.llr((WelriTec.Fields.DocPicture)null);
			wrapItem.llr(false);
			wrapItem.llr(csy);
			wrapItem.llu(ctm().lhh());
			wrapItem.llr(sdx.TextBoxFormat.OrderIndex);
			if (sdx.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
			{
				ctm().lei().ohl(wrapItem);
				wrapItem.lls().cvo(true);
			}
			else if (sdx.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
			{
				ctm().lei().ogx(wrapItem);
				wrapItem.lls().cvo(true);
			}
			else if (sdx.TextBoxFormat.OrderIndex > 0L && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				ctm().lei().ohl(wrapItem);
				wrapItem.lls().cvo(true);
			}
			else if (sdx.TextBoxFormat.OrderIndex < 0L && sdx.TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				ctm().lei().ogx(wrapItem);
				wrapItem.lls().cvo(true);
			}
			return csy;
		}
		// Wrapping tables outside headers and footers register a square region that wraps on both
		// sides. Frames grow by their horizontal and vertical distance on every side, and other
		// tables grow by their four positioning distances.
		if (sdx.TableFormat.WrapTextAround && !inHeaderFooter)
		{
			ClipRegionShape tableWrapShape = new ClipRegionShape();
			System.Drawing.RectangleF frameBounds = csy.cwu();
			if (sdx.IsFrame)
			{
				float frameHorizontalDistanceFromTextEx = sdx.FrameFormat.FrameHorizontalDistanceFromTextEx;
				float frameVerticalDistanceFromTextEx = sdx.FrameFormat.FrameVerticalDistanceFromTextEx;
				frameBounds = new System.Drawing.RectangleF(frameBounds.X - frameHorizontalDistanceFromTextEx, frameBounds.Y - frameVerticalDistanceFromTextEx, frameBounds.Width + frameHorizontalDistanceFromTextEx * 2f, frameBounds.Height + frameVerticalDistanceFromTextEx * 2f);
			}
			else
			{
				frameBounds = new System.Drawing.RectangleF(frameBounds.X - sdx.TableFormat.Positioning.DistanceFromLeft, frameBounds.Y - sdx.TableFormat.Positioning.DistanceFromTop, frameBounds.Width + sdx.TableFormat.Positioning.DistanceFromRight + sdx.TableFormat.Positioning.DistanceFromLeft, frameBounds.Height + sdx.TableFormat.Positioning.DistanceFromBottom + sdx.TableFormat.Positioning.DistanceFromTop);
			}
			tableWrapShape.Bounds(frameBounds);
			tableWrapShape.Transform().ojb(WelriTec.Documents.TextWrappingStyle.Square);
			tableWrapShape.Transform().ojb(WelriTec.Documents.TextWrappingType.Both);
			tableWrapShape.IsFilled(ctm().lhk());
			// The region is not added for a table nested in a cell whose table is a text box.
			if (!(sdx.Owner is WelriTec.TableCell) || !(sdx.Owner.Owner.Owner as WelriTec.Table).IsTextBox)
			{
				ctm().lei().ogs(tableWrapShape);
			}
		}
		return csy;
	}
}
