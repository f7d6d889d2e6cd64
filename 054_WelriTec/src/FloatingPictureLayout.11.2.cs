/*
 * Computes the layout box for an item inside the current frame and, for a DocPicture, places it on
 * the page and registers it for text wrapping and drawing. A picture's x and y come from its
 * vertical and horizontal origin and alignment, measured against the enclosing section's margins,
 * page size and the current page element's header, footer and column edges. Effect extents and
 * borders then adjust the position and size, and the result is stored in GeometryHelper. Outside
 * table layout the bounds are also cached on the picture so a later table pass can reuse them.
 * Finally the code builds a WrapInfo for the wrap region and files a FloatingItem into the
 * element's front or behind list by wrapping style and z-order.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FloatingPictureLayout : TableLayoutBase
{
	private void LayoutFloatingPicture(SizeF size, LayoutItem item)
	{
		// Width and height start as the measured size plus the frame's leading spacer on both
		// sides. Apart from the width adjustment further down, these are the final size for items
		// that are not pictures.
		double width = size.Width + GetFrame().LeadingSpacer.Left + GetFrame().LeadingSpacer.Right;
		double height = size.Height + GetFrame().LeadingSpacer.Top + GetFrame().LeadingSpacer.Bottom;
		double x = 0d;
		double y = 0d;
		// isFloating records whether x and y are absolute page coordinates. It stays false for
		// non-picture items and inline pictures, whose x and y are instead offsets added to the
		// client area origin when the bounds are built.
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
			float bodyBottom = 0f;
			bool singleColumn = true;
			// Scale values are percentages, so a 200-point width at WidthScale 50 gives 100.
			float pictureWidth = picture.Width * picture.WidthScale / 100f;
			float pictureHeight = picture.Height * picture.HeightScale / 100f;
			if (picture.Owner != null)
			{
				DocumentObject owner = picture.Owner;
				// Walk up the owners to the enclosing Section. The walk stops early at a non-SDT
				// table when the picture lays out in its cell, or at an owner with no parent. In
				// those cases section stays null and every margin and page size stays zero.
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
					// A positive footerSpace means the footer top lies past the footer distance.
					// The bottom margin is then raised to at least that distance, so a margin of
					// 36 with a distance of 50 becomes 50.
					float footerSpace = GetPageLayout().GetCurrentElement() != null ? GetPageLayout().GetCurrentElement().GetFooterTop() - footerDistance : 0f;
					if (footerSpace > 0f)
					{
						bottomMargin = bottomMargin >= footerDistance ? bottomMargin : footerDistance;
					}
					float headerBottom = GetPageLayout().GetCurrentElement() != null ? GetPageLayout().GetCurrentElement().GetHeaderBottom() : 0f;
					// The top margin grows so it clears a header whose bottom extends past it.
					topMargin = Math.Max(headerBottom, topMargin);
					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					bodyBottom = (float)PageGeometry.GetBodyBottom();
					// singleColumn controls whether the alignment overrides for the Margin and
					// Column origins apply.
					if (section.Columns.Count > 1)
					{
						singleColumn = false;
					}
				}
			}
			if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				isFloating = false;
			}
			else
			{
				Paragraph anchorParagraph = picture.GetAnchorParagraph();
				// Pictures anchored in a non-SDT table cell that lay out in the cell take their
				// position from the dedicated position helpers, and the cell is flagged as holding
				// a shape.
				if (anchorParagraph != null && anchorParagraph.IsInCell && picture.LayoutInCell && !(anchorParagraph.Owner.Owner.Owner as Table).IsSDTTable)
				{
					y = CalculateVerticalPosition(picture) + picture.EffectExtentTop;
					x = CalculateHorizontalPosition(picture) + picture.EffectExtentLeft;
					(picture.OwnerParagraph.OwnerTextBody as TableCell).HasShape = true;
				}
				else
				{
					switch (picture.VerticalOrigin)
					{
					case VerticalOrigin.Margin:
						// Each origin first sets a default offset from VerticalPosition. An
						// alignment that matches one of the listed cases then replaces that
						// offset.
						y = topMargin + picture.VerticalPosition;
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							y = picture.VerticalPosition + topMargin - GetFrame().LeadingSpacer.Top;
							break;
						case ShapeVerticalAlignment.Center:
							// Example: topMargin 72, bodyBottom 700 and pictureHeight 100 give 72
							// + 300, less the spacer top.
							y = topMargin + (bodyBottom - pictureHeight) / 2f - GetFrame().LeadingSpacer.Top;
							break;
						case ShapeVerticalAlignment.Bottom:
						case ShapeVerticalAlignment.Outside:
							y = bodyBottom - pictureHeight - GetFrame().LeadingSpacer.Top;
							break;
						}
						break;
					case VerticalOrigin.Page:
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
							// Inside puts the top at the header distance. Outside puts the bottom
							// at the bottom margin: page 792, margin 72 and height 100 give 620.
							y = headerDistance;
							break;
						case ShapeVerticalAlignment.Outside:
							y = pageHeight - bottomMargin - pictureHeight;
							break;
						}
						break;
					case VerticalOrigin.Paragraph:
					case VerticalOrigin.Line:
						if (anchorParagraph == null)
						{
							y = PageGeometry.GetClientBounds().Y + picture.VerticalPosition;
						}
						else
						{
							// Paragraph and Line origins measure from the top of the anchor
							// paragraph's layout box. When there is no anchor, they measure from
							// the client area top.
							y = (((LayoutItem)anchorParagraph).GetLayoutBox() as LayoutBox).GetTop() + picture.VerticalPosition;
						}
						break;
					case VerticalOrigin.TopMarginArea:
						y = picture.VerticalPosition;
						break;
					case VerticalOrigin.BottomMarginArea:
					{
						float footerHeight = 0f;
						// In body layout the footer height is the height of the current element's
						// header/footer box at index 1. Inside a header or footer, the footer
						// distance is used instead.
						if (!GetPageLayout().IsInHeaderFooter())
						{
							footerHeight = GetPageLayout().GetCurrentElement().GetHeaderFooterBoxes()[1].Bounds.Height;
						}
						else
						{
							footerHeight = footerDistance;
						}
						y = pageHeight - footerHeight - GetFrame().LeadingSpacer.Top;
						switch (picture.VerticalAlignment)
						{
						case ShapeVerticalAlignment.Top:
						case ShapeVerticalAlignment.Inside:
							y = pageHeight - footerHeight - GetFrame().LeadingSpacer.Top;
							break;
						case ShapeVerticalAlignment.Center:
							// Centers the picture in the footer band: page 792, footer 50 and
							// picture 30 give 742 + 10 = 752.
							y = pageHeight - footerHeight + (footerHeight - pictureHeight) / 2f - GetFrame().LeadingSpacer.Top;
							break;
						case ShapeVerticalAlignment.Bottom:
						case ShapeVerticalAlignment.Outside:
							y = pageHeight - pictureHeight - GetFrame().LeadingSpacer.Top;
							break;
						}
						break;
					}
					default:
						y = PageGeometry.GetClientBounds().Y - GetFrame().LeadingSpacer.Top + picture.VerticalPosition;
						break;
					}
					switch (picture.HorizontalOrigin)
					{
					case HorizontalOrigin.Margin:
						if (section == null)
						{
							// With no section the margins are zero, so the client area's left edge
							// takes the place of leftMargin.
							x = PageGeometry.GetClientBounds().X + picture.HorizontalPosition;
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
								x = PageGeometry.GetClientBounds().Right - pictureWidth;
								break;
							}
						}
						break;
					case HorizontalOrigin.Page:
						x = picture.HorizontalPosition;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							// Left places the picture's right edge on the left margin, so margin
							// 72 and width 50 give 22. A picture wider than the margin goes to 0.
							x = pictureWidth > leftMargin ? 0f : leftMargin - pictureWidth;
							break;
						case ShapeHorizontalAlignment.Center:
							x = (pageWidth - pictureWidth) / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							// Right starts the picture at the right margin line when it is
							// narrower than the margin. Otherwise it sits flush with the page's
							// right edge.
							x = pictureWidth < rightMargin ? pageWidth - rightMargin : pageWidth - pictureWidth;
							break;
						}
						break;
					case HorizontalOrigin.Column:
					{
						float columnLeft = 0f;
						bool isWrapped = false;
						if (section == null)
						{
							// The current element supplies the left edge of the column holding the
							// anchor at height y. A result of zero, or a set wrapped flag, falls
							// back to the client area left edge.
							columnLeft = GetPageLayout().GetCurrentElement().GetColumnLeft(anchorParagraph, new PointF(PageGeometry.GetClientBounds().X, (float)y), GetPageLayout(), default(PointF), ref isWrapped);
							if (columnLeft == 0f || isWrapped)
							{
								x = PageGeometry.GetClientBounds().X + picture.HorizontalPosition;
								columnLeft = PageGeometry.GetClientBounds().X;
							}
							else
							{
								x = columnLeft + picture.HorizontalPosition;
							}
						}
						else
						{
							// A frame paragraph takes its left edge from the current box's
							// container, but only when that left edge has been set, meaning it is
							// not float.MinValue.
							if (anchorParagraph.Format.IsFrame && (Rule.GetCurrentBox().Container.GetLayoutBox() as ParagraphLayoutBox).GetLeft() != float.MinValue)
							{
								columnLeft = (Rule.GetCurrentBox().Container.GetLayoutBox() as ParagraphLayoutBox).GetLeft();
							}
							else
							{
								columnLeft = GetPageLayout().GetCurrentElement().GetColumnLeft(anchorParagraph, new PointF(section.PageSetup.Margins.Left, (float)y), GetPageLayout(), default(PointF), ref isWrapped);
							}
							if (columnLeft == 0f || isWrapped)
							{
								x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
								columnLeft = section.PageSetup.Margins.Left;
							}
							else
							{
								x = columnLeft + picture.HorizontalPosition;
							}
						}
						// Alignment then works within clientWidth from columnLeft. For example,
						// columnLeft 72, clientWidth 468 and width 100 centered give 72 + 184 =
						// 256.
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
					}
					case HorizontalOrigin.LeftMarginArea:
						x = picture.HorizontalPosition;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							x = 0d;
							break;
						case ShapeHorizontalAlignment.Center:
							// Example: a left margin of 72 and a width of 50 center the picture at
							// 11.
							x = (leftMargin - pictureWidth) / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							x = leftMargin - pictureWidth;
							break;
						}
						break;
					case HorizontalOrigin.RightMarginArea:
					{
						// rightMarginLeft is where the right margin begins, for example 612 − 72 =
						// 540.
						float rightMarginLeft = pageWidth - rightMargin;
						x = rightMarginLeft + picture.HorizontalPosition;
						switch (picture.HorizontalAlignment)
						{
						case ShapeHorizontalAlignment.Left:
							x = rightMarginLeft;
							break;
						case ShapeHorizontalAlignment.Center:
							x = rightMarginLeft + (rightMargin - pictureWidth) / 2f;
							break;
						case ShapeHorizontalAlignment.Right:
							x = rightMarginLeft - pictureWidth;
							break;
						}
						break;
					}
					default:
						x = PageGeometry.GetClientBounds().X + picture.HorizontalPosition;
						break;
					}
				}
			}
			// Square wrapping moves the position back by the effect extent and grows the size to
			// match. Styles other than Behind and InFrontOfText instead shift the position forward
			// by the extent. Behind and InFrontOfText are left unchanged.
			if (picture.TextWrappingStyle == TextWrappingStyle.Square)
			{
				x -= picture.EffectExtentLeft;
				width += picture.EffectExtentLeft;
				y -= picture.EffectExtentTop;
				height += picture.EffectExtentTop;
			}
			else if (picture.TextWrappingStyle != TextWrappingStyle.Behind && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
			{
				x += picture.EffectExtentLeft;
				y += picture.EffectExtentTop;
			}
		}
		// Width goes through GetAvailableWidth before the right and bottom effect extents are
		// added.
		width = GetAvailableWidth(width, item);
		ParagraphBase paragraphItem = item as ParagraphBase;
		if (item is TextPiece)
		{
			// A text piece resolves to its owner item, so the owner paragraph lookup works. SDT
			// inline content supplies its own owner paragraph.
			paragraphItem = (item as TextPiece).GetOwnerItem() as ParagraphBase;
		}
		Paragraph ownerParagraph = paragraphItem.OwnerParagraph;
		if (paragraphItem.Owner is SDTInlineContent)
		{
			ownerParagraph = (paragraphItem.Owner as SDTInlineContent).OwnerParagraph;
		}
		bool limitHeight;
		if (item is DocPicture)
		{
			// A picture is capped at the client area height only when it lays out in a cell and
			// does not wrap behind or in front of text. Every non-picture item is capped.
			limitHeight = ownerParagraph.IsInCell && (item as DocPicture).LayoutInCell && (item as DocPicture).TextWrappingStyle != TextWrappingStyle.Behind && (item as DocPicture).TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		}
		else
		{
			limitHeight = true;
		}
		if (item is DocPicture)
		{
			width += (item as DocPicture).EffectExtentRight;
			height += (item as DocPicture).EffectExtentBottom;
		}
		if (limitHeight && height > PageGeometry.GetClientBounds().Height)
		{
			height = PageGeometry.GetClientBounds().Height;
		}
		if (GetFrame().IsPinned && item is DocPicture && (Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && height > PageGeometry.GetClientBounds().Width)
		{
			CellBounds cellBounds = (ownerParagraph.OwnerTextBody as TableCell).LayoutNode;
			height = PageGeometry.GetClientBounds().Width + ownerParagraph.LayoutNode.Second().Right - 2d * (cellBounds.Second().Top + cellBounds.Second().Bottom) - (cellBounds.Second().Left + cellBounds.Second().Right);
		}
		// GeometryHelper is replaced by a fresh box for this item on each call, and the later
		// steps read and update its Bounds.
		GeometryHelper = new LayoutBox3(item);
		if (isFloating)
		{
			// Floating bounds use the absolute x and y less the spacer. Other items add x and y to
			// the client area origin.
			GeometryHelper.Bounds = new RectangleF((float)(x - GetFrame().LeadingSpacer.Left), (float)(y - GetFrame().LeadingSpacer.Top), (float)width, (float)height);
		}
		else
		{
			float left = (float)(PageGeometry.GetClientBounds().X - GetFrame().LeadingSpacer.Left + x);
			GeometryHelper.Bounds = new RectangleF(left, (float)(PageGeometry.GetClientBounds().Y - GetFrame().LeadingSpacer.Top + y), (float)width, (float)height);
		}
		GeometryHelper.SetLayout((LayoutServices as LayoutContext).GetCurrentArea().GetElement());
		// Non-picture items stop here, with their bounds and layout already set.
		if (!(item is DocPicture))
		{
			return;
		}
		if (!picture.Borders.NoBorder)
		{
			Borders borders = picture.Borders;
			// Borders add line width plus spacing on both sides while keeping the location.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			GeometryHelper.Bounds = new RectangleF(GeometryHelper.Bounds.Location, new SizeF(GeometryHelper.Bounds.Width + borderWidth, GeometryHelper.Bounds.Height + borderHeight));
		}
		// During table layout, a wrapped picture placed above its paragraph by a negative offset
		// takes the bounds cached by an earlier pass. Outside table layout, the current bounds are
		// cached for that reuse.
		if (Rule.IsTableLayout())
		{
			RectangleF cellBounds = picture.InTableCellBounds;
			if (!cellBounds.IsEmpty && picture.TextWrappingStyleEx != TextWrappingStyle.Inline && picture.TextWrappingStyleEx != TextWrappingStyle.Behind && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && picture.VerticalOrigin == VerticalOrigin.Paragraph && picture.VerticalPosition < 0f)
			{
				GeometryHelper.Bounds = picture.InTableCellBounds;
			}
		}
		else
		{
			picture.InTableCellBounds = GeometryHelper.Bounds;
			bool needsRelayout;
			// needsRelayout is true when the container that applies has not been marked
			// keep-together. That container is the shape's parent container, else the shape's
			// layout node, else the picture's own layout node.
			if (picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null && !((picture.ShapeInfo.ParentContainer as ParagraphBase).LayoutNode as LayoutContainer2).IsKeepTogether)
			{
				needsRelayout = true;
			}
			else if (picture.ShapeInfo != null && picture.ShapeInfo.LayoutNode != null && !(picture.ShapeInfo.LayoutNode as LayoutContainer2).IsKeepTogether)
			{
				needsRelayout = true;
			}
			else if (picture.ShapeInfo == null)
			{
				needsRelayout = !(picture.LayoutNode as LayoutContainer2).IsKeepTogether;
			}
			else
			{
				needsRelayout = false;
			}
			// Some pictures have their box emptied and their container marked keep-together, so a
			// later call finds needsRelayout false. This applies to wrapped, non-header pictures
			// outside a cell whose top lies more than one point above the client area top. Their
			// owner paragraph is then added to the document's DocObject collection.
			if (needsRelayout && picture.OwnerParagraph != null && !picture.OwnerParagraph.IsInCell && picture.TextWrappingStyleEx != TextWrappingStyle.Inline && picture.TextWrappingStyleEx != TextWrappingStyle.Behind && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && !picture.IsHeaderPicture && PageGeometry.GetClientBounds().Y - GeometryHelper.Bounds.Y > 1f)
			{
				GeometryHelper.IsEmpty = true;
				(picture.LayoutNode as LayoutContainer2).IsKeepTogether = true;
				if (picture.ShapeInfo != null && picture.ShapeInfo.ParentContainer != null)
				{
					((picture.ShapeInfo.ParentContainer as ParagraphBase).LayoutNode as LayoutContainer2).IsKeepTogether = true;
				}
				else if (picture.ShapeInfo != null && picture.ShapeInfo.LayoutNode != null)
				{
					(picture.ShapeInfo.LayoutNode as LayoutContainer2).IsKeepTogether = true;
				}
				picture.Document.DocObject.Add((DocumentObject)picture.OwnerParagraph);
			}
		}
		if (picture.ShapeInfo != null)
		{
			// The shape's start point takes the final box location.
			picture.ShapeInfo.StartPoint = GeometryHelper.Bounds.Location;
		}
		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		WrapInfo wrapInfo = new WrapInfo();
		// The wrap rectangle is the bounds expanded by the wrap distances: x 100 with a left
		// distance of 9 gives 91, and the width grows by left plus right.
		float wrapX = GeometryHelper.Bounds.X - wrapLeft;
		float wrapY = GeometryHelper.Bounds.Y - wrapTop;
		float wrapWidth = GeometryHelper.Bounds.Width + wrapLeft + wrapRight;
		wrapInfo.SetBounds(new RectangleF(wrapX, wrapY, wrapWidth, GeometryHelper.Bounds.Height + wrapTop + wrapBottom));
		wrapInfo.SetWrapPolygon(picture.WrapPolygonEx);
		wrapInfo.WrapFormat.TextWrappingStyle = picture.TextWrappingStyle;
		wrapInfo.WrapFormat.TextWrappingType = picture.TextWrappingType;
		wrapInfo.SetOwner(item);
		wrapInfo.SetLayoutInCell(picture.LayoutInCell);
		wrapInfo.SetAllowOverlap(picture.AllowOverlap);
		wrapInfo.SetPage(GetPageLayout().GetCurrentPage());
		wrapInfo.SetPageIndex(GetPageLayout().GetPageIndex());
		Paragraph wrapParagraph = picture.GetAnchorParagraph();
		TableCell wrapCell = null;
		if (wrapParagraph != null && wrapParagraph.IsInCell)
		{
			wrapCell = wrapParagraph.Owner as TableCell;
		}
		wrapInfo.SetCell(wrapCell);
		// Only the styles that push text aside register their wrap region with the current
		// element. Inline, Behind and InFrontOfText do not.
		if (wrapInfo.WrapFormat.TextWrappingStyle != TextWrappingStyle.Inline && wrapInfo.WrapFormat.TextWrappingStyle != TextWrappingStyle.Behind && wrapInfo.WrapFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
		{
			GetPageLayout().GetCurrentElement().AddWrapInfo(wrapInfo);
		}
		long zOrder;
		// Z-order comes from OrderIndex for pictures with an image, from ZOrder for shapes, and is
		// 0 otherwise.
		if (picture.HasImage)
		{
			zOrder = picture.OrderIndex;
		}
		else if (picture.ShapeInfo != null)
		{
			zOrder = picture.ShapeInfo.ZOrder;
		}
		else
		{
			zOrder = 0L;
		}
		// A box emptied by the relayout step skips registration.
		if (GeometryHelper.IsEmpty)
		{
			return;
		}
		FloatingItem floatingItem = new FloatingItem();
		floatingItem.SetPicture(picture);
		floatingItem.SetFloating(true);
		floatingItem.SetBox(GeometryHelper);
		floatingItem.SetInHeaderFooter(GetPageLayout().IsInHeaderFooter());
		floatingItem.SetZOrder(zOrder);
		// InFrontOfText and TopAndBottom go to the front list, and either Behind style goes to the
		// behind list. For the rest, the sign of the z-order decides, and a zero z-order joins
		// neither list.
		if (wrapInfo.WrapFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || wrapInfo.WrapFormat.TextWrappingStyle == TextWrappingStyle.TopAndBottom)
		{
			GetPageLayout().GetCurrentElement().AddFrontItem(floatingItem);
			return;
		}
		if (wrapInfo.WrapFormat.TextWrappingStyle == TextWrappingStyle.Behind || floatingItem.GetPicture().TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			GetPageLayout().GetCurrentElement().AddBehindItem(floatingItem);
			return;
		}
		if (zOrder > 0L && wrapInfo.WrapFormat.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			GetPageLayout().GetCurrentElement().AddFrontItem(floatingItem);
			return;
		}
		if (zOrder < 0L && wrapInfo.WrapFormat.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			GetPageLayout().GetCurrentElement().AddBehindItem(floatingItem);
		}
	}
}
