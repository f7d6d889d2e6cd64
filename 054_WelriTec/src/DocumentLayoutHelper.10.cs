/*
 * Computes the layout rectangle for a floating picture or other floating item and registers it
 * with the active layout item. For a non-inline DocPicture it walks up the owners to find the
 * section's margins and page size. It then picks y from the picture's vertical origin and
 * alignment, and x from its horizontal origin and alignment. Other items are offset from the
 * current layout point, LayoutMetrics.hva(). The height is then clamped and the rectangle is
 * stored in DocumentLayout and grown by the borders. For pictures, a wrap region and a
 * PictureRecord are then handed to the active item, with InTableCellBounds and HasRelayout
 * carrying state between layout passes.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentLayoutHelper : LayoutBase
{
	/// <summary>
	/// Precondition: item must be a ParagraphBase, or a TextSegment whose Source is one, because
	/// the owner paragraph is read from it without a check.
	/// </summary>
	private void LayoutFloatingPicture(System.Drawing.SizeF size, IIndexable item)
	{
		// These values stay zero unless an owning Section is found, so positions built from them
		// then start from zero.
		float marginLeft = 0f;
		float marginRight = 0f;
		float marginTop = 0f;
		float marginBottom = 0f;
		float footerDistance = 0f;
		float headerDistance = 0f;
		Section section = null;
		float pageWidth = 0f;
		float pageHeight = 0f;
		float clientWidth = 0f;
		float bodyHeight = 0f;
		bool useAlignment = false;
		float pictureWidth = 0f;
		float pictureHeight = 0f;
		Paragraph paragraph = null;
		float footerHeight = 0f;
		float columnLeft = 0f;
		bool useMargin = false;

		// The two horizontal values from eio() widen the size and the two vertical ones heighten
		// it; ucp and ucr are subtracted again from x and y when the rectangle is built.
		double width = size.Width + eio().__n4a44dc15364204a80fe80e90().ucp() + eio().__n4a44dc15364204a80fe80e90().ucq();
		double height = size.Height + eio().__n4a44dc15364204a80fe80e90().ucr() + eio().__n4a44dc15364204a80fe80e90().ucs();
		double x = 0d;
		double y = 0d;
		bool isPicture = false;
		DocPicture picture = null;

		// Only pictures get computed x and y; any other item keeps 0,0 and lands at the current
		// layout point.
		if (item is DocPicture)
		{
			isPicture = true;
			picture = item as DocPicture;
			// When true, alignment replaces the position offset for the Margin and Column origins;
			// more than one section column turns it off.
			useAlignment = true;
			// Each dimension is scaled by its own scale. For example, a 200 by 100 picture at 50
			// percent gives 100 by 50.
			pictureWidth = picture.Width * picture.WidthScale / 100f;
			pictureHeight = picture.Height * picture.HeightScale / 100f;

			if (picture.Owner != null)
			{
				DocumentObject owner = picture.Owner;
				// Climbs owners until a Section, stopping early at a non-SDT Table when the
				// picture lays out in its cell, or at an owner with no parent; section then stays
				// null.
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
					marginLeft = section.PageSetup.Margins.Left;
					marginRight = section.PageSetup.Margins.Right;
					marginTop = section.PageSetup.Margins.Top;
					marginBottom = section.PageSetup.Margins.Bottom;
					footerDistance = section.PageSetup.FooterDistance;
					headerDistance = section.PageSetup.HeaderDistance;

					// A positive extent raises the margin to the header distance, e.g. marginTop
					// 20, headerDistance 36 and vkf() 50 give extent 14, so marginTop becomes 36.
					float headerExtent = eiq().GetActiveItem() != null ? eiq().GetActiveItem().vkf() - headerDistance : 0f;
					float footerExtent = eiq().GetActiveItem() != null ? eiq().GetActiveItem().vkg() - footerDistance : 0f;
					if (headerExtent > 0f && marginTop < headerDistance)
					{
						marginTop = headerDistance;
					}
					if (footerExtent > 0f && marginBottom < footerDistance)
					{
						marginBottom = footerDistance;
					}

					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					bodyHeight = (float)LayoutMetrics.hut();
					if (section.Columns.Count > 1)
					{
						useAlignment = false;
					}
				}
			}

			// Inline pictures clear isPicture, so their x and y stay zero and the rectangle is
			// placed relative to hva().
			if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				isPicture = false;
			}
			else
			{
				paragraph = picture.cyg();
				// Cell-bound pictures in a non-SDT table, found three owners above the paragraph,
				// take x and y from the dedicated helpers instead of the origin switches.
				if (paragraph.IsInCell && picture.LayoutInCell && !(paragraph.Owner.Owner.Owner as Table).IsSDTTable)
				{
					y = GetVerticalPosition(picture);
					x = GetHorizontalPosition(picture);
				}
				else
				{
					switch (picture.VerticalOrigin)
					{
					case VerticalOrigin.Margin:
						// The offset below the top margin is the default; Center puts the picture
						// mid-body, e.g. marginTop 72, bodyHeight 600, height 100 gives 72 + 250
						// minus ucr().
						y = marginTop + picture.VerticalPosition;
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							y = picture.VerticalPosition + marginTop - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						case ShapeVerticalAlignment.Center:
							y = marginTop + (bodyHeight - pictureHeight) / 2f - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						case ShapeVerticalAlignment.Bottom:
						case ShapeVerticalAlignment.Outside:
							y = bodyHeight - pictureHeight - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						}
						break;
					case VerticalOrigin.Page:
						// Center gives (pageHeight - pictureHeight) / 2, e.g. 792 and 192 give
						// 300; Outside puts the bottom edge on the bottom margin.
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
							y = pageHeight - marginBottom - pictureHeight;
							break;
						}
						break;
					case VerticalOrigin.Paragraph:
						if (paragraph == null)
						{
							y = LayoutMetrics.hva().Y + picture.VerticalPosition;
						}
						else
						{
							// The paragraph's layout info must be a CellContentMetrics; its cdc()
							// value is the base for the offset.
							y = (((IIndexable)paragraph).GetLayoutInfo() as CellContentMetrics).cdc() + picture.VerticalPosition;
						}
						break;
					case VerticalOrigin.BottomMarginArea:
						footerHeight = 0f;
						// The footer height comes from the second entry of the layout list unless
						// IsRunning is set (laying out the header/footer), in which case the footer distance is used.
						if (!eiq().IsRunning)
						{
							footerHeight = eiq().GetActiveItem().vjn()[1].sli().Height;
						}
						else
						{
							footerHeight = footerDistance;
						}
						// Top places the picture at the start of the footer band; Center centres
						// it inside, e.g. page 792, footer 50, picture 30 give 742 + 10 minus
						// ucr().
						y = pageHeight - footerHeight - eio().__n4a44dc15364204a80fe80e90().ucr();
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							y = pageHeight - footerHeight - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						case ShapeVerticalAlignment.Center:
							y = pageHeight - footerHeight + (footerHeight - pictureHeight) / 2f - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						case ShapeVerticalAlignment.Bottom:
						case ShapeVerticalAlignment.Outside:
							y = pageHeight - pictureHeight - eio().__n4a44dc15364204a80fe80e90().ucr();
							break;
						}
						break;
					default:
						// Any other vertical origin is an offset from the current layout point.
						y = LayoutMetrics.hva().Y - eio().__n4a44dc15364204a80fe80e90().ucr() + picture.VerticalPosition;
						break;
					}

					switch (picture.HorizontalOrigin)
					{
					case HorizontalOrigin.Margin:
						// Without a section the margin origin falls back to the current layout X.
						if (section == null)
						{
							x = LayoutMetrics.hva().X + picture.HorizontalPosition;
						}
						else
						{
							x = marginLeft + picture.HorizontalPosition;
						}
						if (useAlignment)
						{
							switch (picture.HorizontalAlignment)
							{
							// Left keeps the offset; Right aligns the right edge with hva().Right
							// rather than the margin.
							case ShapeHorizontalAlignment.Center:
								x = marginLeft + (clientWidth - pictureWidth) / 2f;
								break;
							case ShapeHorizontalAlignment.Right:
								x = LayoutMetrics.hva().Right - pictureWidth;
								break;
							}
						}
						break;
					case HorizontalOrigin.Page:
						x = picture.HorizontalPosition;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							// The picture ends at the left margin, or at 0 when wider than it,
							// e.g. margin 72 and width 50 give 22, width 100 gives 0.
							x = pictureWidth > marginLeft ? 0f : marginLeft - pictureWidth;
							break;
						case ShapeHorizontalAlignment.Center:
							x = (pageWidth - pictureWidth) / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							// A picture narrower than the right margin starts at the margin line;
							// otherwise its right edge meets the page edge.
							x = pictureWidth < marginRight ? pageWidth - marginRight : pageWidth - pictureWidth;
							break;
						}
						break;
					case HorizontalOrigin.Column:
						columnLeft = 0f;
						useMargin = false;
						if (section == null)
						{
							columnLeft = eiq().GetActiveItem().vjr(paragraph, new System.Drawing.PointF(LayoutMetrics.hva().X, (float)y), eiq(), ref useMargin);
							// vjr() may return 0 or set useMargin; either way the current X
							// becomes both the start point and the column left used for alignment.
							if (columnLeft == 0f || useMargin)
							{
								x = LayoutMetrics.hva().X + picture.HorizontalPosition;
								columnLeft = LayoutMetrics.hva().X;
							}
							else
							{
								x = columnLeft + picture.HorizontalPosition;
							}
						}
						else
						{
							// Frame paragraphs reuse the cde() value of the target's Paragraph.k
							// unless it equals float.MinValue.
							if (paragraph.Format.IsFrame && (GetTarget().eir().skh().__n6b86b273ff34fce19d6b804e() as Paragraph.k).cde() != float.MinValue)
							{
								columnLeft = (GetTarget().eir().skh().__n6b86b273ff34fce19d6b804e() as Paragraph.k).cde();
							}
							else
							{
								columnLeft = eiq().GetActiveItem().vjr(paragraph, new System.Drawing.PointF(section.PageSetup.Margins.Left, (float)y), eiq(), ref useMargin);
							}
							if (columnLeft == 0f || useMargin)
							{
								x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
								columnLeft = section.PageSetup.Margins.Left;
							}
							else
							{
								x = columnLeft + picture.HorizontalPosition;
							}
						}
						if (useAlignment)
						{
							switch (picture.HorizontalAlignment)
							{
							case ShapeHorizontalAlignment.Left:
								x = columnLeft;
								break;
							case ShapeHorizontalAlignment.Center:
								// e.g. columnLeft 72, clientWidth 468, width 100 give 256 for
								// Center and 440 for Right; clientWidth is 0 when no section was
								// found.
								x = columnLeft + (clientWidth - pictureWidth) / 2f;
								break;
							case ShapeHorizontalAlignment.Right:
								x = columnLeft + clientWidth - pictureWidth;
								break;
							}
						}
						break;
					case HorizontalOrigin.LeftMarginArea:
						// e.g. margin 72, width 40 give 0 for Left, 16 for Center and 32 for
						// Right.
						x = marginLeft;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							x = 0d;
							break;
						case ShapeHorizontalAlignment.Center:
							x = (marginLeft - pictureWidth) / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							x = marginLeft - pictureWidth;
							break;
						}
						break;
					default:
						x = LayoutMetrics.hva().X + picture.HorizontalPosition;
						break;
					}
				}
			}
		}

		width = GetFloatingBoundary(width, item);
		ParagraphBase paragraphBase = item as ParagraphBase;
		if (item is TextSegment)
		{
			paragraphBase = (item as TextSegment).Source as ParagraphBase;
		}
		// Items inside SDTInlineContent are measured against the paragraph that encloses the
		// content control.
		Paragraph ownerParagraph = paragraphBase.OwnerParagraph;
		if (paragraphBase.Owner is SDTInlineContent)
		{
			ownerParagraph = (paragraphBase.Owner as SDTInlineContent).OwnerParagraph;
		}

		bool limitHeight;
		if (item is DocPicture)
		{
			// Pictures are clamped to the available height only when laid out in a cell and
			// wrapping with text; every other item is always clamped.
			limitHeight = ownerParagraph.IsInCell && picture.LayoutInCell && picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		}
		else
		{
			limitHeight = true;
		}
		if (limitHeight && height > LayoutMetrics.hva().Height)
		{
			height = LayoutMetrics.hva().Height;
		}

		// Inline pictures in vertical paragraph text are limited by the available width, reduced
		// by the cell's values; the owner text body must be a TableCell.
		if (eio().verticalParagraphText && item is DocPicture && (GetOwner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && height > LayoutMetrics.hva().Width)
		{
			CellLayoutContext cellContext = (ownerParagraph.OwnerTextBody as TableCell).aec;
			height = LayoutMetrics.hva().Width + ownerParagraph.aec.__n4fc82b26aecb47d2868c4efb().ucq() - 2d * (cellContext.__n4fc82b26aecb47d2868c4efb().ucr() + cellContext.__n4fc82b26aecb47d2868c4efb().ucs()) - (cellContext.__n4fc82b26aecb47d2868c4efb().ucp() + cellContext.__n4fc82b26aecb47d2868c4efb().ucq());
		}

		DocumentLayout = new LayoutElement(item);
		// Floating pictures use absolute x and y; everything else is offset from hva(), where x
		// and y are 0 unless set above.
		if (isPicture)
		{
			DocumentLayout.skf(new System.Drawing.RectangleF((float)(x - eio().__n4a44dc15364204a80fe80e90().ucp()), (float)(y - eio().__n4a44dc15364204a80fe80e90().ucr()), (float)width, (float)height));
		}
		else
		{
			float left = (float)(LayoutMetrics.hva().X - eio().__n4a44dc15364204a80fe80e90().ucp() + x);
			float top = (float)(LayoutMetrics.hva().Y - eio().__n4a44dc15364204a80fe80e90().ucr() + y);
			DocumentLayout.skf(new System.Drawing.RectangleF(left, top, (float)width, (float)height));
		}
		DocumentLayout.skf((LayoutContext as SectionLayouter).Options.GetJustification());

		// Everything below reads picture, so non-picture items stop here.
		if (!(item is DocPicture))
		{
			return;
		}

		if (!picture.Borders.NoBorder)
		{
			Borders borders = picture.Borders;
			// Each side adds line width plus space, e.g. 1 and 4 on left and right grow the width
			// by 10; the location stays, so borders extend right and down.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			System.Drawing.RectangleF bounds = DocumentLayout.sli();
			DocumentLayout.skf(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width + borderWidth, bounds.Height + borderHeight)));
		}

		// When eiw() is true, a wrapping picture anchored to its paragraph with a negative
		// vertical position reuses the bounds stored on an earlier pass.
		if (GetTarget().eiw())
		{
			System.Drawing.RectangleF cellBounds = picture.InTableCellBounds;
			if (!cellBounds.IsEmpty
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& picture.VerticalOrigin == VerticalOrigin.Paragraph
				&& picture.VerticalPosition < 0f)
			{
				DocumentLayout.skf(picture.InTableCellBounds);
			}
		}
		else
		{
			picture.InTableCellBounds = DocumentLayout.sli();
			// One relayout is requested, guarded by HasRelayout, when a non-cell wrapping picture
			// starts more than 1 point above the current layout Y.
			if (!picture.HasRelayout
				&& picture.OwnerParagraph != null
				&& !picture.OwnerParagraph.IsInCell
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& LayoutMetrics.hva().Y - DocumentLayout.sli().Y > 1f)
			{
				DocumentLayout.sko(true);
				picture.HasRelayout = true;
			}
		}

		if (picture.ShapeInfo != null)
		{
			picture.ShapeInfo.ewf(DocumentLayout.sli().Location);
		}

		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		Spire.CompoundFile.Doc.ShapeRegion wrapShape = new Spire.CompoundFile.Doc.ShapeRegion();
		System.Drawing.RectangleF layoutBounds = DocumentLayout.sli();
		// The wrap region pads the bounds by each wrap distance, e.g. 100,100,50,50 with 10 on
		// every side gives 90,90,70,70.
		wrapShape.SetBounds(new System.Drawing.RectangleF(layoutBounds.X - wrapLeft, layoutBounds.Y - wrapTop, layoutBounds.Width + wrapLeft + wrapRight, layoutBounds.Height + wrapTop + wrapBottom));
		wrapShape.GetStyle().ico(picture.TextWrappingStyle);
		wrapShape.GetStyle().ico(picture.TextWrappingType);
		wrapShape.SetFill(item);
		wrapShape.SetIsActive(picture.LayoutInCell);

		// Only wrapping styles are registered through vjr(wrapShape); inline, behind and in-front
		// pictures get no wrap region.
		if (wrapShape.GetStyle().icn() != TextWrappingStyle.Inline
			&& wrapShape.GetStyle().icn() != TextWrappingStyle.Behind
			&& wrapShape.GetStyle().icn() != TextWrappingStyle.InFrontOfText)
		{
			eiq().GetActiveItem().vjr(wrapShape);
		}

		// Pictures with an image use OrderIndex, others the ShapeInfo's ery(), else 0; the sign of
		// this value routes the record below.
		long orderIndex;
		if (picture.HasImage)
		{
			orderIndex = picture.OrderIndex;
		}
		else if (picture.ShapeInfo != null)
		{
			orderIndex = picture.ShapeInfo.ery();
		}
		else
		{
			orderIndex = 0L;
		}

		PictureRecord record = new PictureRecord();
		record.Picture = item as DocPicture;
		record.IsLocked = true;
		record.Source = DocumentLayout;
		// IsDirty mirrors the running flag at the moment the record is made.
		record.IsDirty = eiq().IsRunning;
		record.Position = orderIndex;

		TextWrappingStyle wrapStyle = wrapShape.GetStyle().icn();
		// In-front and top-and-bottom records go to vkc(), behind ones to vjr(); otherwise
		// positive order goes to vkc(), negative to vjr(), and zero or inline adds no record.
		if (wrapStyle == TextWrappingStyle.InFrontOfText || wrapStyle == TextWrappingStyle.TopAndBottom)
		{
			eiq().GetActiveItem().vkc(record);
			return;
		}
		if (wrapStyle == TextWrappingStyle.Behind || record.Picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			eiq().GetActiveItem().vjr(record);
			return;
		}
		if (orderIndex > 0L && wrapStyle != TextWrappingStyle.Inline)
		{
			eiq().GetActiveItem().vkc(record);
			return;
		}
		if (orderIndex < 0L && wrapStyle != TextWrappingStyle.Inline)
		{
			eiq().GetActiveItem().vjr(record);
		}
	}
}
