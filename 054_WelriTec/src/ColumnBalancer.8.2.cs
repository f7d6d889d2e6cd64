/*
 * Computes and stores the final bounds of the current layout container after one child item has
 * been placed in it. It starts from the item's bounds, its right and bottom spacing and the row
 * height from MeasureRowHeight. It then adjusts the area for bordered paragraphs, floating or
 * inline pictures, text boxes, absolutely positioned tables and a lone column break, and narrows
 * it around intersecting wrap shapes. Floating objects add their rectangles to WrapBounds and
 * WrapStyles, and MaxBottom is updated along the way. Last, it calls ArrangeFrameRows and may flag
 * a framed paragraph for another layout pass.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class ColumnBalancer : LayoutBase {
	private void ArrangeFrame(LayoutBase item) {
		float single = 0f;
		RectangleF size = DocumentLayout.GetBounds();
		bool flag = false;
		FrameLayoutState layoutState = FrameLayoutState.None;
		StringFormat stringFormat = null;

		// When IgnoreSpacing is set, both spacings are zero, so the container's edges follow the
		// item's edges exactly.
		double horizontalSpacing = IgnoreSpacing ? 0d : item.GetRightSpacing();
		double verticalSpacing = IgnoreSpacing ? 0d : item.GetBottomSpacing();
		PrepareLayout();

		// An empty paragraph in a cell is at least as high as its paragraph mark.
		Paragraph cellParagraph = item.GetEntity() as Paragraph;
		// Only applies when the cell paragraph has no text and IsEmptyFieldRange holds; the
		// measured break height can only raise CurrentItem's height, never lower it.
		if (cellParagraph != null && cellParagraph.IsInCell && string.IsNullOrEmpty(cellParagraph.Text) && IsEmptyFieldRange()) {
			float breakHeight = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), cellParagraph.BreakCharacterFormat.Font, stringFormat).Height;
			if (breakHeight > CurrentItem.GetBounds().Height) {
				CurrentItem.SetBounds(new RectangleF(CurrentItem.GetBounds().Location, new SizeF(CurrentItem.GetBounds().Width, breakHeight)));
			}
			TableCell cell = cellParagraph.Owner as TableCell;
			// For the cell's last paragraph, the cell's own character font is measured too, and
			// the taller of the two results wins.
			if (cell != null && cell.LastParagraph.Equals(cellParagraph) && cell.CharacterFormat.HasValue(3)) {
				breakHeight = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), cell.CharacterFormat.Font, stringFormat).Height;
				if (breakHeight > CurrentItem.GetBounds().Height) {
					CurrentItem.SetBounds(new RectangleF(CurrentItem.GetBounds().Location, new SizeF(CurrentItem.GetBounds().Width, breakHeight)));
				}
			}
		}

		// Frame layout runs only when a non-paragraph-item child is placed into a paragraph
		// container that HasFrameContent reports true for.
		if (DocumentLayout.GetEntity() is Paragraph && !(item.GetEntity() is ParagraphBase) && HasFrameContent(DocumentLayout.GetEntity() as Paragraph)) {
			LayoutElement lastElement = DocumentLayout.GetChildren()[DocumentLayout.GetChildren().Count - 1];
			Paragraph frameParagraph = DocumentLayout.GetEntity() as Paragraph;
			IIndexable lastItem = lastElement.GetEntity();
			// The check looks at the deepest last entity: the last child of the last element, with
			// a text segment replaced by its source object.
			if (lastElement.GetChildren().Count > 0) {
				lastItem = lastElement.GetChildren()[lastElement.GetChildren().Count - 1].GetEntity();
			}
			if (lastItem is TextSegment) {
				lastItem = (lastItem as TextSegment).Source();
			}
			if (lastItem is ParagraphBase) {
				int count = frameParagraph.ChildObjects.Count;
				int index = frameParagraph.ChildObjects.IndexOf(lastItem as DocumentObject) + 1;
				// Each hidden sibling after the last laid-out item lowers count by one. Example: 6
				// children with the last item at index 3 and indexes 4 and 5 hidden gives count 4,
				// so the test below (3 == 4 - 1) passes.
				while (index < frameParagraph.ChildObjects.Count && (frameParagraph.ChildObjects[index] as IIndexable).Indexer().IsHidden()) {
					count--;
					index++;
				}
				// LayoutParagraphFrame runs only when every child after the last laid-out item is
				// hidden; otherwise layoutState stays None.
				if (frameParagraph.ChildObjects.IndexOf(lastItem as DocumentObject) == count - 1) {
					layoutState = LayoutParagraphFrame(frameParagraph);
				}
			}
		}

		RectangleF itemBounds = CurrentItem.GetBounds();
		// The container never shrinks horizontally: its right edge is the larger of the item's
		// right plus spacing and its current right.
		double right = Math.Max(itemBounds.Right + horizontalSpacing, (double)size.Right);
		double bottom = 0d;
		if (DocumentLayout.GetEntity() is Paragraph
				|| (DocumentLayout.GetEntity() is LayoutSlice && (DocumentLayout.GetEntity() as LayoutSlice).Parent is Paragraph)) {
			// The flag passed by reference is set by MeasureRowHeight and selects the branches
			// below.
			single = MeasureRowHeight(DocumentLayout, ref flag);
		}

		// overflow is the part of the row height beyond the container's height. For example, a row
		// of 30 in a container of 20 gives 10. With a zero container height it stays the whole row
		// height.
		float overflow = single;
		if (single > size.Height && size.Height != 0f) {
			overflow = overflow - size.Height;
		}

		// This branch covers an item whose bottom is at or above the container's bottom and whose
		// left is at or right of the container's left.
		if (size.Bottom >= itemBounds.Bottom && size.X <= itemBounds.X) {
			if (single > size.Height && size.Height != 0f) {
				bottom = Math.Max(itemBounds.Bottom + verticalSpacing, (double)(size.Bottom + (single - size.Height)));
			}
			else {
				bottom = Math.Max(itemBounds.Bottom + verticalSpacing, (double)size.Bottom);
			}
		}
		else if (flag && size.Height == 0f && single > 0f) {
			bottom = Math.Max(size.Bottom + single, itemBounds.Bottom + (single - itemBounds.Height));
		}
		else if (flag) {
			bottom = itemBounds.Y + single;
		}
		else if (single > size.Height) {
			bottom = Math.Max(itemBounds.Bottom + verticalSpacing, (double)(size.Bottom + overflow));
		}
		else {
			bottom = Math.Max(itemBounds.Bottom + verticalSpacing, (double)size.Bottom);
		}

		// A fixed item ignores spacing and row height and takes its own bottom.
		if (CurrentItem.IsFixed()) {
			bottom = itemBounds.Bottom;
		}

		// The area is measured from the container's left and top, so it is a size, not an absolute
		// rectangle.
		SizeF area = new SizeF((float)(right - size.Left), (float)(bottom - size.Top));

		// Bordered paragraphs take the full client width.
		if (item.GetEntity() is Paragraph
				|| (item.GetEntity() is LayoutSlice && (item.GetEntity() as LayoutSlice).Parent is Paragraph)) {
			Paragraph ownerParagraph = item.GetEntity() is Paragraph
				? item.GetEntity() as Paragraph
				: (item.GetEntity() as LayoutSlice).Parent as Paragraph;
			ParagraphStyle paragraphStyle = ownerParagraph.GetStyle();
			// A border on the paragraph, its style or the style's base style is enough to widen
			// the area.
			bool hasBorder = !ownerParagraph.Format.Borders.NoBorder
				|| (paragraphStyle != null && paragraphStyle.ParagraphFormat != null && !paragraphStyle.ParagraphFormat.Borders.NoBorder)
				|| (paragraphStyle != null && paragraphStyle.BaseStyle != null && paragraphStyle.BaseStyle.ParagraphFormat != null
					&& !paragraphStyle.BaseStyle.ParagraphFormat.Borders.NoBorder);
			if (hasBorder) {
				area.Width = LayoutMetrics.GetClientArea().Width;
			}
		}

		DocPicture picture = item.GetEntity() as DocPicture;
		if (picture != null) {
			Paragraph pictureParagraph = picture.OwnerParagraph;
			if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind) {
				// A floating picture that is its paragraph's only child, in a container of zero
				// height, gets the height of one line from the paragraph's spacing rule; otherwise
				// it takes the container's height.
				if (pictureParagraph != null && pictureParagraph.ChildObjects.Count == 1 && DocumentLayout.GetBounds().Height == 0f) {
					SizeF breakSize = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), GetRenderer().GetFont(pictureParagraph.BreakCharacterFormat), stringFormat);
					switch (pictureParagraph.Format.LineSpacingRule) {
					case LineSpacingRule.AtLeast:
						// AtLeast uses the larger of the measured break height and LineSpacing.
						if (breakSize.Height > pictureParagraph.Format.LineSpacing) {
							area.Height = breakSize.Height;
						}
						else {
							area.Height = pictureParagraph.Format.LineSpacing;
						}
						break;
					case LineSpacingRule.Exactly:
						area.Height = Math.Abs(pictureParagraph.Format.LineSpacing);
						break;
					case LineSpacingRule.Multiple:
						if (pictureParagraph.Format.LineSpacing != 0f) {
							// Multiple treats 12 as one line. Example: break height 14 with
							// LineSpacing 18 gives 14 * 1.5 = 21. A zero LineSpacing falls back to
							// the plain break height.
							area.Height = breakSize.Height * (pictureParagraph.Format.LineSpacing / 12f);
						}
						else {
							area.Height = breakSize.Height;
						}
						break;
					}
				}
				else {
					area.Height = DocumentLayout.GetBounds().Height;
				}
			}
			else if (picture.TextWrappingStyle == TextWrappingStyle.Inline && pictureParagraph != null
					&& pictureParagraph.Format.LineSpacingRule == LineSpacingRule.Multiple) {
				// Inline pictures under Multiple spacing add the extra line fraction of the
				// overflow, rounded. Example: overflow 10 with LineSpacing 18 adds round(10 * 0.5)
				// = 5.
				area.Height = area.Height + (float)Math.Round((double)(overflow * ((pictureParagraph.Format.LineSpacing - 12f) / 12f)));
			}

			// WrapBounds and WrapStyles are parallel lists, so every rectangle added is paired
			// with its style at the same index.
			if (picture.TextWrappingStyle != TextWrappingStyle.Inline) {
				WrapBounds.Add(CurrentItem.GetBounds());
				WrapStyles.Add(picture.TextWrappingStyle);
			}

			if (pictureParagraph == null) {
				pictureParagraph = FindOwnerParagraph(picture);
			}
			Table ownerTextBox = pictureParagraph.OwnerTextBody.Owner.Owner as Table;
			// Inside a text box, the area height is replaced by one measured break line.
			if (ownerTextBox != null && ownerTextBox.IsTextBox) {
				area.Height = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), GetRenderer().GetFont(pictureParagraph.BreakCharacterFormat), stringFormat).Height;
			}

			if (picture.TextWrappingStyle != TextWrappingStyle.Inline
					&& picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
					&& picture.TextWrappingStyle != TextWrappingStyle.Behind) {
				MaxBottom = 0d;
				area.Height = (float)MaxBottom - size.Y < 0f ? 0f : (float)MaxBottom - size.Y;
				if (area.Height == 0f) {
					area.Height = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), GetRenderer().GetFont(pictureParagraph.BreakCharacterFormat), stringFormat).Height;
				}
			}
		}

		// MaxBottom ends up as the computed bottom, replacing any value set in the picture branch.
		MaxBottom = bottom;

		Table table = item.GetEntity() as Table;
		if (table != null) {
			if (table.IsTextBox) {
				if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind) {
					Paragraph key = DocumentLayout.GetEntity() as Paragraph;
					// The same line-spacing rules as for floating pictures apply, but only for an
					// empty paragraph container of zero height.
					if (key != null && DocumentLayout.GetBounds().Height == 0f && key.Text == string.Empty) {
						SizeF breakSize = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), GetRenderer().GetFont(key.BreakCharacterFormat), stringFormat);
						switch (key.Format.LineSpacingRule) {
						case LineSpacingRule.AtLeast:
							if (breakSize.Height > key.Format.LineSpacing) {
								area.Height = breakSize.Height;
							}
							else {
								area.Height = key.Format.LineSpacing;
							}
							break;
						case LineSpacingRule.Exactly:
							area.Height = Math.Abs(key.Format.LineSpacing);
							break;
						case LineSpacingRule.Multiple:
							if (key.Format.LineSpacing != 0f) {
								area.Height = breakSize.Height * (key.Format.LineSpacing / 12f);
							}
							else {
								area.Height = breakSize.Height;
							}
							break;
						}
					}
					else {
						area.Height = DocumentLayout.GetBounds().Height;
					}
				}

				if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
						&& table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
						&& table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind) {
					MaxBottom = 0d;
					area.Height = (float)MaxBottom - size.Y < 0f ? 0f : (float)MaxBottom - size.Y;
					if (area.Height == 0f) {
						Paragraph newParagraph = DocumentLayout.GetEntity() as Paragraph;
						if (newParagraph != null && DocumentLayout.GetBounds().Height == 0f && newParagraph.Text == string.Empty) {
							area.Height = GetRenderer().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 18), GetRenderer().GetFont(newParagraph.BreakCharacterFormat), stringFormat).Height;
						}
						else {
							area.Height = DocumentLayout.GetBounds().Height;
						}
					}

					// An in-cell text box narrower than the client area records its outline as a
					// Square wrap region.
					if (table.TextBoxFormat.IsAllowInCell && itemBounds.Width < LayoutMetrics.GetClientArea().Width) {
						RectangleF wrapArea;
						if (CurrentItem.GetChildren().Count > 0) {
							wrapArea = new RectangleF(CurrentItem.GetChildren()[0].GetBounds().X, CurrentItem.GetChildren()[0].GetBounds().Y, CurrentItem.GetBounds().Width, CurrentItem.GetBounds().Height);
						}
						else {
							wrapArea = CurrentItem.GetBounds();
						}
						if (!wrapArea.IsEmpty) {
							// The wrap rectangle grows by the positioning distances on each side.
							// Example: 200x80 at (100,50) with 9 on every side gives 218x98 at
							// (91,41).
							WrapBounds.Add(new RectangleF(
								wrapArea.Left - table.TableFormat.Positioning.DistanceFromLeft,
								wrapArea.Top - table.TableFormat.Positioning.DistanceFromTop,
								wrapArea.Width + table.TableFormat.Positioning.DistanceFromLeft + table.TableFormat.Positioning.DistanceFromRight,
								wrapArea.Height + table.TableFormat.Positioning.DistanceFromTop + table.TableFormat.Positioning.DistanceFromBottom));
							WrapStyles.Add(TextWrappingStyle.Square);
						}
					}
				}
			}
			else if ((item.GetEntity() as ITableModel).GetTableFormat().UseAbsolutePosition) {
				RectangleF rowArea;
				if (CurrentItem.GetChildren().Count > 0) {
					rowArea = new RectangleF(CurrentItem.GetChildren()[0].GetBounds().X, CurrentItem.GetChildren()[0].GetBounds().Y, CurrentItem.GetBounds().Width, CurrentItem.GetBounds().Height);
				}
				else {
					rowArea = CurrentItem.GetBounds();
				}
				if (!rowArea.IsEmpty) {
					WrapBounds.Add(new RectangleF(
						rowArea.Left - table.TableFormat.Positioning.DistanceFromLeft,
						rowArea.Top - table.TableFormat.Positioning.DistanceFromTop,
						rowArea.Width + table.TableFormat.Positioning.DistanceFromLeft + table.TableFormat.Positioning.DistanceFromRight,
						rowArea.Height + table.TableFormat.Positioning.DistanceFromTop + table.TableFormat.Positioning.DistanceFromBottom));
					WrapStyles.Add(TextWrappingStyle.Square);
				}
			}

			// LayoutTableFrame runs only for top-level tables and never during a measuring pass.
			if (IsTopLevelTable(table) && !GetRenderer().IsMeasuring()) {
				LayoutTableFrame(table);
			}
		}

		// A paragraph holding only a column break takes no space.
		if (DocumentLayout.GetEntity() is Paragraph
				&& DocumentLayout.GetChildren().Count == 1
				&& DocumentLayout.GetChildren()[0].GetEntity() is Paragraph
				&& DocumentLayout.GetChildren()[0].GetChildren().Count == 1
				&& DocumentLayout.GetChildren()[0].GetChildren()[0].GetEntity() is Break
				&& (DocumentLayout.GetChildren()[0].GetChildren()[0].GetEntity() as Break).BreakType == BreakType.ColumnBreak) {
			area = SizeF.Empty;
		}

		if (IsCellHeightFixed()) {
			// A fixed cell height adds half a unit to the height and skips the wrap intersection
			// check.
			DocumentLayout.SetBounds(new RectangleF(size.Location, new SizeF(area.Width, area.Height + 0.5f)));
		}
		else {
			RectangleF probe = new RectangleF(size.Location, area);
			// The area is probed against the renderer's wrap collection; an empty result or a
			// shape wrapped inline, behind, in front or top-and-bottom leaves the area unchanged.
			ShapeGeometry shape = GetRenderer().GetWrapCollection().FindIntersection(probe, DocumentLayout.GetEntity());
			bool keepArea = shape.Bounds().IsEmpty;
			if (!keepArea) {
				TextWrappingStyle shapeWrapping = shape.Style().GetWrappingStyle();
				keepArea = shapeWrapping == TextWrappingStyle.Inline
					|| shapeWrapping == TextWrappingStyle.Behind
					|| shapeWrapping == TextWrappingStyle.InFrontOfText
					|| shapeWrapping == TextWrappingStyle.TopAndBottom;
			}
			if (keepArea) {
				DocumentLayout.SetBounds(new RectangleF(size.Location, area));
			}
			else {
				float width = probe.Width;
				if (DocumentLayout.GetEntity() is DocPicture) {
					// When a picture container meets a side-wrapping shape, its width stops at the
					// shape's left edge; other containers keep the probe width.
					width = shape.Bounds().X - size.X;
				}
				DocumentLayout.SetBounds(new RectangleF(size.Location, new SizeF(width, area.Height)));
			}
		}

		// During measuring, a framed paragraph item in a non-paragraph container collapses the
		// container to zero height.
		if (!(DocumentLayout.GetEntity() is Paragraph)
				&& item.GetEntity() is Paragraph
				&& (item.GetEntity() as Paragraph).Format.IsFrame
				&& item.GetEntity().Indexer().IsFramed()
				&& GetRenderer().IsMeasuring()) {
			DocumentLayout.SetBounds(new RectangleF(size.Location, new SizeF(size.Width, 0f)));
		}

		// layoutState is None unless LayoutParagraphFrame ran above.
		ArrangeFrameRows(layoutState, DocumentLayout);

		Paragraph paragraph = DocumentLayout.GetEntity() as Paragraph;
		// Execution continues only for an out-of-cell framed paragraph not yet relaid out, with
		// exactly one paragraph child, FrameVerticalPos of 2 and a negative FrameYEx.
		if (paragraph == null
				|| paragraph.IsInCell
				|| DocumentLayout.GetChildren().Count != 1
				|| !(DocumentLayout.GetChildren()[0].GetEntity() is Paragraph)
				|| paragraph.HasRelayout
				|| !paragraph.Format.IsFrame
				|| paragraph.Format.FrameVerticalPos != 2
				|| paragraph.Format.FrameYEx >= 0) {
			return;
		}

		object nextSibling = paragraph.NextSibling;
		bool framedNeighbour;
		if (nextSibling == null) {
			framedNeighbour = false;
		}
		else if (nextSibling is Paragraph) {
			framedNeighbour = (nextSibling as Paragraph).Format.IsFrame;
		}
		else {
			// A next sibling that is neither a paragraph nor a table counts as framed and ends the
			// method, as does a framed paragraph or table.
			framedNeighbour = !(nextSibling is Table) || (nextSibling as Table).IsFrame;
		}
		if (framedNeighbour) {
			return;
		}

		Document document = paragraph.Document;
		// The Contains check keeps the paragraph from being added to DocObject twice.
		if (document != null && !document.DocObject.Contains((DocumentObject)paragraph)) {
			document.DocObject.Add((DocumentObject)paragraph);
		}
		// Setting HasRelayout makes the next pass return early at the guard above, so the
		// paragraph is relaid out only once.
		paragraph.HasRelayout = true;
		DocumentLayout.SetNeedsRelayout(true);
	}
}
