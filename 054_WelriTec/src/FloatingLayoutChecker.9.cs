/*
 * Computes the layout rectangle for a document item and, when the item is a DocPicture, its
 * floating position and how it is registered for text wrapping and stacking. The picture's size is
 * grown by spacing values read through jfa(). When the picture is not inline, its x and y come
 * from its vertical and horizontal origin and alignment, measured against the page setup of the
 * owning Section. The result becomes a LayoutNode whose bounds then go through cell spacing,
 * border growth and in-cell bound bookkeeping. Finally a wrap rectangle is registered, and the
 * picture is handed to hmr or hmp depending on its wrapping style and z-order.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class FloatingLayoutChecker : LayoutBase {
	private void LayoutFloatingPicture(SizeF size, DocumentItem item) {
		// The first two spacing values from jfa() widen the box and the next two heighten it; e.g.
		// a width of 100 with values 2 and 3 gives 105.
		double width = size.Width + ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyu() + ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyv();
		double height = size.Height + ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw() + ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyx();
		double x = 0;
		double y = 0;
		// Set to true only for a DocPicture that is not inline; other items keep x and y at 0 and
		// are placed at the current PageMetrics.mac() position.
		bool isFloating = false;
		DocPicture p = item as DocPicture;
		if (p != null) {
			isFloating = true;
			float leftMargin = 0;
			float rightMargin = 0;
			float topMargin = 0;
			float bottomMargin = 0;
			float headerDist = 0;
			float footerDist = 0;
			Section section = null;
			float pageWidth = 0;
			float pageHeight = 0;
			float clientWidth = 0;
			float contentHeight = 0;
			bool allowAlignment = true;
			// Scales are percentages, so a Width of 200 at WidthScale 50 gives 100.
			float picWidth = p.Width * p.WidthScale / 100f;
			float picHeight = p.Height * p.HeightScale / 100f;
			if (p.Owner != null) {
				DocumentObject owner = p.Owner;
				// Climbs owners to the Section. It stops early at a non-SDT Table when the picture
				// lays out in the cell, or at the root, and in either case all page values stay 0.
				while (!(owner is Section)) {
					if (owner is Table && p.LayoutInCell && !((Table)owner).IsSDTTable)
						break;
					if (owner.Owner == null)
						break;
					owner = owner.Owner;
				}
				if (owner is Section) {
					section = (Section)owner;
					leftMargin = section.PageSetup.Margins.Left;
					rightMargin = section.PageSetup.Margins.Right;
					topMargin = section.PageSetup.Margins.Top;
					bottomMargin = section.PageSetup.Margins.Bottom;
					pageHeight = section.PageSetup.PageSize.Height;
					pageWidth = section.PageSetup.PageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					footerDist = section.PageSetup.FooterDistance;
					headerDist = section.PageSetup.HeaderDistance;
					contentHeight = (float)PageMetrics.lzu();
					// With several columns, the Margin and Column origins keep the offset-based x
					// and ignore horizontal alignment.
					if (section.Columns.Count > 1)
						allowAlignment = false;
				}
			}
			// Inline pictures leave x and y at 0, so the final rectangle is taken relative to the
			// current flow position.
			if (p.TextWrappingStyle == TextWrappingStyle.Inline) {
				isFloating = false;
			} else {
				Paragraph ownerParagraph = p.vwg();
				// Pictures anchored inside a non-SDT table cell with LayoutInCell get both
				// coordinates from the cell-specific helpers instead of the origin switches.
				if (ownerParagraph != null && ownerParagraph.IsInCell && p.LayoutInCell && !(ownerParagraph.Owner.Owner.Owner as Table).IsSDTTable) {
					y = ComputeVerticalPosition(p);
					x = ComputeHorizontalPosition(p);
				} else {
					// Each origin first sets an offset-based y; a matching alignment case then
					// replaces it.
					switch (p.VerticalOrigin) {
						case VerticalOrigin.Margin:
							y = topMargin + p.VerticalPosition;
							switch (p.VerticalAlignment) {
								case ShapeVerticalAlignment.Top:
								case ShapeVerticalAlignment.Inside:
									y = p.VerticalPosition + topMargin - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
									break;
								case ShapeVerticalAlignment.Center:
									// Example: topMargin 72, contentHeight 648 and picHeight 100
									// give 72 + 274 = 346, minus the top spacing value.
									y = topMargin + (contentHeight - picHeight) / 2f - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
									break;
								case ShapeVerticalAlignment.Bottom:
								case ShapeVerticalAlignment.Outside:
									y = topMargin + contentHeight - picHeight - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
									break;
							}
							break;
						case VerticalOrigin.Page:
							y = p.VerticalPosition;
							switch (p.VerticalAlignment) {
								case ShapeVerticalAlignment.Top:
									// Page-relative alignment ignores VerticalPosition entirely:
									// Inside uses the header distance and Outside sits just above
									// the bottom margin.
									y = 0;
									break;
								case ShapeVerticalAlignment.Center:
									y = (pageHeight - picHeight) / 2f;
									break;
								case ShapeVerticalAlignment.Bottom:
									y = pageHeight - picHeight;
									break;
								case ShapeVerticalAlignment.Inside:
									y = headerDist;
									break;
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - bottomMargin - picHeight;
									break;
							}
							break;
						case VerticalOrigin.Paragraph:
							// Without an owner paragraph, the current layout Y stands in for the
							// paragraph top.
							if (ownerParagraph == null) {
								y = PageMetrics.mac().Y + p.VerticalPosition;
							} else {
								y = (((DocumentItem)ownerParagraph).Identity() as ParagraphLayoutInfo).GetTop() + p.VerticalPosition;
							}
							break;
						case VerticalOrigin.BottomMarginArea:
							float footerHeight;
							// When cvg() is false, the footer height is read from the second
							// rectangle of hmg(); otherwise the footer distance is used.
							if (!jfc().cvg()) {
								footerHeight = jfc().csn().hmg()[1].gbu().Height;
							} else {
								footerHeight = footerDist;
							}
							y = pageHeight - footerHeight - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
							switch (p.VerticalAlignment) {
								case ShapeVerticalAlignment.Center:
									// Example: pageHeight 792, footerHeight 50 and picHeight 30
									// give 792 - 50 + 10 = 752, minus the top spacing value.
									y = pageHeight - footerHeight + (footerHeight - picHeight) / 2f - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
									break;
								case ShapeVerticalAlignment.Bottom:
								case ShapeVerticalAlignment.Outside:
									y = pageHeight - picHeight - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw();
									break;
							}
							break;
						default:
							y = PageMetrics.mac().Y - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw() + p.VerticalPosition;
							break;
					}
					switch (p.HorizontalOrigin) {
						case HorizontalOrigin.Margin:
							// When no Section was found, margin values are 0, so the current
							// layout X is used as the base instead.
							if (section == null) {
								x = PageMetrics.mac().X + p.HorizontalPosition;
							} else {
								x = leftMargin + p.HorizontalPosition;
							}
							if (allowAlignment) {
								switch (p.HorizontalAlignment) {
									case ShapeHorizontalAlignment.Left:
										// Left alignment snaps to the current layout X, not to
										// leftMargin.
										x = PageMetrics.mac().X;
										break;
									case ShapeHorizontalAlignment.Center:
										x = leftMargin + (clientWidth - picWidth) / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = PageMetrics.mac().Right - picWidth;
										break;
								}
							}
							break;
						case HorizontalOrigin.Page:
							x = p.HorizontalPosition;
							switch (p.HorizontalAlignment) {
								case ShapeHorizontalAlignment.Left:
									// Left alignment puts the picture's right edge on the left
									// margin line; a picture wider than the margin is pinned to
									// the page edge at 0.
									if (picWidth > leftMargin) {
										x = 0;
									} else {
										x = leftMargin - picWidth;
									}
									break;
								case ShapeHorizontalAlignment.Center:
									x = (pageWidth - picWidth) / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									// A picture narrower than the right margin starts at the
									// margin line; a wider one is pushed left so that it ends at
									// the page edge.
									if (picWidth < rightMargin) {
										x = pageWidth - rightMargin;
									} else {
										x = pageWidth - picWidth;
									}
									break;
							}
							break;
						case HorizontalOrigin.Column:
							float columnLeft;
							bool useDefaultColumn = false;
							if (section == null) {
								// hmk returns the column's left edge; a result of 0, or
								// useDefaultColumn set, falls back to the current X or the left
								// margin.
								columnLeft = jfc().csn().hmk(ownerParagraph, new PointF(PageMetrics.mac().X, (float)y), jfc(), ref useDefaultColumn);
								if (columnLeft == 0 || useDefaultColumn) {
									x = PageMetrics.mac().X + p.HorizontalPosition;
									columnLeft = PageMetrics.mac().X;
								} else {
									x = columnLeft + p.HorizontalPosition;
								}
							} else {
								columnLeft = jfc().csn().hmk(ownerParagraph, new PointF(section.PageSetup.Margins.Left, (float)y), jfc(), ref useDefaultColumn);
								if (columnLeft == 0 || useDefaultColumn) {
									x = section.PageSetup.Margins.Left + p.HorizontalPosition;
									columnLeft = section.PageSetup.Margins.Left;
								} else {
									x = columnLeft + p.HorizontalPosition;
								}
							}
							// Column alignment is measured from columnLeft across clientWidth,
							// which spans the whole text area rather than a single column.
							if (allowAlignment) {
								switch (p.HorizontalAlignment) {
									case ShapeHorizontalAlignment.Left:
										x = columnLeft;
										break;
									case ShapeHorizontalAlignment.Center:
										x = columnLeft + (clientWidth - picWidth) / 2f;
										break;
									case ShapeHorizontalAlignment.Right:
										x = columnLeft + clientWidth - picWidth;
										break;
								}
							}
							break;
						case HorizontalOrigin.LeftMarginArea:
							x = leftMargin;
							switch (p.HorizontalAlignment) {
								case ShapeHorizontalAlignment.Left:
									x = 0;
									break;
								case ShapeHorizontalAlignment.Center:
									// Centered in the left margin: leftMargin 72 and picWidth 32
									// give x = 20.
									x = (leftMargin - picWidth) / 2f;
									break;
								case ShapeHorizontalAlignment.Right:
									x = leftMargin - picWidth;
									break;
							}
							break;
						default:
							x = PageMetrics.mac().X + p.HorizontalPosition;
							break;
					}
				}
			}
		}
		// Every item, floating or not, has its width passed through ComputeFittedExtent.
		width = ComputeFittedExtent(width, item);
		// The next lines dereference paragraph, so the item, or the igg() result of a container,
		// is expected to be a ParagraphBase.
		ParagraphBase paragraph = item as ParagraphBase;
		if (item is ContainerItem) {
			paragraph = (item as ContainerItem).igg() as ParagraphBase;
		}
		Paragraph hostParagraph = paragraph.OwnerParagraph;
		// Inside inline content controls, the host paragraph is the one owning the control.
		if (paragraph.Owner is SDTInlineContent) {
			hostParagraph = (paragraph.Owner as SDTInlineContent).OwnerParagraph;
		}
		// Non-pictures are always capped to the current area height; pictures are capped only when
		// laid out in a cell and not behind or in front of text.
		bool limitHeight;
		if (p != null) {
			limitHeight = hostParagraph.IsInCell && p.LayoutInCell && p.TextWrappingStyle != TextWrappingStyle.Behind && p.TextWrappingStyle != TextWrappingStyle.InFrontOfText;
		} else {
			limitHeight = true;
		}
		if (limitHeight && height > PageMetrics.mac().Height) {
			height = PageMetrics.mac().Height;
		}
		// For vertical paragraph text with an inline picture, height is capped to the area width,
		// adjusted by the paragraph spacing and twice the cell's vertical spacing minus its
		// horizontal spacing.
		if (jfa().verticalParagraphText && p != null && (Owner as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline && height > PageMetrics.mac().Width) {
			CellLayoutInfo cellInfo = (hostParagraph.OwnerTextBody as TableCell).kg;
			height = PageMetrics.mac().Width + ((BoxSpacing)hostParagraph.kg).__n6b86b273ff34fce19d6b804e().fyv() - 2d * (((BoxSpacing)cellInfo).__n6b86b273ff34fce19d6b804e().fyw() + ((BoxSpacing)cellInfo).__n6b86b273ff34fce19d6b804e().fyx()) - (((BoxSpacing)cellInfo).__n6b86b273ff34fce19d6b804e().fyu() + ((BoxSpacing)cellInfo).__n6b86b273ff34fce19d6b804e().fyv());
		}
		LayoutGeometry = new LayoutNode(item);
		// Subtracting the left and top spacing makes the picture content, not its padded box, land
		// at x and y.
		if (isFloating) {
			LayoutGeometry.gbj(new RectangleF((float)(x - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyu()), (float)(y - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw()), (float)width, (float)height));
		} else {
			LayoutGeometry.gbj(new RectangleF((float)(PageMetrics.mac().X - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyu() + x), (float)(PageMetrics.mac().Y - ((BoxSpacing)jfa()).__n5feceb66ffc86f38d952786c().fyw() + y), (float)width, (float)height));
		}
		ApplyCellSpacing();
		// After cell spacing is applied, the layout context's eej().dao() value is passed to gbj
		// as well.
		LayoutGeometry.gbj((jev as LayoutContext).eej().dao());
		// Only pictures go on to borders, wrapping and stacking.
		if (p == null)
			return;
		if (!p.Borders.NoBorder) {
			Borders borders = p.Borders;
			// Line width plus spacing on both sides; e.g. left 1 + 4 and right 1 + 4 widen the box
			// by 10.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			LayoutGeometry.gbj(new RectangleF(LayoutGeometry.gbu().Location, new SizeF(LayoutGeometry.gbu().Width + borderWidth, LayoutGeometry.gbu().Height + borderHeight)));
		}
		// When jfi() is true, earlier stored cell bounds are reused for wrapped,
		// paragraph-anchored pictures with a negative vertical offset; otherwise the current
		// bounds are stored for that later pass.
		if (Target.jfi()) {
			RectangleF cellBounds = p.InTableCellBounds;
			if (!cellBounds.IsEmpty && p.TextWrappingStyleEx != TextWrappingStyle.Inline && p.TextWrappingStyleEx != TextWrappingStyle.Behind && p.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText && p.VerticalOrigin == VerticalOrigin.Paragraph && p.VerticalPosition < 0f) {
				LayoutGeometry.gbj(p.InTableCellBounds);
			}
		} else {
			p.InTableCellBounds = LayoutGeometry.gbu();
		}
		if (p.ShapeInfo != null) {
			p.ShapeInfo.Location(LayoutGeometry.gbu().Location);
		}
		float top = p.WrapDistanceTop;
		float bottom = p.WrapDistanceBottom;
		float left = p.WrapDistanceLeft;
		float right = p.WrapDistanceRight;
		FloatingItemInfo infoLayout = new FloatingItemInfo();
		// The wrap area grows by the wrap distances: X 100 and width 50 with left and right of 9
		// become X 91 and width 68.
		infoLayout.fba(new RectangleF(LayoutGeometry.gbu().X - left, LayoutGeometry.gbu().Y - top, LayoutGeometry.gbu().Width + left + right, LayoutGeometry.gbu().Height + top + bottom));
		infoLayout.fbb().fap(p.TextWrappingStyle);
		infoLayout.fbb().fap(p.TextWrappingType);
		infoLayout.fba(item);
		infoLayout.fbh(p.LayoutInCell);
		// Only wrapping styles that push text aside are registered through hmk.
		if (infoLayout.fbb().fao() != TextWrappingStyle.Inline && infoLayout.fbb().fao() != TextWrappingStyle.Behind && infoLayout.fbb().fao() != TextWrappingStyle.InFrontOfText) {
			jfc().csn().hmk(infoLayout);
		}
		long zOrder;
		// Images take OrderIndex, other shapes take hsw() from their shape info, and everything
		// else takes 0.
		if (p.HasImage) {
			zOrder = p.OrderIndex;
		} else if (p.ShapeInfo != null) {
			zOrder = p.ShapeInfo.hsw();
		} else {
			zOrder = 0;
		}
		FloatingLayoutArgs floatingItem = new FloatingLayoutArgs();
		floatingItem.Picture(p);
		floatingItem.IsMarked(true);
		floatingItem.Source(LayoutGeometry);
		floatingItem.IsVisible(jfc().cvg());
		floatingItem.Position(zOrder);
		// InFrontOfText and TopAndBottom go to hmr and Behind goes to hmp; for the remaining
		// styles, positive z-order uses hmr, negative uses hmp, and zero registers with neither.
		if (infoLayout.fbb().fao() == TextWrappingStyle.InFrontOfText || infoLayout.fbb().fao() == TextWrappingStyle.TopAndBottom) {
			jfc().csn().hmr(floatingItem);
			return;
		}
		if (infoLayout.fbb().fao() == TextWrappingStyle.Behind || floatingItem.Picture().TextWrappingStyleEx == TextWrappingStyle.Behind) {
			jfc().csn().hmp(floatingItem);
			return;
		}
		if (zOrder > 0) {
			if (infoLayout.fbb().fao() != TextWrappingStyle.Inline) {
				jfc().csn().hmr(floatingItem);
			}
		} else if (zOrder < 0) {
			if (infoLayout.fbb().fao() != TextWrappingStyle.Inline) {
				jfc().csn().hmp(floatingItem);
			}
		}
	}
}
