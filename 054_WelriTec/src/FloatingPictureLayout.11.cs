/*
 * Computes where a floating or inline item sits on the page and records the resulting rectangles.
 * PositionFloatingPicture starts from the item's size, padded by four values read from
 * owj().__neb1e33e8a81b697b75855af6(). For a DocPicture it climbs the owner chain to the enclosing
 * Section for margins and page size, then resolves x/y from the picture's vertical and horizontal
 * origin and alignment. Two positions are tracked in parallel: x/y for the unrotated frame and
 * rotatedX/rotatedY for the box grown by rotation. The result lands on a new LayoutItem in
 * GeometryHelper; pictures are then registered as a FloatingItem and as FloatingLayoutArgs with
 * the PageItem returned by owl().ehu().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : LayoutBase2
{
	/// <summary>
	/// size is the drawn size of the item. The item is either a DocPicture, a TextFragment or a
	/// ParagraphBase, because the code below casts it to ParagraphBase or reads it through
	/// TextFragment.mku(). Besides setting GeometryHelper, a picture call may write
	/// InTableCellBounds, ShapeInfo.StartPoint, HasShape on its table cell and the reallocation
	/// flags, and may add floating entries to the current page.
	/// </summary>
	private void PositionFloatingPicture(SizeF size, LayoutItem2 item)
	{
		// The frame is the size plus padding on both sides, so a width of 100 with ipa 5 and ipf 5
		// gives 110.
		double frameWidth = size.Width + owj().__neb1e33e8a81b697b75855af6().ipa() + owj().__neb1e33e8a81b697b75855af6().ipf();
		double frameHeight = size.Height + owj().__neb1e33e8a81b697b75855af6().ipd() + owj().__neb1e33e8a81b697b75855af6().iph();
		// When the formatter flag is set, the width and height of size are exchanged, while each
		// axis keeps its own pair of padding values.
		if (item.__n6b86b273ff34fce19d6b804e().__n624b60c58c9d8bfb6ff1886c())
		{
			frameWidth = size.Height + owj().__neb1e33e8a81b697b75855af6().ipa() + owj().__neb1e33e8a81b697b75855af6().ipf();
			frameHeight = size.Width + owj().__neb1e33e8a81b697b75855af6().ipd() + owj().__neb1e33e8a81b697b75855af6().iph();
		}

		// For non-picture items x and y stay 0, so the non-absolute branch below places them
		// exactly at the origin of LayoutHelper.tlu().
		double x = 0d;
		double y = 0d;
		bool isAbsolute = false;
		DocPicture picture = null;
		double rotatedX = 0d;
		double rotatedY = 0d;
		SizeF rotatedSize = size;

		// Only pictures start as absolute, and inline pictures switch back to relative placement
		// further down.
		if (item is DocPicture)
		{
			isAbsolute = true;
			float marginLeft = 0f;
			float marginRight = 0f;
			float marginTop = 0f;
			float marginBottom = 0f;
			float headerDistance = 0f;
			float footerDistance = 0f;
			Section section = null;
			picture = item as DocPicture;
			float rotation = picture.Rotation;
			// rotatedSize is replaced only for a non-zero rotation, so for an unrotated picture
			// both deltas computed below stay 0 and the rotated position equals x/y.
			if (rotation != 0f)
			{
				rotatedSize = picture.aks();
			}

			float pageWidth = 0f;
			float pageHeight = 0f;
			float clientWidth = 0f;
			float clientHeight = 0f;
			bool singleColumn = true;
			// Scales are percentages, so Width 200 with WidthScale 50 gives 100.
			float pictureWidth = picture.Width * picture.WidthScale / 100f;
			float pictureHeight = picture.Height * picture.HeightScale / 100f;
			if (item.__n6b86b273ff34fce19d6b804e().__n624b60c58c9d8bfb6ff1886c())
			{
				pictureWidth = picture.Height * picture.HeightScale / 100f;
				pictureHeight = picture.Width * picture.WidthScale / 100f;
			}

			if (picture.Owner != null)
			{
				DocumentObject container = picture.Owner;
				// The walk ends at a Section, at a non-SDT table when the picture is laid out in a
				// cell, or at the root. In the last two cases section stays null and every margin
				// and page dimension keeps its value of 0.
				while (!(container is Section))
				{
					if (container is Table && picture.LayoutInCell && !(container as Table).IsSDTTable)
					{
						break;
					}
					if (container.Owner == null)
					{
						break;
					}
					container = container.Owner;
				}

				if (container is Section)
				{
					section = container as Section;
					marginLeft = section.PageSetup.Margins.Left;
					marginRight = section.PageSetup.Margins.Right;
					marginTop = section.PageSetup.Margins.Top;
					marginBottom = section.PageSetup.Margins.Bottom;
					footerDistance = section.PageSetup.FooterDistance;
					headerDistance = section.PageSetup.HeaderDistance;

					// The bottom margin is raised to the footer distance only when lhu of the page
					// exceeds that distance. For example, lhu 60, FooterDistance 36 and a bottom
					// margin of 30 give a bottom margin of 36.
					float footerOverflow = owl().ehu() != null ? owl().ehu().lhu() - footerDistance : 0f;
					if (footerOverflow > 0f && marginBottom < footerDistance)
					{
						marginBottom = footerDistance;
					}

					float headerExtent = owl().ehu() != null ? owl().ehu().lhs() : 0f;
					// The top margin is never smaller than lhs of the current page, and stays
					// unchanged when there is no page.
					marginTop = Math.Max(headerExtent, marginTop);
					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					// The client height comes from LayoutHelper.tlm() rather than from the
					// section's page setup.
					clientHeight = (float)LayoutHelper.tlm();
					// With several columns, the alignment overrides under the Margin and Column
					// origins are skipped and only the offset position is used.
					if (section.Columns.Count > 1)
					{
						singleColumn = false;
					}
				}
			}

			float heightDelta = 0f;
			float widthDelta = 0f;
			// For example, a 100 by 50 picture rotated to 50 by 100 gives widthDelta -50 and
			// heightDelta 50. Most cases then offset the rotated position by half the delta, and
			// bottom or right alignments by the full delta.
			if (rotation != 0f)
			{
				heightDelta = (float)(rotatedSize.Height - size.Height);
				widthDelta = (float)(rotatedSize.Width - size.Width);
			}

			// Inline pictures keep x and y at 0 and are later positioned relative to
			// LayoutHelper.tlu(). Only the rotated pair is shifted back by half the growth.
			if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				isAbsolute = false;
				rotatedX = x - widthDelta / 2f;
				rotatedY = y - heightDelta / 2f;
			}
			else
			{
				Paragraph paragraph = picture.aku();
				// Pictures laid out in a cell of a non-SDT table use the two position helpers. The
				// calls with true feed x/y, and the plain calls feed the rotated pair. The cast
				// assumes the paragraph's third owner is the Table.
				if (paragraph.IsInCell && picture.LayoutInCell && !(paragraph.Owner.Owner.Owner as Table).IsSDTTable)
				{
					y = CalculateVerticalPosition(picture, (double)heightDelta, true) + picture.EffectExtentTop;
					x = CalculateHorizontalPosition(picture, (double)widthDelta, true) + picture.EffectExtentLeft;
					rotatedY = CalculateVerticalPosition(picture, (double)heightDelta) + picture.EffectExtentTop;
					rotatedX = CalculateHorizontalPosition(picture, (double)widthDelta) + picture.EffectExtentLeft;
					(picture.OwnerParagraph.OwnerTextBody as TableCell).HasShape = true;
				}
				else
				{
					// Each origin first sets y from VerticalPosition, then the alignment may
					// replace it; an alignment with no case keeps the offset position.
					switch (picture.VerticalOrigin)
					{
						case VerticalOrigin.Margin:
							y = marginTop + picture.VerticalPosition;
							rotatedY = y + heightDelta / 2f;
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Top:
									y = picture.VerticalPosition + marginTop - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta / 2f;
									break;
								case ShapeVerticalAlignment.Center:
									// For example, marginTop 72, clientHeight 648 and a picture
									// height of 100 give 72 + 274 = 346, minus ipd.
									y = marginTop + (clientHeight - pictureHeight) / 2f - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta / 2f;
									break;
								case ShapeVerticalAlignment.Bottom:
									y = marginTop + clientHeight - pictureHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta;
									break;
								case ShapeVerticalAlignment.Inside:
									y = picture.VerticalPosition + marginTop - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta / 2f;
									break;
								case ShapeVerticalAlignment.Outside:
									y = clientHeight - pictureHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta;
									break;
							}
							break;

						case VerticalOrigin.Page:
							y = picture.VerticalPosition;
							rotatedY = y + heightDelta / 2f;
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Top:
									// Top alignment on the page puts both positions at 0 and
									// ignores VerticalPosition.
									rotatedY = y = 0d;
									break;
								case ShapeVerticalAlignment.Center:
									y = (pageHeight - pictureHeight) / 2f;
									rotatedY = y + heightDelta / 2f;
									break;
								case ShapeVerticalAlignment.Bottom:
									y = pageHeight - pictureHeight;
									rotatedY = y + heightDelta;
									break;
								case ShapeVerticalAlignment.Inside:
									// Inside alignment places the top at the header distance
									// without adding any rotation delta.
									rotatedY = y = headerDistance;
									break;
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - marginBottom - pictureHeight;
									rotatedY = y + heightDelta;
									break;
							}
							break;

						case VerticalOrigin.Paragraph:
						case VerticalOrigin.Line:
							// The position is relative to the paragraph formatter's pbj value, or
							// to LayoutHelper.tlu().Y when there is no paragraph.
							if (paragraph == null)
							{
								y = LayoutHelper.tlu().Y + picture.VerticalPosition;
							}
							else
							{
								y = (((LayoutItem2)paragraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pbj() + picture.VerticalPosition;
							}
							rotatedY = y + heightDelta / 2f;
							break;

						case VerticalOrigin.TopMarginArea:
							y = picture.VerticalPosition;
							rotatedY = y + heightDelta / 2f;
							break;

						case VerticalOrigin.BottomMarginArea:
							float bottomAreaHeight;
							// When owl().elm() is false, the height of the bottom area is taken
							// from the page layout's itg; otherwise it falls back to the footer
							// distance.
							if (!owl().elm())
							{
								bottomAreaHeight = owl().ehu().lgt().iue(1).itg().Height;
							}
							else
							{
								bottomAreaHeight = footerDistance;
							}
							rotatedY = y = pageHeight - bottomAreaHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
							switch (picture.VerticalAlignment)
							{
								case ShapeVerticalAlignment.Top:
									rotatedY = y = pageHeight - bottomAreaHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									break;
								case ShapeVerticalAlignment.Center:
									// For example, pageHeight 792, a bottom area of 72 and a
									// picture height of 40 give 720 + 16 = 736, minus ipd.
									y = pageHeight - bottomAreaHeight + (bottomAreaHeight - pictureHeight) / 2f - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta / 2f;
									break;
								case ShapeVerticalAlignment.Bottom:
									y = pageHeight - pictureHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta;
									break;
								case ShapeVerticalAlignment.Inside:
									rotatedY = y = pageHeight - bottomAreaHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									break;
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - pictureHeight - owj().__neb1e33e8a81b697b75855af6().ipd();
									rotatedY = y + heightDelta;
									break;
							}
							break;

						default:
							// Any other origin is placed relative to the current layout Y.
							y = LayoutHelper.tlu().Y - owj().__neb1e33e8a81b697b75855af6().ipd() + picture.VerticalPosition;
							rotatedY = y + heightDelta / 2f;
							break;
					}

					switch (picture.HorizontalOrigin)
					{
						case HorizontalOrigin.Margin:
							// Without a section, marginLeft would be 0, so the Margin origin falls
							// back to the current layout X.
							if (section == null)
							{
								x = LayoutHelper.tlu().X + picture.HorizontalPosition;
							}
							else
							{
								x = marginLeft + picture.HorizontalPosition;
							}
							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case ShapeHorizontalAlignment.Center:
										x = marginLeft + (clientWidth - pictureWidth) / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = LayoutHelper.tlu().Right - pictureWidth;
										break;
								}
							}
							rotatedX = x + widthDelta / 2f;
							break;

						case HorizontalOrigin.Page:
							x = picture.HorizontalPosition;
							rotatedX = x + widthDelta / 2f;
							switch (picture.HorizontalAlignment)
							{
								case ShapeHorizontalAlignment.Left:
									// The picture hangs into the left margin flush against its
									// edge, or at 0 when wider than the margin. For example,
									// marginLeft 72 and width 50 give x 22. The rotated value uses
									// the unscaled size.Width.
									x = pictureWidth > marginLeft ? 0f : marginLeft - pictureWidth;
									rotatedX = size.Width > marginLeft ? 0f : marginLeft - size.Width;
									break;
								case ShapeHorizontalAlignment.Center:
									x = (pageWidth - pictureWidth) / 2f;
									rotatedX = x + widthDelta / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									// For example, pageWidth 612 and marginRight 72 give x 540 for
									// a 50-wide picture, and x 512 for a 100-wide one.
									x = pictureWidth < marginRight ? pageWidth - marginRight : pageWidth - pictureWidth;
									rotatedX = size.Width < marginRight ? pageWidth - marginRight : pageWidth - size.Width;
									break;
							}
							break;

						case HorizontalOrigin.Column:
							// columnResolved is set by lgx. A column left of 0, or a resolved
							// flag, makes the code fall back to the margin or to the current
							// layout X as the base.
							float columnLeft = 0f;
							bool columnResolved = false;
							if (section == null)
							{
								PageItem pageItem = owl().ehu();
								columnLeft = pageItem.lgx(paragraph, new PointF(LayoutHelper.tlu().X, (float)y), owl(), default(PointF), ref columnResolved);
								if (columnLeft == 0f || columnResolved)
								{
									x = LayoutHelper.tlu().X + picture.HorizontalPosition;
									columnLeft = LayoutHelper.tlu().X;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}
							else
							{
								// A framed paragraph uses its formatter's pbl value, with
								// float.MinValue serving as the sign that no value is set.
								if (paragraph.Format.IsFrame && (Context().owm().itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pbl() != float.MinValue)
								{
									columnLeft = (Context().owm().itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter).pbl();
								}
								else
								{
									columnLeft = owl().ehu().lgx(paragraph, new PointF(section.PageSetup.Margins.Left, (float)y), owl(), default(PointF), ref columnResolved);
									// In a multi-column section, the left edge for the current
									// column index replaces the lgx result when taldaren, with
									// tolerance 0.005, reports a positive comparison.
									if (section.Columns.Count > 1 && owv().__n4e07408562bedb8b60ce05c1() > 0)
									{
										float nextColumnLeft = owl().ehu().lhf(owv().__n4e07408562bedb8b60ce05c1());
										if (FloatComparer.taldaren((double)nextColumnLeft, (double)columnLeft, 0.005) > 0)
										{
											columnLeft = nextColumnLeft;
										}
									}
								}
								if (columnLeft == 0f || columnResolved)
								{
									x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
									columnLeft = section.PageSetup.Margins.Left;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}
							rotatedX = x + widthDelta / 2f;
							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case ShapeHorizontalAlignment.Left:
										// Left alignment snaps both positions to the column edge
										// and drops HorizontalPosition.
										rotatedX = x = columnLeft;
										break;
									case ShapeHorizontalAlignment.Center:
										x = columnLeft + (clientWidth - pictureWidth) / 2f;
										rotatedX = x + widthDelta / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = columnLeft + clientWidth - pictureWidth;
										rotatedX = x + widthDelta;
										break;
								}
							}
							break;

						case HorizontalOrigin.LeftMarginArea:
							x = picture.HorizontalPosition;
							rotatedX = x + widthDelta / 2f;
							switch (picture.HorizontalAlignment)
							{
								case ShapeHorizontalAlignment.Left:
									rotatedX = x = 0d;
									break;
								case ShapeHorizontalAlignment.Center:
									// For example, marginLeft 72 and width 40 center the picture
									// at x 16 inside the left margin.
									x = (marginLeft - pictureWidth) / 2f;
									rotatedX = x + widthDelta / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									x = marginLeft - pictureWidth;
									rotatedX = x + widthDelta;
									break;
							}
							break;

						case HorizontalOrigin.RightMarginArea:
							// The right margin area starts at pageWidth - marginRight, for example
							// 612 - 72 = 540.
							float rightAreaLeft = pageWidth - marginRight;
							x = rightAreaLeft + picture.HorizontalPosition;
							rotatedX = x + widthDelta / 2f;
							switch (picture.HorizontalAlignment)
							{
								case ShapeHorizontalAlignment.Left:
									rotatedX = x = rightAreaLeft;
									break;
								case ShapeHorizontalAlignment.Center:
									x = rightAreaLeft + (marginRight - pictureWidth) / 2f;
									rotatedX = x + widthDelta / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									x = rightAreaLeft - pictureWidth;
									rotatedX = x + widthDelta;
									break;
							}
							break;

						default:
							x = LayoutHelper.tlu().X + picture.HorizontalPosition;
							rotatedX = x + widthDelta / 2f;
							break;
					}
				}

				// Pictures outside cells that are anchored to a column or a paragraph are pulled
				// back onto the page. For example, rotatedX -10 adds 10 to x and sets rotatedX to
				// 0.
				if (!picture.LayoutInCell && (picture.HorizontalOrigin == HorizontalOrigin.Column || picture.VerticalOrigin == VerticalOrigin.Paragraph))
				{
					if (rotatedX < 0d || rotatedY < 0d || rotatedX > pageWidth - size.Width || rotatedY > pageHeight - size.Height)
					{
						if (rotatedX < 0d)
						{
							x += Math.Abs(rotatedX);
							rotatedX = 0d;
						}
						else if (rotatedX > pageWidth)
						{
							x = pageWidth - pictureWidth + widthDelta / 2f;
							rotatedX = pageWidth - size.Width;
						}

						if (rotatedY < 0d)
						{
							y += Math.Abs(rotatedY);
							rotatedY = 0d;
						}
						else if (rotatedY > pageHeight)
						{
							y = pageHeight - pictureHeight + heightDelta / 2f;
							rotatedY = pageHeight - size.Height;
						}
					}
				}
			}

			// Square wrapping moves the origin back by the effect extents and grows the frame by
			// the same amount. Other styles, except Behind and InFrontOfText, only shift the
			// position forward.
			if (picture.TextWrappingStyle == TextWrappingStyle.Square)
			{
				x -= picture.EffectExtentLeft;
				frameWidth += picture.EffectExtentLeft;
				y -= picture.EffectExtentTop;
				frameHeight += picture.EffectExtentTop;
				rotatedX -= picture.EffectExtentLeft;
				rotatedY -= picture.EffectExtentTop;
			}
			else if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
			{
				x += picture.EffectExtentLeft;
				y += picture.EffectExtentTop;
				rotatedX += picture.EffectExtentLeft;
				rotatedY += picture.EffectExtentTop;
			}
		}

		frameWidth = ResolveWrapLimit(frameWidth, item);
		// The anchor paragraph is the item itself or, for a text fragment, the result of mku().
		// Inside an inline content control, the control's owner paragraph is used instead.
		ParagraphBase anchor = item as ParagraphBase;
		if (item is TextFragment)
		{
			anchor = (item as TextFragment).mku() as ParagraphBase;
		}
		Paragraph ownerParagraph = anchor.OwnerParagraph;
		if (anchor.Owner is SDTInlineContent)
		{
			ownerParagraph = (anchor.Owner as SDTInlineContent).OwnerParagraph;
		}

		bool clipToCell;
		// Non-picture items are always clipped. Pictures are clipped only when they sit in a cell,
		// are laid out in the cell and wrap text.
		if (item is DocPicture)
		{
			DocPicture itemPicture = item as DocPicture;
			clipToCell = ownerParagraph.IsInCell
				&& itemPicture.LayoutInCell
				&& itemPicture.TextWrappingStyle != TextWrappingStyle.Behind
				&& itemPicture.TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		}
		else
		{
			clipToCell = true;
		}

		if (item is DocPicture)
		{
			frameWidth += picture.EffectExtentRight;
			frameHeight += picture.EffectExtentBottom;
		}

		// A clipped frame never exceeds the height of LayoutHelper.tlu().
		if (clipToCell && frameHeight > LayoutHelper.tlu().Height)
		{
			frameHeight = LayoutHelper.tlu().Height;
		}

		// When the owj() flag is set and the owning inline picture's frame is taller than the
		// tlu() width, the height is rebuilt from that width, the paragraph padding and twice the
		// cell's vertical padding, minus the cell's horizontal padding.
		if (owj().__n4ec9599fc203d176a301536c()
			&& item is DocPicture
			&& (Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
			&& frameHeight > LayoutHelper.tlu().Width)
		{
			CellBoxMetrics cellMetrics = (ownerParagraph.OwnerTextBody as TableCell).hj;
			frameHeight = LayoutHelper.tlu().Width
				+ ownerParagraph.hj.__ne29c9c180c6279b0b02abd6a().ipf()
				- 2d * (cellMetrics.__ne29c9c180c6279b0b02abd6a().ipd() + cellMetrics.__ne29c9c180c6279b0b02abd6a().iph())
				- (cellMetrics.__ne29c9c180c6279b0b02abd6a().ipa() + cellMetrics.__ne29c9c180c6279b0b02abd6a().ipf());
		}

		// Each call replaces GeometryHelper with a new LayoutItem for this item.
		GeometryHelper = new LayoutItem(item);
		// Absolute positions are page coordinates, while relative ones are added to the origin of
		// tlu(). Both subtract the ipa/ipd padding. The rotated rectangle keeps the same padding
		// as the frame: rotatedSize.Width + (frameWidth - size.Width).
		if (isAbsolute)
		{
			GeometryHelper.irv(new RectangleF(
				(float)(x - owj().__neb1e33e8a81b697b75855af6().ipa()),
				(float)(y - owj().__neb1e33e8a81b697b75855af6().ipd()),
				(float)frameWidth,
				(float)frameHeight));
			if (picture != null && picture.Rotation != 0f)
			{
				GeometryHelper.irt(new RectangleF(
					(float)(rotatedX - owj().__neb1e33e8a81b697b75855af6().ipa()),
					(float)(rotatedY - owj().__neb1e33e8a81b697b75855af6().ipd()),
					(float)(rotatedSize.Width + frameWidth - size.Width),
					(float)(rotatedSize.Height + frameHeight - size.Height)));
			}
		}
		else
		{
			GeometryHelper.irv(new RectangleF(
				(float)(LayoutHelper.tlu().X - owj().__neb1e33e8a81b697b75855af6().ipa() + x),
				(float)(LayoutHelper.tlu().Y - owj().__neb1e33e8a81b697b75855af6().ipd() + y),
				(float)frameWidth,
				(float)frameHeight));
			if (picture != null && picture.Rotation != 0f)
			{
				GeometryHelper.irt(new RectangleF(
					(float)(LayoutHelper.tlu().X - owj().__neb1e33e8a81b697b75855af6().ipa() + rotatedX),
					(float)(LayoutHelper.tlu().Y - owj().__neb1e33e8a81b697b75855af6().ipd() + rotatedY),
					(float)(rotatedSize.Width + frameWidth - size.Width),
					(float)(rotatedSize.Height + frameHeight - size.Height)));
			}
		}

		GeometryHelper.irt((currentTableCell as PageLayoutItem).EnsureState().evc());
		// Border growth, table-cell bounds and float registration below apply only to pictures.
		if (!(item is DocPicture))
		{
			return;
		}

		if (!picture.Borders.NoBorder)
		{
			Borders borders = picture.Borders;
			// For example, left and right borders each of width 1 with spacing 4 add 10 to the
			// width of both rectangles.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			GeometryHelper.irv(new RectangleF(
				GeometryHelper.itg().Location,
				new SizeF(GeometryHelper.itg().Width + borderWidth, GeometryHelper.itg().Height + borderHeight)));
			GeometryHelper.irt(new RectangleF(
				GeometryHelper.ith().Location,
				new SizeF(GeometryHelper.ith().Width + borderWidth, GeometryHelper.ith().Height + borderHeight)));
		}

		// When Context().owr() is true, a stored cell bound is reused for wrapping pictures
		// anchored to a paragraph at a negative offset. Otherwise, the current bounds are saved
		// into InTableCellBounds.
		if (Context().owr())
		{
			RectangleF cellBounds = picture.InTableCellBounds;
			if (!cellBounds.IsEmpty
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& picture.VerticalOrigin == VerticalOrigin.Paragraph
				&& picture.VerticalPosition < 0f)
			{
				GeometryHelper.irv(picture.InTableCellBounds);
			}
		}
		else
		{
			picture.InTableCellBounds = GeometryHelper.itg();
			ShapeObject shape = picture.ShapeInfo;
			bool alreadyReallocated;
			// The euv flags on the run lists of the shape, its parent, or the picture itself
			// decide whether this relocation has already been done.
			if (shape != null)
			{
				alreadyReallocated = (shape.ParentContainer == null || ((shape.ParentContainer as ParagraphBase).hj as CellRunList).euv())
					&& (shape.hj == null || (shape.hj as CellRunList).euv());
			}
			else
			{
				alreadyReallocated = (picture.hj as CellRunList).euv();
			}

			// When the picture wraps text outside a cell, is not a header picture and lies more
			// than 1 above the current layout Y, it is marked through isq. Its flags are set with
			// euw so it happens once, and its paragraph is queued in lop().
			if (!alreadyReallocated
				&& picture.OwnerParagraph != null
				&& !picture.OwnerParagraph.IsInCell
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText
				&& !picture.IsHeaderPicture
				&& LayoutHelper.tlu().Y - rotatedY > 1d)
			{
				GeometryHelper.isq(true);
				(picture.hj as CellRunList).euw(true);
				if (shape != null && shape.ParentContainer != null)
				{
					((shape.ParentContainer as ParagraphBase).hj as CellRunList).euw(true);
				}
				else if (shape != null && shape.hj != null)
				{
					(shape.hj as CellRunList).euw(true);
				}
				picture.Document.LayoutVariables.lop().Add((DocumentObject)picture.OwnerParagraph);
			}
		}

		if (picture.ShapeInfo != null)
		{
			// The shape's start point follows the top-left of the final bounds.
			picture.ShapeInfo.StartPoint = GeometryHelper.itg().Location;
		}

		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		FloatingItem floatingItem = new FloatingItem();
		// The wrap area is the rotated position grown by the wrap distances. For example, rotatedX
		// 100 with wrapLeft 9 gives a left edge of 91 and a width that grows by 9 plus wrapRight.
		floatingItem.hig(new RectangleF(
			(float)(rotatedX - wrapLeft),
			(float)(rotatedY - wrapTop),
			GeometryHelper.itg().Width + wrapLeft + wrapRight,
			GeometryHelper.itg().Height + wrapTop + wrapBottom));
		floatingItem.hig(picture.WrapPolygonEx);
		floatingItem.hih().hhs(picture.TextWrappingStyle);
		floatingItem.hih().hhs(picture.TextWrappingType);
		floatingItem.hig(item);
		floatingItem.hig(picture.LayoutInCell);
		floatingItem.hij(picture.AllowOverlap);
		floatingItem.hif(owl().elo());
		floatingItem.his(owl().eln());

		Paragraph anchorParagraph = picture.aku();
		TableCell anchorCell = null;
		if (anchorParagraph != null && anchorParagraph.IsInCell)
		{
			// The anchor cell stays null unless the anchor paragraph is inside a table cell.
			anchorCell = anchorParagraph.Owner as TableCell;
		}
		floatingItem.hig(anchorCell);

		// Only styles that push text aside are added to the page's floating list.
		if (floatingItem.hih().hhr() != TextWrappingStyle.Inline
			&& floatingItem.hih().hhr() != TextWrappingStyle.Behind
			&& floatingItem.hih().hhr() != TextWrappingStyle.InFrontOfText)
		{
			owl().ehu().lgx(floatingItem);
		}

		long zOrder;
		// The z-order comes from the image, then from the shape, and defaults to 0.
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

		// If GeometryHelper reports isp, the picture is not handed to the page's lgw or lgx lists.
		if (GeometryHelper.isp())
		{
			return;
		}

		FloatingLayoutArgs layoutArgs = new FloatingLayoutArgs();
		layoutArgs.esd(picture);
		layoutArgs.esg(true);
		layoutArgs.esd(GeometryHelper);
		layoutArgs.esd(owl().elm());
		layoutArgs.esd(zOrder);

		// InFrontOfText and TopAndBottom go to lgw, Behind goes to lgx, and other non-inline
		// styles are chosen by the sign of zOrder. Inline pictures and a zOrder of 0 are added to
		// neither list.
		TextWrappingStyle wrapStyle = floatingItem.hih().hhr();
		if (wrapStyle == TextWrappingStyle.InFrontOfText || wrapStyle == TextWrappingStyle.TopAndBottom)
		{
			owl().ehu().lgw(layoutArgs);
			return;
		}

		if (wrapStyle == TextWrappingStyle.Behind || layoutArgs.esc().TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			owl().ehu().lgx(layoutArgs);
			return;
		}

		if (zOrder > 0L && wrapStyle != TextWrappingStyle.Inline)
		{
			owl().ehu().lgw(layoutArgs);
			return;
		}

		if (zOrder < 0L && wrapStyle != TextWrappingStyle.Inline)
		{
			owl().ehu().lgx(layoutArgs);
		}
	}
}
