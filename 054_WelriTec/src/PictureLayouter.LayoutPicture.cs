/*
 * Computes the on-page box for a laid-out element and, for pictures, the text-wrap region and the
 * record that places the picture on the active page. The size is padded with the four values from
 * this.ejc().Primary(). For a DocPicture the code walks up to its Section for page and margin
 * figures and turns the vertical and horizontal origin and alignment into x and y. The height is
 * then clamped, PageBounds is set, and pictures go on to border growth, cell-bounds reuse and a
 * WrapShape. Last, a PictureRecord goes to Register, to AddToPending or to neither, by wrapping
 * style and order index.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class PictureLayouter : LayoutBase
{
	private void LayoutPicture(SizeF size, LayoutElement2 item)
	{
		// Padding from Primary() wraps the content size: with size 100x50 and ude()=2, udf()=3,
		// width becomes 105; udg() and udh() pad the height the same way.
		double width = size.Width + this.ejc().Primary().ude() + this.ejc().Primary().udf();
		double height = size.Height + this.ejc().Primary().udg() + this.ejc().Primary().udh();
		double x = 0d;
		double y = 0d;
		// Only a non-inline DocPicture ends up floating; every other element keeps x = y = 0, so
		// its box sits at the hvo() origin.
		bool isFloating = false;
		DocPicture picture = null;

		if (item is DocPicture)
		{
			isFloating = true;
			float leftMargin = 0f;
			float rightMargin = 0f;
			float topMargin = 0f;
			float bottomMargin = 0f;
			float headerDistance = 0f;
			float footerDistance = 0f;
			Section section = null;
			picture = item as DocPicture;
			float pageWidth = 0f;
			float pageHeight = 0f;
			float clientWidth = 0f;
			float bodyHeight = 0f;
			bool singleColumn = true;
			// Scales are percentages, so Width 200 at WidthScale 50 gives 100.
			float pictureWidth = picture.Width * picture.WidthScale / 100f;
			float pictureHeight = picture.Height * picture.HeightScale / 100f;

			if (picture.Owner != null)
			{
				DocumentObject owner = picture.Owner;
				// The walk stops at a Section, at a non-SDT Table when the picture lays out in its
				// cell, or at the root; page figures are read only when a Section was reached,
				// else they all stay 0.
				while (!(owner is Section))
				{
					if (owner is Table && picture.LayoutInCell && !(owner as Table).IsSDTTable)
					{
						break;
					}

					if (owner.Owner == null)
					{
						break;
					}

					owner = owner.Owner;
				}

				if (owner is Section)
				{
					section = owner as Section;
					leftMargin = section.PageSetup.Margins.Left;
					rightMargin = section.PageSetup.Margins.Right;
					topMargin = section.PageSetup.Margins.Top;
					bottomMargin = section.PageSetup.Margins.Bottom;
					footerDistance = section.PageSetup.FooterDistance;
					headerDistance = section.PageSetup.HeaderDistance;

					// When the header reaches past its distance and the top margin is smaller, the
					// header distance becomes the top edge: topMargin 20, headerDistance 36, vku()
					// 50 gives extent 14 > 0, so topMargin becomes 36.
					float headerExtent = this.eje().GetActiveItem() != null ? this.eje().GetActiveItem().vku() - headerDistance : 0f;
					float footerExtent = this.eje().GetActiveItem() != null ? this.eje().GetActiveItem().vkv() - footerDistance : 0f;
					if (headerExtent > 0f && topMargin < headerDistance)
					{
						topMargin = headerDistance;
					}

					if (footerExtent > 0f && bottomMargin < footerDistance)
					{
						bottomMargin = footerDistance;
					}

					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					bodyHeight = (float)this.LayoutGeometry.hvh();
					// With more than one column, the alignment overrides for the Margin and Column
					// horizontal origins are skipped.
					if (section.Columns.Count > 1)
					{
						singleColumn = false;
					}
				}
			}

			// Inline pictures drop back to flow placement, so x and y stay 0 and are added to the
			// hvo() origin later.
			if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				isFloating = false;
			}
			else
			{
				Paragraph anchorParagraph = picture.GetAnchorParagraph();
				// An anchor inside a non-SDT table cell with LayoutInCell hands placement to the
				// cell-relative helpers and skips both origin switches.
				if (anchorParagraph != null && anchorParagraph.IsInCell && picture.LayoutInCell && !(anchorParagraph.Owner.Owner.Owner as Table).IsSDTTable)
				{
					y = this.ComputeVerticalPosition(picture);
					x = this.ComputeHorizontalPosition(picture);
				}
				else
				{
					switch (picture.VerticalOrigin)
					{
						case VerticalOrigin.Margin:
							// VerticalPosition is used only when no listed alignment applies;
							// Center with topMargin 72, bodyHeight 600 and pictureHeight 100 gives
							// 72 + 250 - udg().
							y = topMargin + picture.VerticalPosition;
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Top:
								case ShapeVerticalAlignment.Inside:
									y = picture.VerticalPosition + topMargin - this.ejc().Primary().udg();
									break;
								case ShapeVerticalAlignment.Center:
									y = topMargin + (bodyHeight - pictureHeight) / 2f - this.ejc().Primary().udg();
									break;
								case ShapeVerticalAlignment.Bottom:
								case ShapeVerticalAlignment.Outside:
									y = topMargin + bodyHeight - pictureHeight - this.ejc().Primary().udg();
									break;
							}
							break;

						case VerticalOrigin.Page:
							// Page origin measures from the page top: Center on a 792-high page
							// with a 100-high picture gives 346, Inside uses the header distance
							// and Outside puts the bottom edge on the bottom margin.
							y = picture.VerticalPosition;
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Top:
									y = 0d;
									break;
								case ShapeVerticalAlignment.Center:
									y = (pageHeight - pictureHeight) / 2f;
									break;
								case ShapeVerticalAlignment.Bottom:
									y = pageHeight - pictureHeight;
									break;
								case ShapeVerticalAlignment.Inside:
									y = headerDistance;
									break;
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - bottomMargin - pictureHeight;
									break;
							}
							break;

						case VerticalOrigin.Paragraph:
							// Paragraph origin is relative to the anchor's cdl() value, or to
							// hvo().Y when there is no anchor paragraph.
							if (anchorParagraph == null)
							{
								y = this.LayoutGeometry.hvo().Y + picture.VerticalPosition;
							}
							else
							{
								y = (((LayoutElement2)anchorParagraph).GetLayoutInfo() as ParagraphLayoutInfo).cdl() + picture.VerticalPosition;
							}
							break;

						case VerticalOrigin.BottomMarginArea:
							float footerHeight = 0f;
							// While eje() is running, the footer distance stands in for the footer
							// height; otherwise the height of the active item's vkc()[1] bounds is
							// used.
							if (this.eje().IsRunning)
							{
								footerHeight = footerDistance;
							}
							else
							{
								footerHeight = this.eje().GetActiveItem().vkc()[1].Bounds().Height;
							}

							// The base y is the top of the bottom area: pageHeight 792,
							// footerHeight 36 and pictureHeight 20 give 756 - udg(), and Center
							// gives 792 - 36 + 8 = 764 - udg().
							y = pageHeight - footerHeight - this.ejc().Primary().udg();
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Center:
									y = pageHeight - footerHeight + (footerHeight - pictureHeight) / 2f - this.ejc().Primary().udg();
									break;
								case ShapeVerticalAlignment.Bottom:
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - pictureHeight - this.ejc().Primary().udg();
									break;
							}
							break;

						default:
							// Any other vertical origin is taken relative to hvo().Y.
							y = this.LayoutGeometry.hvo().Y - this.ejc().Primary().udg() + picture.VerticalPosition;
							break;
					}

					switch (picture.HorizontalOrigin)
					{
						case HorizontalOrigin.Margin:
							// Without a Section the margin position falls back to hvo().X, while
							// Center still uses leftMargin and clientWidth, which are then 0.
							if (section == null)
							{
								x = this.LayoutGeometry.hvo().X + picture.HorizontalPosition;
							}
							else
							{
								x = leftMargin + picture.HorizontalPosition;
							}

							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case ShapeHorizontalAlignment.Center:
										x = leftMargin + (clientWidth - pictureWidth) / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = this.LayoutGeometry.hvo().Right - pictureWidth;
										break;
								}
							}
							break;

						case HorizontalOrigin.Page:
							x = picture.HorizontalPosition;
							switch (picture.HorizontalAlignment)
							{
								case ShapeHorizontalAlignment.Left:
									// Left puts the picture flush against the left margin edge
									// (leftMargin 72, width 50 gives 22), or at 0 when the picture
									// is wider than that margin.
									x = pictureWidth > leftMargin ? 0f : leftMargin - pictureWidth;
									break;
								case ShapeHorizontalAlignment.Center:
									x = (pageWidth - pictureWidth) / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									// Right starts at the right margin edge when the picture is
									// narrower than that margin, else sits flush with the page's
									// right edge.
									x = pictureWidth < rightMargin ? pageWidth - rightMargin : pageWidth - pictureWidth;
									break;
							}
							break;

						case HorizontalOrigin.Column:
							float columnLeft = 0f;
							bool columnReset = false;
							if (section == null)
							{
								// ComputeTextBoxPositionWithFlag returns the column's left edge
								// and can set columnReset; a result of 0 or a reset falls back to
								// hvo().X.
								columnLeft = this.eje().GetActiveItem().ComputeTextBoxPositionWithFlag(anchorParagraph, new PointF(this.LayoutGeometry.hvo().X, (float)y), this.eje(), default(PointF), ref columnReset);
								if (columnLeft == 0f || columnReset)
								{
									x = this.LayoutGeometry.hvo().X + picture.HorizontalPosition;
									columnLeft = this.LayoutGeometry.hvo().X;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}
							else
							{
								// For a frame paragraph, the current block's indent position is
								// used unless it holds the float.MinValue sentinel.
								if (anchorParagraph.Format.IsFrame && (this.Target().CurrentBlock().Owner().GetLayoutInfo() as ParagraphLayoutInfo).GetIndentPosition() != float.MinValue)
								{
									columnLeft = (this.Target().CurrentBlock().Owner().GetLayoutInfo() as ParagraphLayoutInfo).GetIndentPosition();
								}
								else
								{
									columnLeft = this.eje().GetActiveItem().ComputeTextBoxPositionWithFlag(anchorParagraph, new PointF(section.PageSetup.Margins.Left, (float)y), this.eje(), default(PointF), ref columnReset);
								}

								if (columnLeft == 0f || columnReset)
								{
									x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
									columnLeft = section.PageSetup.Margins.Left;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}

							// Alignment is measured inside clientWidth from the resolved column
							// left edge, and only in single-column sections.
							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case ShapeHorizontalAlignment.Left:
										x = columnLeft;
										break;
									case ShapeHorizontalAlignment.Center:
										x = columnLeft + (clientWidth - pictureWidth) / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = columnLeft + clientWidth - pictureWidth;
										break;
								}
							}
							break;

						case HorizontalOrigin.LeftMarginArea:
							// Without a listed alignment, the picture starts at the left margin
							// edge and HorizontalPosition is not added; Center places it in the
							// middle of the left margin strip.
							x = leftMargin;
							switch (picture.HorizontalAlignment)
							{
								case ShapeHorizontalAlignment.Left:
									x = 0d;
									break;
								case ShapeHorizontalAlignment.Center:
									x = (leftMargin - pictureWidth) / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									x = leftMargin - pictureWidth;
									break;
							}
							break;

						default:
							x = this.LayoutGeometry.hvo().X + picture.HorizontalPosition;
							break;
					}
				}
			}
		}

		// The available width is adjusted for every element, floating or not.
		width = this.ComputeAvailableWidth(width, item);
		ParagraphBase paragraphItem = item as ParagraphBase;
		// A TextSegment stands for the ParagraphBase that hrx() returns, and content inside an
		// SDTInlineContent takes that control's owner paragraph.
		if (item is TextSegment)
		{
			paragraphItem = (item as TextSegment).hrx() as ParagraphBase;
		}

		Paragraph ownerParagraph = paragraphItem.OwnerParagraph;
		if (paragraphItem.Owner is SDTInlineContent)
		{
			ownerParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
		}

		bool limitHeight;
		if (item is DocPicture)
		{
			DocPicture docPicture = item as DocPicture;
			// Non-pictures are always clamped to hvo().Height; a picture is clamped only when it
			// lays out in a table cell and does not float behind or in front of text.
			limitHeight = ownerParagraph.IsInCell
				&& docPicture.LayoutInCell
				&& docPicture.TextWrappingStyle != TextWrappingStyle.Behind
				&& docPicture.TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		}
		else
		{
			limitHeight = true;
		}

		if (limitHeight && height > this.LayoutGeometry.hvo().Height)
		{
			height = this.LayoutGeometry.hvo().Height;
		}

		if (this.ejc().IsCollapsed
			&& item is DocPicture
			&& (this.Host() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
			&& height > this.LayoutGeometry.hvo().Width)
		{
			LayoutContainer2 cellContainer = (ownerParagraph.OwnerTextBody as TableCell).aec;
			// The height is rebuilt from the width: hvo() width 100, paragraph udf() 2, cell
			// udg()/udh() 1/1 and ude()/udf() 3/3 give 100 + 2 - 4 - 6 = 92.
			height = this.LayoutGeometry.hvo().Width + ownerParagraph.aec.GetMargins().udf()
				- 2d * (cellContainer.GetMargins().udg() + cellContainer.GetMargins().udh())
				- (cellContainer.GetMargins().ude() + cellContainer.GetMargins().udf());
		}

		this.PageBounds = new LayoutBlock(item);
		// Floating x and y are page coordinates, moved back by ude() and udg() so the padded box
		// starts before the content; non-floating ones are offsets from the hvo() origin.
		if (isFloating)
		{
			this.PageBounds.Bounds(new RectangleF((float)(x - this.ejc().Primary().ude()), (float)(y - this.ejc().Primary().udg()), (float)width, (float)height));
		}
		else
		{
			float left = (float)(this.LayoutGeometry.hvo().X - this.ejc().Primary().ude() + x);
			this.PageBounds.Bounds(new RectangleF(left, (float)(this.LayoutGeometry.hvo().Y - this.ejc().Primary().udg() + y), (float)width, (float)height));
		}

		this.PageBounds.TabAlignment = (this.eix as SectionLayouter).Options.Justification;

		// Only pictures get borders, a wrap region and a placement record.
		if (picture == null)
		{
			return;
		}

		if (!picture.Borders.NoBorder)
		{
			Borders borders = picture.Borders;
			// Both sides count line width plus spacing: 1+2 on the left and 1+2 on the right add
			// 6. The location is kept, so the box grows right and down.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			PointF location = this.PageBounds.Bounds().Location;
			float boundsWidth = this.PageBounds.Bounds().Width + borderWidth;
			this.PageBounds.Bounds(new RectangleF(location, new SizeF(boundsWidth, this.PageBounds.Bounds().Height + borderHeight)));
		}

		// In this pass, stored cell bounds replace the new box for a wrapped, paragraph-relative
		// picture with a negative vertical offset; in the other pass the new box is stored for
		// later reuse.
		if (this.Target().ejk())
		{
			RectangleF cellBounds = picture.InTableCellBounds;
			if (!cellBounds.IsEmpty
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& picture.VerticalOrigin == VerticalOrigin.Paragraph
				&& picture.VerticalPosition < 0f)
			{
				this.PageBounds.Bounds(picture.InTableCellBounds);
			}
		}
		else
		{
			picture.InTableCellBounds = this.PageBounds.Bounds();
			// A wrapped picture outside a cell whose top sits more than 1 unit above hvo().Y is
			// hidden and flagged once; HasRelayout keeps this from happening twice.
			if (!picture.HasRelayout
				&& picture.OwnerParagraph != null
				&& !picture.OwnerParagraph.IsInCell
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& this.LayoutGeometry.hvo().Y - this.PageBounds.Bounds().Y > 1f)
			{
				this.PageBounds.IsHidden = true;
				picture.HasRelayout = true;
			}
		}

		if (picture.ShapeInfo != null)
		{
			picture.ShapeInfo.StartPoint = this.PageBounds.Bounds().Location;
		}

		// The wrap region is the box grown by the wrap distances: x 100 and width 50 with wrapLeft
		// 5 and wrapRight 10 give x 95 and width 65.
		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		WrapShape region = new WrapShape();
		float regionX = this.PageBounds.Bounds().X - wrapLeft;
		float regionY = this.PageBounds.Bounds().Y - wrapTop;
		float regionWidth = this.PageBounds.Bounds().Width + wrapLeft + wrapRight;
		region.SetBounds(new RectangleF(regionX, regionY, regionWidth, this.PageBounds.Bounds().Height + wrapTop + wrapBottom));
		region.GetStyle().ico(picture.TextWrappingStyle);
		region.GetStyle().ico(picture.TextWrappingType);
		region.SetFill(item);
		region.SetIsActive(picture.LayoutInCell);

		// Inline, behind and in-front styles are not passed to Track.
		if (region.GetStyle().icn() != TextWrappingStyle.Inline
			&& region.GetStyle().icn() != TextWrappingStyle.Behind
			&& region.GetStyle().icn() != TextWrappingStyle.InFrontOfText)
		{
			this.eje().GetActiveItem().Track(region);
		}

		// The order index comes from OrderIndex for a picture with an image, from ShapeInfo.ZOrder
		// otherwise, and is 0 when neither applies.
		long orderIndex;
		if (picture.HasImage)
		{
			orderIndex = picture.OrderIndex;
		}
		else if (picture.ShapeInfo != null)
		{
			orderIndex = picture.ShapeInfo.ZOrder;
		}
		else
		{
			orderIndex = 0L;
		}

		PictureRecord group = new PictureRecord();
		group.Picture = picture;
		group.IsLocked = true;
		group.Source = this.PageBounds;
		group.IsDirty = this.eje().IsRunning;
		group.Position = orderIndex;

		// The checks run in order: in-front and top-and-bottom styles go to Register, then behind
		// goes to AddToPending, then a non-inline picture goes to Register for a positive order or
		// to AddToPending for a negative one. An order of 0 or an inline style is handed to
		// neither.
		if (region.GetStyle().icn() == TextWrappingStyle.InFrontOfText || region.GetStyle().icn() == TextWrappingStyle.TopAndBottom)
		{
			this.eje().GetActiveItem().Register(group);
			return;
		}

		if (region.GetStyle().icn() == TextWrappingStyle.Behind || group.Picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			this.eje().GetActiveItem().AddToPending(group);
			return;
		}

		if (orderIndex > 0L && region.GetStyle().icn() != TextWrappingStyle.Inline)
		{
			this.eje().GetActiveItem().Register(group);
			return;
		}

		if (orderIndex < 0L && region.GetStyle().icn() != TextWrappingStyle.Inline)
		{
			this.eje().GetActiveItem().AddToPending(group);
		}
	}
}
