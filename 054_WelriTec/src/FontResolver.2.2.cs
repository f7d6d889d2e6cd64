/*
 * Lays out and paints one paragraph from its layout tree. RenderParagraph2 runs a fixed sequence:
 * it resizes field items to their measured text and realigns their lines, paints background and
 * texture, marks first and last lines, adjusts item boxes on lines that end a line run, then
 * arranges floating objects, renders text and draws borders. ComputeColumnRect gives the width
 * available to the paragraph and is stored in DefaultBounds. ApplyFrameBorders and
 * FillParagraphBackground pick the fill colour in the same order: the paragraph's own format when
 * HasValue(21) holds, then the paragraph style, then Color.Empty.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	internal void RenderParagraph2(Paragraph paragraph, LayoutItem layoutItem)
	{
		RectangleF itemBounds = layoutItem.Box;
		// A layout item with no height ends rendering before CurrentParagraph or DefaultBounds are
		// set, so those still hold the previous paragraph's values.
		if (itemBounds.Height <= 0f)
		{
			return;
		}
		this.CurrentParagraph = paragraph;
		this.DefaultBounds = this.ComputeColumnRect(paragraph, layoutItem);
		// DefaultBounds is set before this check, so an empty section-end paragraph still updates
		// it even though nothing is painted.
		if (paragraph.SectionEndMark && string.IsNullOrEmpty(paragraph.Text))
		{
			return;
		}
		if (layoutItem.IsVisible)
		{
			int lineCount = layoutItem.Children.Count;
			for (int i = 0; i < lineCount; i++)
			{
				LayoutItem line = layoutItem.Children.GetItem(i);
				if (line.IsVisible)
				{
					// The alignment comes from the paragraph's layout, so every field on the line
					// is shifted by the same rule.
					HorizontalAlignment horizontalAlignment = (layoutItem.Owner.GetLayout() as ParagraphLayout).GetAlignment();
					int itemCount = line.Children.Count;
					for (int j = 0; j < itemCount; j++)
					{
						LayoutItem item = line.Children.GetItem(j);
						if (item.IsVisible && item.Owner is Field)
						{
							Field field = item.Owner as Field;
							SizeF size = item.Box.Size;
							SizeF textSize = this.MeasureRunSize(field, item.Label);
							// x is how much wider the laid-out box is than the measured text. For
							// example, box width 50 and text width 30 give x = 20, so the box
							// shrinks to 30; if the text is wider, x is negative and the shifts
							// below go the other way.
							float x = size.Width - textSize.Width;
							item.Box = new RectangleF(item.Box.Location, new SizeF(item.Box.Width - x, item.Box.Height));
							switch (horizontalAlignment)
							{
							case HorizontalAlignment.Left:
								// Left alignment pulls every later item on the line left by x to
								// close the gap.
								for (int k = j + 1; k < itemCount; k++)
								{
									LayoutItem next = line.Children.GetItem(k);
									next.Box = new RectangleF(new PointF(next.Box.X - x, next.Box.Y), next.Box.Size);
								}
								break;
							case HorizontalAlignment.Center:
								for (int k = j + 1; k < itemCount; k++)
								{
									LayoutItem next = line.Children.GetItem(k);
									next.Box = new RectangleF(new PointF(next.Box.X - x, next.Box.Y), next.Box.Size);
								}
								// Centre alignment first closes the gap and then moves the whole
								// line right by half of x. With x = 20, later items move 20 left
								// and every item then moves 10 right.
								for (int l = 0; l < itemCount; l++)
								{
									LayoutItem lineItem = line.Children.GetItem(l);
									lineItem.Box = new RectangleF(new PointF(lineItem.Box.X + x / 2f, lineItem.Box.Y), lineItem.Box.Size);
								}
								break;
							case HorizontalAlignment.Right:
								// Right alignment keeps the line's right end fixed by moving the
								// field and all items before it right by x.
								for (int m = j; m >= 0; m--)
								{
									LayoutItem previous = line.Children.GetItem(m);
									previous.Box = new RectangleF(new PointF(previous.Box.X + x, previous.Box.Y), previous.Box.Size);
								}
								break;
							}
						}
					}
				}
			}
		}
		Color backColor = paragraph.Format.BackColor;
		bool paintBackground = false;
		// A colour that is neither empty nor the ARGB value -1 is painted directly. Otherwise the
		// paragraph style's colour is used, but only when the format colour is empty.
		if (!backColor.IsEmpty && backColor.ToArgb() != -1)
		{
			paintBackground = true;
		}
		else
		{
			backColor = paragraph.Format.BackColor;
			if (backColor.IsEmpty && paragraph.ParaStyle != null)
			{
				backColor = paragraph.ParaStyle.ParagraphFormat.BackColor;
				paintBackground = !backColor.IsEmpty;
			}
		}
		if (paintBackground)
		{
			RectangleF rectangleF = this.GetParagraphBounds(paragraph, layoutItem);
			this.FillParagraphBackground(paragraph, rectangleF);
		}
		bool hasTexture = paragraph.Format.TextureStyle != TextureStyle.TextureNone;
		if (hasTexture)
		{
			RectangleF textureBounds = this.GetParagraphBounds(paragraph, layoutItem);
			this.PaintHatchStyle(paragraph.Format.TextureStyle, paragraph.Format.ForeColor, paragraph.Format.BackColor, textureBounds);
		}
		// When the first line is owned by a Paragraph, that line and its items are collapsed. The
		// last line is marked repeated unless the label equals the decoded BookmarkStart value.
		if (layoutItem.Owner is Paragraph && layoutItem.Children.Count > 0 && layoutItem.Children.GetItem(0).Owner is Paragraph)
		{
			LayoutItem firstLine = layoutItem.Children.GetItem(0);
			firstLine.IsCollapsed = true;
			for (int i = 0; i < firstLine.Children.Count; i++)
			{
				firstLine.Children.GetItem(i).IsCollapsed = true;
			}
			if (layoutItem.Label != BookmarkStart.Decode("", 15))
			{
				LayoutItem lastLine = layoutItem.Children.GetItem(layoutItem.Children.Count - 1);
				lastLine.IsRepeated = true;
				for (int i = 0; i < lastLine.Children.Count; i++)
				{
					lastLine.Children.GetItem(i).IsRepeated = true;
				}
			}
		}
		if (layoutItem.Label != BookmarkStart.Decode("", 15) && layoutItem.Children.Count > 0)
		{
			int lastIndex = layoutItem.Children.Count - 1;
			for (int i = 0; i < layoutItem.Children.Count; i++)
			{
				LayoutItem line = layoutItem.Children.GetItem(i);
				bool endsLine = false;
				// A line ends a run if it is the last line, or if the next line is a Break or a
				// wrapper whose first child is a Break. Only such lines get the adjustments below.
				if (i >= lastIndex)
				{
					endsLine = true;
				}
				else
				{
					LayoutItem nextLine = layoutItem.Children.GetItem(i + 1);
					if (nextLine.Owner is Break)
					{
						endsLine = true;
					}
					else if (nextLine.Owner is ElementWrapper)
					{
						ElementWrapper wrapper = nextLine.Owner as ElementWrapper;
						if (wrapper.GetChild(0) is Break)
						{
							endsLine = true;
						}
					}
				}
				if (!endsLine)
				{
					continue;
				}
				for (int j = 0; j < line.Children.Count; j++)
				{
					line.Children.GetItem(j).IsRepeated = true;
				}
				if (line.Children.Count > 0 && line.Children.GetItem(0).Format == ElementKind.Object)
				{
					LayoutItem first = line.Children.GetItem(0);
					RectangleF firstBox = first.Box;
					// A leading object item loses Level × Thickness from its width. For example,
					// Level 2 and Thickness 1.5 remove 3 units.
					first.Box = new RectangleF(firstBox.X, firstBox.Y, firstBox.Width - Convert.ToSingle(first.Level * first.Thickness), firstBox.Height);
					for (int j = 1; j < line.Children.Count; j++)
					{
						LayoutItem previous = line.Children.GetItem(j - 1);
						// An item after a break or tab is moved to start at the previous item's
						// right edge. Pictures, OLE objects with a picture, and floating or
						// anchored items keep their boxes.
						if (previous.Owner.GetLayout().IsBreak() || previous.Owner.GetLayout().IsTab())
						{
							LayoutItem current = line.Children.GetItem(j);
							if (current.Owner is DocPicture)
							{
								continue;
							}
							if (current.Owner is DocOleObject && (current.Owner as DocOleObject).OlePicture != null)
							{
								continue;
							}
							RectangleF currentBox = current.Box;
							float width = currentBox.Width - ((current.Scale != 0f) ? Convert.ToSingle(current.Level * current.Thickness) : 0f);
							if (current.Margin == ItemKind.Floating || current.Margin == ItemKind.Anchored)
							{
								continue;
							}
							current.Box = new RectangleF(previous.Box.X + previous.Box.Width, current.Box.Y, width, current.Box.Height);
						}
						else
						{
							LayoutItem current = line.Children.GetItem(j);
							// Other items are narrowed only when Thickness is positive. The Level
							// × Thickness reduction applies only when Scale is nonzero.
							if (current.Thickness > 0f)
							{
								RectangleF currentBox = current.Box;
								float width = currentBox.Width - ((current.Scale != 0f) ? Convert.ToSingle(current.Level * current.Thickness) : 0f);
								if (current.Margin != ItemKind.Floating && current.Margin != ItemKind.Anchored)
								{
									current.Box = new RectangleF(current.Box.X, current.Box.Y, width, current.Box.Height);
								}
							}
						}
					}
				}
			}
			// DrawTabLeaders runs once per paragraph, after all lines have been adjusted, and only
			// inside this label check.
			this.DrawTabLeaders(paragraph, layoutItem);
		}
		for (int i = 0; i < layoutItem.Children.Count; i++)
		{
			LayoutItem child = layoutItem.Children.GetItem(i);
			this.ArrangeFloatingObjects(child);
		}
		// Text is rendered only when HasRenderableBreak is false, but borders are drawn in every
		// case that reaches this point.
		if (!this.HasRenderableBreak(layoutItem))
		{
			this.RenderParagraph(paragraph, layoutItem, true);
		}
		this.DrawParagraphBorders(paragraph, paragraph.Format, layoutItem);
	}

	private RectangleF ComputeColumnRect(Paragraph paragraph, LayoutItem layoutItem)
	{
		RectangleF rectangleF = layoutItem.Box;
		Section section = paragraph.GetOwnerSection();
		if (section == null)
		{
			return rectangleF;
		}
		if (section.Columns.Count > 1)
		{
			// In multi-column sections the item's SequenceIndex selects the column. An index
			// outside the column list leaves the box unchanged.
			int columnIndex = layoutItem.SequenceIndex;
			if (columnIndex <= -1 || columnIndex >= section.Columns.Count)
			{
				return rectangleF;
			}
			float width = section.Columns[columnIndex].Width;
			// A box already at least as wide as the column, within 0.005, is kept. Otherwise its
			// width becomes the column width minus the right indent.
			if (FloatComparer.Compare(rectangleF.Width, width, 0.005f) >= 0)
			{
				return rectangleF;
			}
			rectangleF = new RectangleF(rectangleF.Location, new SizeF(width - paragraph.Format.RightIndent, rectangleF.Height));
		}
		else
		{
			SizeF pageSize = section.PageSetup.PageSize;
			// In a single column the width runs from the box's left edge to the page's right
			// margin less the right indent. Page width 612, right margin 72, no indent and left
			// edge 90 give a width of 450.
			float right = pageSize.Width - section.PageSetup.Margins.Right - paragraph.Format.RightIndent;
			rectangleF = new RectangleF(rectangleF.Location, new SizeF(right - rectangleF.Left, rectangleF.Height));
		}
		return rectangleF;
	}

	private void DrawTabLeaders(Paragraph paragraph, LayoutItem layoutItem)
	{
		for (int num = 0; num < paragraph.Format.Tabs.Count; num++)
		{
			// Only bar tabs draw anything: a black vertical line at the tab position, from the
			// item's top to its bottom plus the after-spacing.
			bool flag = paragraph.Format.Tabs[num].Justification != TabJustification.Bar;
			if (!flag)
			{
				PointF p = new PointF(paragraph.Format.Tabs[num].Position + layoutItem.Box.X, layoutItem.Box.Y);
				PointF p2 = new PointF(paragraph.Format.Tabs[num].Position + layoutItem.Box.X, layoutItem.Box.Bottom + paragraph.Format.AfterSpacing);
				this.GetGraphics().DrawLine(Pens.Black, p, p2);
			}
		}
	}

	internal void ApplyFrameBorders(Paragraph paragraph, LayoutItem layoutItem)
	{
		DocumentObject documentObject = this.FindEnclosingSection(paragraph.Owner);
		RectangleF rectangleF = layoutItem.Box;
		float bottom = this.ComputeContentBottom(layoutItem);
		// Moving the top to the content bottom while adding the difference to the height keeps the
		// bottom edge fixed. For example, Y 100, height 20 and bottom 90 give Y 90 and height 30,
		// so the bottom stays at 120.
		if (bottom != rectangleF.Top)
		{
			float offset = rectangleF.Y - bottom;
			rectangleF.Y = bottom;
			rectangleF.Height = rectangleF.Height + offset;
		}
		// With borders, the rectangle grows upward by the top line width and in height by both
		// line widths.
		if (!paragraph.Format.Borders.NoBorder)
		{
			rectangleF.Y = rectangleF.Y - paragraph.Format.Borders.Top.LineWidth;
			rectangleF.Height = rectangleF.Height + (paragraph.Format.Borders.Top.LineWidth + paragraph.Format.Borders.Bottom.LineWidth);
		}
		// Fills happen only when FindEnclosingSection returns a Section; the size changes above
		// are then discarded.
		if (!(documentObject is Section))
		{
			return;
		}
		Color color;
		if (paragraph.Format.HasValue(21))
		{
			color = paragraph.Format.BackColor;
		}
		else if (paragraph.ParaStyle != null)
		{
			color = paragraph.ParaStyle.ParagraphFormat.BackColor;
		}
		else
		{
			color = Color.Empty;
		}
		if (paragraph.Format.IsFrame)
		{
			float frameWidth = paragraph.Format.FrameWidthEx;
			// A frame is filled at no less than FrameWidthEx wide. Otherwise the fill spans the
			// page client width between the left and right indents, starting at the left margin.
			float width = (rectangleF.Width < frameWidth) ? frameWidth : rectangleF.Width;
			rectangleF.Width = width;
			this.FillArea(color, rectangleF);
		}
		else
		{
			Section section = documentObject as Section;
			rectangleF = new RectangleF(section.PageSetup.Margins.Left + paragraph.Format.LeftIndent, rectangleF.Y, section.PageSetup.ClientWidth - paragraph.Format.LeftIndent - paragraph.Format.RightIndent, rectangleF.Height);
			this.FillArea(color, rectangleF);
		}
	}

	internal void FillParagraphBackground(Paragraph paragraph, RectangleF bounds)
	{
		DocumentObject documentObject = this.FindEnclosingSection(paragraph.Owner);
		if (!(documentObject is Section))
		{
			return;
		}
		Color color;
		if (paragraph.Format.HasValue(21))
		{
			color = paragraph.Format.BackColor;
		}
		else if (paragraph.ParaStyle != null)
		{
			color = paragraph.ParaStyle.ParagraphFormat.BackColor;
		}
		else
		{
			color = Color.Empty;
		}
		// Unlike ApplyFrameBorders, this fill is skipped when the chosen colour is empty.
		if (!color.IsEmpty)
		{
			this.FillArea(color, bounds);
		}
	}
}
