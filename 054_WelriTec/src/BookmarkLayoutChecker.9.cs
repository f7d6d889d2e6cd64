/*
 * Computes the layout box of an inline element or picture, and for pictures also places it on the
 * page and files it as a floating object. Width and height start as the given size plus four
 * offsets read through oye(). Only a DocPicture gets a page position: it finds its section
 * margins, then picks top and left from its vertical and horizontal origin and alignment, and
 * keeps a second clip position for rotated pictures. The result goes into CurrentLayoutContext.
 * For pictures, borders, a wrapping FloatingItem and a HeaderFooterPart entry follow, and the
 * entry is routed by wrap style and z-order.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
	private void ArrangeFloatingPicture(SizeF size, DocumentElement2 element)
	{
		// Padding is added on both sides, so a 100-wide size with iqg() and iql() of 5 each gives
		// a width of 110. The Box calls at the end subtract iqg() and iqj() from the position
		// only, not from the size.
		double width = size.Width + this.oye().__ne29c9c180c6279b0b02abd6a().iqg() + this.oye().__ne29c9c180c6279b0b02abd6a().iql();
		double height = size.Height + this.oye().__ne29c9c180c6279b0b02abd6a().iqj() + this.oye().__ne29c9c180c6279b0b02abd6a().iqn();
		// When this flag on the element's bounds is set, the two axes of size trade places, and
		// the same offsets are added to the swapped values.
		if (element.Bounds().__neb1e33e8a81b697b75855af6())
		{
			width = size.Height + this.oye().__ne29c9c180c6279b0b02abd6a().iqg() + this.oye().__ne29c9c180c6279b0b02abd6a().iql();
			height = size.Width + this.oye().__ne29c9c180c6279b0b02abd6a().iqj() + this.oye().__ne29c9c180c6279b0b02abd6a().iqn();
		}
		double left = 0.0;
		double top = 0.0;
		bool isFloating = false;
		DocPicture picture = null;
		double clipLeft = 0.0;
		double clipTop = 0.0;
		// originalSize differs from size only for rotated pictures. The difference becomes
		// extraWidth and extraHeight, which shift the clip position away from the box position.
		SizeF originalSize = size;
		// Other elements keep left and top at 0 and isFloating false, so their box ends up at the
		// PageMetrics.tnp() origin.
		if (element is DocPicture)
		{
			isFloating = true;
			float marginLeft = 0f;
			float marginRight = 0f;
			float marginTop = 0f;
			float marginBottom = 0f;
			float headerDistance = 0f;
			float footerDistance = 0f;
			Section section = null;
			picture = element as DocPicture;
			float rotation = picture.Rotation;
			if (rotation != 0f)
			{
				originalSize = picture.ala();
			}
			float pageWidth = 0f;
			float pageHeight = 0f;
			float clientWidth = 0f;
			float bodyHeight = 0f;
			bool singleColumn = true;
			// Scale factors are percentages: a Width of 200 with a WidthScale of 50 gives 100.
			float pictureWidth = picture.Width * picture.WidthScale / 100f;
			// Height is scaled by HeightScale, so each dimension follows its own factor.
			float pictureHeight = picture.Height * picture.HeightScale / 100f;
			if (element.Bounds().__neb1e33e8a81b697b75855af6())
			{
				pictureWidth = picture.Height * picture.HeightScale / 100f;
				pictureHeight = picture.Width * picture.WidthScale / 100f;
			}
			if (picture.Owner != null)
			{
				DocumentObject owner = picture.Owner;
				// The walk stops at a Section, at a non-SDT Table when the picture lays out in its
				// cell, or at the root. If it stops anywhere but a Section, every margin and page
				// size stays 0 and section stays null.
				while (!(owner is Section) && !(owner is Table && picture.LayoutInCell && !(owner as Table).IsSDTTable) && owner.Owner != null)
				{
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
					// When eiz() is null, remainingHeight is 0 and the footer distance is never
					// used in place of the bottom margin. Otherwise a margin of 36 with a footer
					// distance of 50 becomes 50 whenever remainingHeight is positive.
					float remainingHeight = (this.oyg().eiz() != null) ? (this.oyg().eiz().GetRemainingHeight() - footerDistance) : 0f;
					if (remainingHeight > 0f && marginBottom < footerDistance)
					{
						marginBottom = footerDistance;
					}
					float firstBoxBottom = (this.oyg().eiz() != null) ? this.oyg().eiz().GetFirstBoxBottom() : 0f;
					// The top margin is pushed down to the bottom of the first box when that lies
					// lower, so margin-relative pictures start below it.
					marginTop = Math.Max(firstBoxBottom, marginTop);
					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					bodyHeight = (float)this.PageMetrics.tnh();
					// With more than one column, the alignment overrides for the Margin and Column
					// origins are skipped and only the raw HorizontalPosition applies.
					if (section.Columns.Count > 1)
					{
						singleColumn = false;
					}
				}
			}
			float extraHeight = 0f;
			float extraWidth = 0f;
			if (rotation != 0f)
			{
				// Clip positions below add half of these deltas for centred cases and all of them
				// for bottom or right cases. For example, originalSize 120 high against size 80
				// high gives extraHeight 40.
				extraHeight = originalSize.Height - size.Height;
				extraWidth = originalSize.Width - size.Width;
			}
			if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				// Inline pictures stay non-floating. Their clip offset is minus half the delta,
				// measured from the tnp() origin that the final Box call adds.
				isFloating = false;
				clipLeft = left - extraWidth / 2f;
				clipTop = top - extraHeight / 2f;
			}
			else
			{
				bool inCell = false;
				Paragraph paragraph = picture.alc();
				// Cell-bound pictures use the Core position helpers, passing true, for the box,
				// and the plain helpers for the clip. Marking the cell's HasShape happens only on
				// this path.
				if (paragraph.IsInCell && picture.LayoutInCell && !(paragraph.Owner.Owner.Owner as Table).IsSDTTable)
				{
					inCell = true;
					top = this.GetVerticalPositionCore(picture, (double)extraHeight, true) + picture.EffectExtentTop;
					left = this.GetHorizontalPositionCore(picture, (double)extraWidth, true) + picture.EffectExtentLeft;
					clipTop = this.GetVerticalPosition(picture, (double)extraHeight) + picture.EffectExtentTop;
					clipLeft = this.GetHorizontalPosition(picture, (double)extraWidth) + picture.EffectExtentLeft;
					(picture.OwnerParagraph.OwnerTextBody as TableCell).HasShape = true;
				}
				else
				{
					// For each vertical origin the box top comes first, then a matching clipTop is
					// derived from it. Most branches that use the oye() offset subtract iqj() to
					// cancel what was added to height.
					switch (picture.VerticalOrigin)
					{
					case VerticalOrigin.Margin:
						top = marginTop + picture.VerticalPosition;
						clipTop = top + extraHeight / 2f;
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							top = picture.VerticalPosition + marginTop - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight / 2f;
							break;
						case ShapeVerticalAlignment.Center:
							// Centring in the body: with a marginTop of 72, a bodyHeight of 600
							// and a pictureHeight of 100, top is 72 + 250 = 322 before iqj() is
							// subtracted.
							top = marginTop + (bodyHeight - pictureHeight) / 2f - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight / 2f;
							break;
						case ShapeVerticalAlignment.Bottom:
							top = marginTop + bodyHeight - pictureHeight - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight;
							break;
						case ShapeVerticalAlignment.Outside:
							// Outside alignment measures from bodyHeight alone, without adding
							// marginTop.
							top = bodyHeight - pictureHeight - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight;
							break;
						}
						break;
					case VerticalOrigin.Page:
						top = picture.VerticalPosition;
						clipTop = top + extraHeight / 2f;
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
							clipTop = (top = 0.0);
							break;
						case ShapeVerticalAlignment.Center:
							top = (pageHeight - pictureHeight) / 2f;
							clipTop = top + extraHeight / 2f;
							break;
						case ShapeVerticalAlignment.Bottom:
							top = pageHeight - pictureHeight;
							clipTop = top + extraHeight;
							break;
						case ShapeVerticalAlignment.Inside:
							// Inside alignment on the page places the picture at the header
							// distance, with no extra clip offset.
							clipTop = (top = headerDistance);
							break;
						case ShapeVerticalAlignment.Outside:
							top = pageHeight - marginBottom - pictureHeight;
							clipTop = top + extraHeight;
							break;
						}
						break;
					case VerticalOrigin.Paragraph:
					case VerticalOrigin.Line:
						// Paragraph and line origins measure from the paragraph box's pde() value,
						// or from the current tnp().Y when there is no paragraph.
						if (paragraph == null)
						{
							top = this.PageMetrics.tnp().Y + picture.VerticalPosition;
						}
						else
						{
							top = (((DocumentElement2)paragraph).Bounds() as BoxMetrics).pde() + picture.VerticalPosition;
						}
						clipTop = top + extraHeight / 2f;
						break;
					case VerticalOrigin.TopMarginArea:
						top = picture.VerticalPosition;
						clipTop = top + extraHeight / 2f;
						break;
					case VerticalOrigin.BottomMarginArea:
					{
						float bottomAreaHeight = 0f;
						// The bottom margin area's height is the footer distance when emr() is
						// true, otherwise the height of the box of the frame that ivk(1) returns.
						if (this.oyg().emr())
						{
							bottomAreaHeight = footerDistance;
						}
						else
						{
							bottomAreaHeight = this.oyg().eiz().FirstFrames().ivk(1).Box().Height;
						}
						clipTop = (top = pageHeight - bottomAreaHeight - this.oye().__ne29c9c180c6279b0b02abd6a().iqj());
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							clipTop = (top = pageHeight - bottomAreaHeight - this.oye().__ne29c9c180c6279b0b02abd6a().iqj());
							break;
						case ShapeVerticalAlignment.Center:
							// Centred inside that area: with a pageHeight of 792, an area of 72
							// and a picture height of 50, top is 720 + 11 = 731 before iqj().
							top = pageHeight - bottomAreaHeight + (bottomAreaHeight - pictureHeight) / 2f - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight / 2f;
							break;
						case ShapeVerticalAlignment.Bottom:
						case ShapeVerticalAlignment.Outside:
							top = pageHeight - pictureHeight - this.oye().__ne29c9c180c6279b0b02abd6a().iqj();
							clipTop = top + extraHeight;
							break;
						}
						break;
					}
					default:
						top = this.PageMetrics.tnp().Y - this.oye().__ne29c9c180c6279b0b02abd6a().iqj() + picture.VerticalPosition;
						clipTop = top + extraHeight / 2f;
						break;
					}
					switch (picture.HorizontalOrigin)
					{
					case HorizontalOrigin.Margin:
						// Without a section the margin origin falls back to the tnp().X of the
						// current page metrics.
						if (section == null)
						{
							left = this.PageMetrics.tnp().X + picture.HorizontalPosition;
						}
						else
						{
							left = marginLeft + picture.HorizontalPosition;
						}
						if (singleColumn)
						{
							switch (picture.HorizontalAlignment)
							{
							case ShapeHorizontalAlignment.Center:
								left = marginLeft + (clientWidth - pictureWidth) / 2f;
								break;
							case ShapeHorizontalAlignment.Right:
								left = this.PageMetrics.tnp().Right - pictureWidth;
								break;
							}
						}
						clipLeft = left + extraWidth / 2f;
						break;
					case HorizontalOrigin.Page:
						left = picture.HorizontalPosition;
						clipLeft = left + extraWidth / 2f;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.None:
							if (!inCell)
							{
								left = picture.HorizontalPosition;
								clipLeft = left + extraWidth / 2f;
							}
							else
							{
								// An unaligned picture in a cell starts at the cell layout's pfp()
								// minus two iqg() values from its cell format, then adds
								// HorizontalPosition.
								var cellPadding = (picture.OwnerParagraph.OwnerTextBody as TableCell).hi;
								clipLeft = (left = ((object)(picture.OwnerParagraph.OwnerTextBody as TableCell).hi as CellLayout).pfp() - cellPadding.__nc6f3ac57944a531490cd3990().iqg() - cellPadding.__ne29c9c180c6279b0b02abd6a().iqg() + picture.HorizontalPosition);
							}
							break;
						case ShapeHorizontalAlignment.Left:
							// Left alignment on the page puts the picture's right edge on the left
							// margin: a margin of 72 and a width of 50 give 22, and a picture
							// wider than the margin goes to 0. The clip uses the unscaled
							// size.Width.
							left = (pictureWidth > marginLeft) ? 0f : (marginLeft - pictureWidth);
							clipLeft = (size.Width > marginLeft) ? 0f : (marginLeft - size.Width);
							break;
						case ShapeHorizontalAlignment.Center:
							if (!inCell)
							{
								left = (pageWidth - pictureWidth) / 2f;
							}
							else
							{
								left = (this.oyg().emj((DocumentObject)picture) - pictureWidth) / 2f;
							}
							clipLeft = left + extraWidth / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							if (inCell)
							{
								left = this.oyg().emj((DocumentObject)picture) - pictureWidth;
								clipLeft = left + extraWidth;
							}
							else
							{
								// Outside a cell, a picture narrower than the right margin starts
								// at the margin line: 612 - 72 = 540. A wider one is flush with
								// the page edge.
								left = (pictureWidth < marginRight) ? (pageWidth - marginRight) : (pageWidth - pictureWidth);
								clipLeft = (size.Width < marginRight) ? (pageWidth - marginRight) : (pageWidth - size.Width);
							}
							break;
						}
						// A negative left inside a cell is pulled back to the same cell start used
						// by the unaligned case, without HorizontalPosition.
						if (left < 0.0 && inCell)
						{
							var cellPadding = (picture.OwnerParagraph.OwnerTextBody as TableCell).hi;
							clipLeft = (left = ((object)(picture.OwnerParagraph.OwnerTextBody as TableCell).hi as CellLayout).pfp() - cellPadding.__nc6f3ac57944a531490cd3990().iqg() - cellPadding.__ne29c9c180c6279b0b02abd6a().iqg());
						}
						break;
					case HorizontalOrigin.Column:
					{
						float columnLeft = 0f;
						bool columnFlag = false;
						if (section == null)
						{
							// LayoutFloatingObjectChecked returns the column start. A result of 0,
							// or columnFlag being set, makes the code fall back to the
							// page-metrics X or the left margin.
							columnLeft = this.oyg().eiz().LayoutFloatingObjectChecked(paragraph, new PointF(this.PageMetrics.tnp().X, (float)top), this.oyg(), default(PointF), ref columnFlag);
							if (columnLeft == 0f || columnFlag)
							{
								left = this.PageMetrics.tnp().X + picture.HorizontalPosition;
								columnLeft = this.PageMetrics.tnp().X;
							}
							else
							{
								left = columnLeft + picture.HorizontalPosition;
							}
						}
						else
						{
							// float.MinValue from pdg() means no frame position is available, so a
							// frame paragraph then takes the same path as any other paragraph.
							if (paragraph.Format.IsFrame && ((object)this.GetHandler().oyh().Owner().Bounds() as ParagraphLayout).pdg() != float.MinValue)
							{
								columnLeft = ((object)this.GetHandler().oyh().Owner().Bounds() as ParagraphLayout).pdg();
							}
							else
							{
								columnLeft = this.oyg().eiz().LayoutFloatingObjectChecked(paragraph, new PointF(section.PageSetup.Margins.Left, (float)top), this.oyg(), default(PointF), ref columnFlag);
								if (section.Columns.Count > 1 && this.oyq().__n4e07408562bedb8b60ce05c1() > 0)
								{
									float columnsWidth = this.oyg().eiz().MeasureColumnsWidth(this.oyq().__n4e07408562bedb8b60ce05c1());
									// In multi-column sections the measured columns width replaces
									// columnLeft when FloatComparer.cnw, with a tolerance of
									// 0.005, returns a positive result for it against columnLeft.
									if (FloatComparer.cnw((double)columnsWidth, (double)columnLeft, 0.005) > 0)
									{
										columnLeft = columnsWidth;
									}
								}
							}
							if (columnLeft == 0f || columnFlag)
							{
								left = section.PageSetup.Margins.Left + picture.HorizontalPosition;
								columnLeft = section.PageSetup.Margins.Left;
							}
							else
							{
								left = columnLeft + picture.HorizontalPosition;
							}
						}
						clipLeft = left + extraWidth / 2f;
						if (singleColumn)
						{
							switch (picture.HorizontalAlignment)
							{
							case ShapeHorizontalAlignment.Left:
								clipLeft = (left = columnLeft);
								break;
							case ShapeHorizontalAlignment.Center:
								left = columnLeft + (clientWidth - pictureWidth) / 2f;
								clipLeft = left + extraWidth / 2f;
								break;
							case ShapeHorizontalAlignment.Right:
								left = columnLeft + clientWidth - pictureWidth;
								clipLeft = left + extraWidth;
								break;
							}
						}
						break;
					}
					case HorizontalOrigin.LeftMarginArea:
						left = picture.HorizontalPosition;
						clipLeft = left + extraWidth / 2f;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							clipLeft = (left = 0.0);
							break;
						case ShapeHorizontalAlignment.Center:
							left = (marginLeft - pictureWidth) / 2f;
							clipLeft = left + extraWidth / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							left = marginLeft - pictureWidth;
							clipLeft = left + extraWidth;
							break;
						}
						break;
					case HorizontalOrigin.RightMarginArea:
					{
						// The right margin area starts at pageWidth minus marginRight. With 612
						// and 72 that is 540, so a centred 50-wide picture gets 540 + 11 = 551.
						float rightAreaLeft = pageWidth - marginRight;
						left = rightAreaLeft + picture.HorizontalPosition;
						clipLeft = left + extraWidth / 2f;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							clipLeft = (left = rightAreaLeft);
							break;
						case ShapeHorizontalAlignment.Center:
							left = rightAreaLeft + (marginRight - pictureWidth) / 2f;
							clipLeft = left + extraWidth / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							left = pageWidth - pictureWidth;
							clipLeft = left + extraWidth;
							break;
						}
						break;
					}
					default:
						left = this.PageMetrics.tnp().X + picture.HorizontalPosition;
						clipLeft = left + extraWidth / 2f;
						break;
					}
				}
				// Pictures anchored to a column or paragraph outside a cell are kept on the page.
				// A negative clip shifts the box by the same amount, so a clipLeft of -10 adds 10
				// to left and sets the clip to 0. A clip beyond the page edge snaps to the page
				// size minus the picture size.
				if (!picture.LayoutInCell && (picture.HorizontalOrigin == HorizontalOrigin.Column || picture.VerticalOrigin == VerticalOrigin.Paragraph))
				{
					if (clipLeft < 0.0 || clipTop < 0.0 || clipLeft > (double)(pageWidth - size.Width) || clipTop > (double)(pageHeight - size.Height))
					{
						if (clipLeft < 0.0)
						{
							left += Math.Abs(clipLeft);
							clipLeft = 0.0;
						}
						else if (clipLeft > (double)pageWidth)
						{
							left = pageWidth - pictureWidth + extraWidth / 2f;
							clipLeft = pageWidth - size.Width;
						}
						if (clipTop < 0.0)
						{
							top += Math.Abs(clipTop);
							clipTop = 0.0;
						}
						else if (clipTop > (double)pageHeight)
						{
							top = pageHeight - pictureHeight + extraHeight / 2f;
							clipTop = pageHeight - size.Height;
						}
					}
				}
			}
			// With square wrapping the effect extents enlarge the box up and to the left. All
			// other styles except Behind and InFrontOfText, Inline included, shift the box by them
			// instead.
			if (picture.TextWrappingStyle == TextWrappingStyle.Square)
			{
				left -= picture.EffectExtentLeft;
				width += picture.EffectExtentLeft;
				top -= picture.EffectExtentTop;
				height += picture.EffectExtentTop;
				clipLeft -= picture.EffectExtentLeft;
				clipTop -= picture.EffectExtentTop;
			}
			else if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
			{
				left += picture.EffectExtentLeft;
				top += picture.EffectExtentTop;
				clipLeft += picture.EffectExtentLeft;
				clipTop += picture.EffectExtentTop;
			}
		}
		// Every element's width passes through GetContentExtent, after any picture positioning is
		// done.
		width = this.GetContentExtent(width, element);
		ParagraphBase paragraphItem = element as ParagraphBase;
		// A field result is laid out by the ParagraphBase that mmo() returns. Any other element
		// must itself be a ParagraphBase, because its OwnerParagraph is read next.
		if (element is FieldResult)
		{
			paragraphItem = (element as FieldResult).mmo() as ParagraphBase;
		}
		Paragraph ownerParagraph = paragraphItem.OwnerParagraph;
		if (paragraphItem.Owner is SDTInlineContent)
		{
			ownerParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
		}
		bool clampToPage;
		// Non-picture elements always have their height limited to the page-metrics height.
		// Pictures are limited only when they lay out inside a cell and do not float behind or in
		// front of text.
		if (element is DocPicture)
		{
			clampToPage = ownerParagraph.IsInCell && (element as DocPicture).LayoutInCell && (element as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind && (element as DocPicture).TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		}
		else
		{
			clampToPage = true;
		}
		if (element is DocPicture)
		{
			// The right and bottom effect extents are added after GetContentExtent, so that call
			// never sees them.
			width += picture.EffectExtentRight;
			height += picture.EffectExtentBottom;
		}
		if (clampToPage && height > (double)this.PageMetrics.tnp().Height)
		{
			height = this.PageMetrics.tnp().Height;
		}
		// In this oye() mode, an inline host picture taller than the page-metrics width has its
		// height rebuilt from that width, the paragraph's iql() value and the cell format's
		// offsets. The owner text body must be a TableCell here.
		if (this.oye().__n4ec9599fc203d176a301536c() && element is DocPicture && (this.GetHost() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && height > (double)this.PageMetrics.tnp().Width)
		{
			var cellFormat = (ownerParagraph.OwnerTextBody as TableCell).hi;
			height = this.PageMetrics.tnp().Width + ownerParagraph.hi.__nc6f3ac57944a531490cd3990().iql() - 2.0 * (cellFormat.__nc6f3ac57944a531490cd3990().iqj() + cellFormat.__nc6f3ac57944a531490cd3990().iqn()) - (cellFormat.__nc6f3ac57944a531490cd3990().iqg() + cellFormat.__nc6f3ac57944a531490cd3990().iql());
		}
		// Each call replaces CurrentLayoutContext. A floating box uses page coordinates directly,
		// while an inline one is offset from the tnp() origin.
		this.CurrentLayoutContext = new LayoutItem(element);
		if (isFloating)
		{
			this.CurrentLayoutContext.Box(new RectangleF((float)(left - this.oye().__ne29c9c180c6279b0b02abd6a().iqg()), (float)(top - this.oye().__ne29c9c180c6279b0b02abd6a().iqj()), (float)width, (float)height));
			if (picture != null && picture.Rotation != 0f)
			{
				// Only rotated pictures get a clip box. It takes originalSize plus whatever width
				// and height gained over size through padding and extents.
				this.CurrentLayoutContext.ClipBox(new RectangleF((float)(clipLeft - this.oye().__ne29c9c180c6279b0b02abd6a().iqg()), (float)(clipTop - this.oye().__ne29c9c180c6279b0b02abd6a().iqj()), (float)(originalSize.Width + width - size.Width), (float)(originalSize.Height + height - size.Height)));
			}
		}
		else
		{
			this.CurrentLayoutContext.Box(new RectangleF((float)(this.PageMetrics.tnp().X - this.oye().__ne29c9c180c6279b0b02abd6a().iqg() + left), (float)(this.PageMetrics.tnp().Y - this.oye().__ne29c9c180c6279b0b02abd6a().iqj() + top), (float)width, (float)height));
			if (picture != null && picture.Rotation != 0f)
			{
				this.CurrentLayoutContext.ClipBox(new RectangleF((float)(this.PageMetrics.tnp().X - this.oye().__ne29c9c180c6279b0b02abd6a().iqg() + clipLeft), (float)(this.PageMetrics.tnp().Y - this.oye().__ne29c9c180c6279b0b02abd6a().iqj() + clipTop), (float)(originalSize.Width + width - size.Width), (float)(originalSize.Height + height - size.Height)));
			}
		}
		this.CurrentLayoutContext.Format((this.oxx as LayoutPage).Style2().ewi());
		if (!(element is DocPicture))
		{
			return;
		}
		if (!picture.Borders.NoBorder)
		{
			Borders borders = picture.Borders;
			// Borders widen both boxes by line width plus spacing on each side: widths of 1 and
			// spacings of 2 on the left and right add 6.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			this.CurrentLayoutContext.Box(new RectangleF(this.CurrentLayoutContext.Box().Location, new SizeF(this.CurrentLayoutContext.Box().Width + borderWidth, this.CurrentLayoutContext.Box().Height + borderHeight)));
			this.CurrentLayoutContext.ClipBox(new RectangleF(this.CurrentLayoutContext.ClipBox().Location, new SizeF(this.CurrentLayoutContext.ClipBox().Width + borderWidth, this.CurrentLayoutContext.ClipBox().Height + borderHeight)));
		}
		// When oym() is true, bounds stored on an earlier pass replace the box, but only for
		// wrapped pictures placed above their paragraph, that is, with a negative
		// VerticalPosition.
		if (this.GetHandler().oym())
		{
			RectangleF cellBounds = picture.InTableCellBounds;
			if (!cellBounds.IsEmpty && picture.TextWrappingStyleEx != TextWrappingStyle.Inline && picture.TextWrappingStyleEx != TextWrappingStyle.Behind && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && picture.VerticalOrigin == VerticalOrigin.Paragraph && picture.VerticalPosition < 0f)
			{
				this.CurrentLayoutContext.Box(picture.InTableCellBounds);
			}
		}
		else
		{
			picture.InTableCellBounds = this.CurrentLayoutContext.Box();
			bool notYetMoved;
			// The ewb() flag is read from the shape's parent container first, then from the
			// shape's own style, then from the picture. That same object is marked with ewc(true)
			// below.
			if (picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null && !((picture.ShapeInfo.ParentContainer as ParagraphBase).hi as BreakStyleInfo).ewb())
			{
				notYetMoved = true;
			}
			else if (picture.ShapeInfo != null && picture.ShapeInfo.hi != null && !(picture.ShapeInfo.hi as BreakStyleInfo).ewb())
			{
				notYetMoved = true;
			}
			else
			{
				notYetMoved = picture.ShapeInfo == null && !(picture.hi as BreakStyleInfo).ewb();
			}
			// A wrapped body picture whose clip top lies more than 1 unit above the current
			// tnp().Y is marked positioned. Its paragraph is queued in lqi(), and the marking
			// keeps this from repeating on a later pass.
			if (notYetMoved && picture.OwnerParagraph != null && !picture.OwnerParagraph.IsInCell && picture.TextWrappingStyleEx != TextWrappingStyle.Inline && picture.TextWrappingStyleEx != TextWrappingStyle.Behind && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && !picture.IsHeaderPicture && (double)this.PageMetrics.tnp().Y - clipTop > 1.0)
			{
				this.CurrentLayoutContext.IsPositioned(true);
				(picture.hi as BreakStyleInfo).ewc(true);
				if (picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null)
				{
					((picture.ShapeInfo.ParentContainer as ParagraphBase).hi as BreakStyleInfo).ewc(true);
				}
				else if (picture.ShapeInfo != null && picture.ShapeInfo.hi != null)
				{
					(picture.ShapeInfo.hi as BreakStyleInfo).ewc(true);
				}
				picture.Document.LayoutVariables.lqi().Add((DocumentObject)picture.OwnerParagraph);
			}
		}
		if (picture.ShapeInfo != null)
		{
			// The shape's start point follows the final box location, including any border growth
			// or reuse of stored bounds.
			picture.ShapeInfo.StartPoint = this.CurrentLayoutContext.Box().Location;
		}
		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		FloatingItem floatingItem = new FloatingItem();
		// The wrap rectangle uses the clip position but the box size, grown by the wrap distances.
		// For example, a clipLeft of 100, a wrapLeft of 9 and a box width of 50 with wrapRight 9
		// give x 91 and width 68.
		floatingItem.hjm(new RectangleF((float)(clipLeft - wrapLeft), (float)(clipTop - wrapTop), this.CurrentLayoutContext.Box().Width + wrapLeft + wrapRight, this.CurrentLayoutContext.Box().Height + wrapTop + wrapBottom));
		floatingItem.hjm(picture.WrapPolygonEx);
		floatingItem.hjn().hiy(picture.TextWrappingStyle);
		floatingItem.hjn().hiy(picture.TextWrappingType);
		floatingItem.hjm(element);
		floatingItem.hjm(picture.LayoutInCell);
		floatingItem.hjp(picture.AllowOverlap);
		floatingItem.hjl(this.oyg().emt());
		floatingItem.hjy(this.oyg().ems());
		Paragraph anchorParagraph = picture.alc();
		floatingItem.hjm((anchorParagraph != null && anchorParagraph.IsInCell) ? (anchorParagraph.Owner as TableCell) : null);
		// Only wrapping styles that push text aside are registered with eiz(), so Inline, Behind
		// and InFrontOfText pictures never affect the text flow.
		if (floatingItem.hjn().hix() != TextWrappingStyle.Inline && floatingItem.hjn().hix() != TextWrappingStyle.Behind && floatingItem.hjn().hix() != TextWrappingStyle.InFrontOfText)
		{
			this.oyg().eiz().RegisterFloatingObject(floatingItem);
		}
		long zOrder;
		// The z-order comes from the picture when it has an image, otherwise from its shape, and
		// is 0 when it has neither.
		if (picture.HasImage)
		{
			zOrder = picture.ZOrderEx;
		}
		else if (picture.ShapeInfo != null)
		{
			zOrder = picture.ShapeInfo.ZOrderEx;
		}
		else
		{
			zOrder = 0L;
		}
		// Positioned pictures get no entry on this pass, because their paragraph is laid out again
		// later.
		if (this.CurrentLayoutContext.IsPositioned())
		{
			return;
		}
		HeaderFooterPart entry = new HeaderFooterPart();
		entry.eti(picture);
		entry.etl(true);
		entry.eti(this.CurrentLayoutContext);
		entry.eti(this.oyg().emr());
		entry.eti(zOrder);
		// In-front and top-and-bottom pictures go through RegisterEntry and behind pictures go to
		// AddToLayoutList. Any other wrapped picture goes through RegisterEntry when its z-order
		// is positive and to AddToLayoutList when it is negative. An Inline picture that is not
		// behind, or one with a z-order of 0, gets no entry.
		if (floatingItem.hjn().hix() == TextWrappingStyle.InFrontOfText || floatingItem.hjn().hix() == TextWrappingStyle.TopAndBottom)
		{
			this.oyg().eiz().RegisterEntry(entry);
			return;
		}
		if (floatingItem.hjn().hix() == TextWrappingStyle.Behind || entry.eth().TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			this.oyg().eiz().AddToLayoutList(entry);
			return;
		}
		if (zOrder > 0L && floatingItem.hjn().hix() != TextWrappingStyle.Inline)
		{
			this.oyg().eiz().RegisterEntry(entry);
			return;
		}
		if (zOrder < 0L && floatingItem.hjn().hix() != TextWrappingStyle.Inline)
		{
			this.oyg().eiz().AddToLayoutList(entry);
		}
	}
}
