internal partial class FloatingPictureLayout : LayoutBase2
{
	/// <summary>
	/// Returns true or false for the picture size A_0 at the current layout position. Several false
	/// paths first pass true to __n4ec9599fc203d176a301536c on the owner's
	/// __n6b86b273ff34fce19d6b804e() object. The branch taken depends on the wrapping style, the
	/// vertical origin and the container object found for the picture.
	/// </summary>
	private bool CheckFloatingPictureFit(System.Drawing.SizeF A_0)
	{
		WelriTec.Fields.DocPicture picture;
		// An OLE object is checked through its OlePicture. Any other owner must itself be a
		// DocPicture, or the method returns false at once.
		if (Owner() is WelriTec.Fields.DocOleObject)
		{
			picture = (Owner() as WelriTec.Fields.DocOleObject).OlePicture;
		}
		else
		{
			picture = Owner() as WelriTec.Fields.DocPicture;
		}
		if (picture == null)
		{
			return false;
		}

		WelriTec.DocumentObject container = FindContainerObject(picture);

		// This branch takes any non-inline picture that is in front of text, behind text, not
		// anchored vertically to the paragraph, or inside a table. Other non-inline pictures
		// anchored to the paragraph outside tables, and all inline pictures, go on to the
		// container checks further down.
		if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline
			&& (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText
				|| picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind
				|| picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph
				|| container is WelriTec.Table))
		{
			if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
			{
				// Available height starts from lhl().ClientHeight and, unless elm() returns true,
				// loses the heights of iue(0) and iue(1) of lgt(). For example, a client height of
				// 700 with 50 and 40 leaves 610.
				float availableHeight = owl().ehu().lhl().ClientHeight;
				if (!owl().elm())
				{
					float headerHeight = owl().ehu().lgt().iue(0).itg().Height;
					float footerHeight = owl().ehu().lgt().iue(1).itg().Height;
					availableHeight = availableHeight - headerHeight - footerHeight;
				}
				if (FloatComparer.taldaren((double)A_0.Height, (double)LayoutHelper.tlv().Height, 0.5) <= 0)
				{
					return true;
				}
				if (FloatComparer.taldaren((double)LayoutHelper.tlv().Height, (double)owl().ehu().lhm().ClientHeight, 0.5) == 0)
				{
					return true;
				}
				// A picture taller than the whole available height also returns true, so it never
				// reaches the false path below.
				if (FloatComparer.taldaren((double)A_0.Height, (double)availableHeight, 0.5) > 0)
				{
					return true;
				}
				if (((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279()
					&& FloatComparer.taldaren((double)A_0.Height, (double)LayoutHelper.tlv().Height, 0.5) <= 0)
				{
					return true;
				}
				((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
				return false;
			}

			// For the other floating styles, a true result from __n6f4b6612125fb3a0daecd279() ends
			// the check with true.
			if (((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279())
			{
				return true;
			}
			// Only a Square-wrapped picture with both origins at Margin and both positions at or
			// below zero goes on; every other picture returns true here.
			if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Square
				|| picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Margin
				|| !(picture.VerticalPosition <= 0f)
				|| picture.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Margin
				|| !(picture.HorizontalPosition <= 0f))
			{
				return true;
			}
			// The remaining checks apply only when tlv().Top is above zero.
			if (!(LayoutHelper.tlv().Top > 0f))
			{
				return true;
			}
			// With no vertical alignment, a picture wider or taller than the tlv() rectangle sets
			// the flag and fails.
			if (picture.VerticalAlignment == WelriTec.Documents.ShapeVerticalAlignment.None)
			{
				if (A_0.Width > LayoutHelper.tlv().Width || A_0.Height > LayoutHelper.tlv().Height)
				{
					((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
					return false;
				}
			}
			// lgx() receives a rectangle at the origin with size A_0; if hif() of its result is
			// empty, the picture is accepted without the bottom check.
			System.Drawing.RectangleF bounds = owl().ehu().lgx(new System.Drawing.RectangleF(default(System.Drawing.PointF), A_0), (LayoutItem2)picture).hif();
			if (bounds.IsEmpty)
			{
				return true;
			}
			// The picture fails when the value from lgx(picture) reaches or passes tlv().Bottom.
			float pictureBottom = owl().ehu().lgx((LayoutItem2)picture);
			return !(pictureBottom >= LayoutHelper.tlv().Bottom);
		}

		WelriTec.Documents.Paragraph ownerParagraph = picture.OwnerParagraph;
		// For content inside SDTInlineContent, the paragraph is taken three Owner levels up. If
		// that still gives null, the loop below walks up the owner chain to the nearest Paragraph.
		if (picture.Owner is WelriTec.Documents.SDTInlineContent)
		{
			ownerParagraph = picture.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
		}
		if (ownerParagraph == null)
		{
			WelriTec.DocumentObject owner = picture.Owner;
			while (owner != null && !(owner is WelriTec.Documents.Paragraph))
			{
				owner = owner.Owner;
			}
			ownerParagraph = owner as WelriTec.Documents.Paragraph;
		}
		BaseDocumentFormatter formatter = ((LayoutItem2)ownerParagraph).__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter;
		// ipd() is called on both formatter objects before any container branch runs; the results
		// are discarded.
		formatter.__ne29c9c180c6279b0b02abd6a().ipd();
		formatter.__neb1e33e8a81b697b75855af6().ipd();

		if (container is WelriTec.Section)
		{
			WelriTec.Section section = container as WelriTec.Section;
			float clientHeight = section.PageSetup.ClientHeight;
			float pageHeight = section.PageSetup.PageSize.Height;
			float pageWidth = section.PageSetup.PageSize.Width;
			float contentHeight = (currentTableCell as PageLayoutItem).GetContentArea().Height;
			float contentWidth = (currentTableCell as PageLayoutItem).GetContentArea().Width;

			// Content width comes from three sources. When paw() is true and the picture is the
			// first child, it is the cell content width minus ipa(), ipf(), ozz() and pbe(). With
			// more than one column, eli() supplies it. Otherwise it is the page client width.
			if (formatter.paw() && ownerParagraph.ChildObjects.IndexOf(picture) < 1)
			{
				System.Drawing.RectangleF cellArea = (currentTableCell as PageLayoutItem).GetContentArea();
				contentWidth = cellArea.Width - (float)(formatter.__ne29c9c180c6279b0b02abd6a().ipa() + formatter.__ne29c9c180c6279b0b02abd6a().ipf() + formatter.ozz() + formatter.pbe());
			}
			else if (section.Columns.Count != 1)
			{
				contentWidth = owl().eli(section);
			}
			else
			{
				contentWidth = section.PageSetup.ClientWidth;
			}
			// With two or more entries in lgt(), lie() replaces the content area height.
			if (owl().ehu().lgt().Count >= 2)
			{
				contentHeight = owl().ehu().lie();
			}

			if (picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				// A vertical position beyond the client height counts as zero. The bottom is
				// rounded to one decimal: Y 100, offset 20 and height 50.04 give 170.0. Past the
				// page height, the result is true only if the picture itself is taller than the
				// page.
				float verticalOffset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
				System.Drawing.RectangleF area = LayoutHelper.tlv();
				float bottom = (float)System.Math.Round((double)(area.Y + verticalOffset + A_0.Height), 1);
				if (bottom <= LayoutHelper.tlv().Bottom)
				{
					return true;
				}
				if (bottom <= pageHeight)
				{
					return true;
				}
				return A_0.Height > pageHeight && bottom > pageHeight;
			}

			// When __n624b60c58c9d8bfb6ff1886c() is true, A_0.Width is tested against heights and
			// A_0.Height against widths, the reverse of the block after this one.
			if (((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n624b60c58c9d8bfb6ff1886c())
			{
				bool fitsLine = A_0.Width <= LayoutHelper.tlv().Height
					|| (formatter.pbi() == WelriTec.LineSpacingRule.Exactly
						&& FloatComparer.taldaren(formatter.pbg(), LayoutHelper.tlv().Height, 0.005f) <= 0);
				// False is returned only when the line test fails and the oversized-with-flag
				// exception does not apply. The exception to that is a picture taller than both
				// tlv() height and content height when those two heights are equal.
				if (!(fitsLine && FloatComparer.taldaren(LayoutHelper.tlv().Width, 0f, 0.005f) > 0)
					&& !(A_0.Width > clientHeight && ((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279()))
				{
					if (!(A_0.Width > LayoutHelper.tlv().Height)
						|| LayoutHelper.tlv().Height != contentHeight
						|| !(A_0.Width > contentHeight))
					{
						return false;
					}
				}
				// These tests mirror the width tests below, with A_0.Height in place of A_0.Width.
				if (A_0.Height <= LayoutHelper.tlv().Width)
				{
					return true;
				}
				if (LayoutHelper.tlv().X + A_0.Height <= contentWidth)
				{
					return true;
				}
				if (A_0.Height > pageWidth)
				{
					return true;
				}
				if (A_0.Height > contentWidth && LayoutHelper.tlv().X + A_0.Height > pageWidth)
				{
					return true;
				}
				if (A_0.Height <= contentWidth && LayoutHelper.tlv().X + A_0.Height < contentWidth)
				{
					return true;
				}
				if (A_0.Height <= contentWidth && LayoutHelper.tlv().X + A_0.Height < pageWidth)
				{
					return true;
				}
				return A_0.Height > contentWidth && LayoutHelper.tlv().X + A_0.Height < pageWidth;
			}

			// The picture must fit the tlv() height with a positive tlv() width, unless it is
			// taller than the client height while __n6f4b6612125fb3a0daecd279() is true.
			bool fitsArea = A_0.Height <= LayoutHelper.tlv().Height
				&& FloatComparer.taldaren(LayoutHelper.tlv().Width, 0f, 0.005f) > 0;
			if (!fitsArea
				&& !(A_0.Height > clientHeight && ((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279()))
			{
				if (!(A_0.Height > LayoutHelper.tlv().Height)
					|| LayoutHelper.tlv().Height != contentHeight
					|| !(A_0.Height > contentHeight))
				{
					return false;
				}
			}
			// Of these tests, false remains only when X plus the width passes the content width
			// and reaches the page width. If the picture is also wider than the content, X plus
			// the width must equal the page width exactly. For example, with content 450, page 600
			// and X 100, a width of 500 gives 600 and fails, while 480 gives 580 and passes.
			if (A_0.Width <= LayoutHelper.tlv().Width)
			{
				return true;
			}
			if (LayoutHelper.tlv().X + A_0.Width <= contentWidth)
			{
				return true;
			}
			if (A_0.Width > pageWidth)
			{
				return true;
			}
			if (A_0.Width > contentWidth && LayoutHelper.tlv().X + A_0.Width > pageWidth)
			{
				return true;
			}
			if (A_0.Width <= contentWidth && LayoutHelper.tlv().X + A_0.Width < contentWidth)
			{
				return true;
			}
			if (A_0.Width <= contentWidth && LayoutHelper.tlv().X + A_0.Width < pageWidth)
			{
				return true;
			}
			return A_0.Width > contentWidth && LayoutHelper.tlv().X + A_0.Width < pageWidth;
		}

		if (container is WelriTec.Table)
		{
			WelriTec.Table table = container as WelriTec.Table;
			float cellPadding = 0f;
			float indentWidth = 0f;
			WelriTec.TableCell cell = picture.Owner.Owner as WelriTec.TableCell;
			if (cell != null)
			{
				WelriTec.Documents.Paragraph cellParagraph = picture.Owner as WelriTec.Documents.Paragraph;
				if (cellParagraph != null)
				{
					float leftIndent = cellParagraph.Format.LeftIndent;
					float rightIndent = cellParagraph.Format.RightIndent;
					float firstLineIndent = cellParagraph.Format.FirstLineIndent;
					// The indent width is the sum of the left, first-line and right indents of the
					// picture's own paragraph.
					indentWidth = leftIndent + firstLineIndent + rightIndent;
				}
				float cellWidth = cell.LayoutWidth;
				float paddingWidth;
				if (cell.CellFormat.SamePaddingsAsTable)
				{
					paddingWidth = table.TableFormat.Paddings.PaddingWidth;
				}
				else
				{
					paddingWidth = cell.CellFormat.Paddings.PaddingWidth;
				}
				// When the height fits but the width exceeds tlv() width, a width below the cell
				// width minus padding and indents fails. For example, a cell of 200 with padding
				// 10 and indents 15 gives a limit of 175. An equal width fails only for OLE
				// objects.
				if (A_0.Height <= LayoutHelper.tlv().Height
					&& FloatComparer.taldaren(A_0.Width, LayoutHelper.tlv().Width, 0.05f) > 0)
				{
					if (FloatComparer.taldaren(A_0.Width, cellWidth - (paddingWidth + indentWidth), 0.05f) < 0)
					{
						((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
						return false;
					}
					if (FloatComparer.taldaren(A_0.Width, cellWidth - (paddingWidth + indentWidth), 0.05f) == 0
						&& Owner() is WelriTec.Fields.DocOleObject)
					{
						((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
						return false;
					}
				}
				// cellPadding comes from ipd() on the cell's __neb1e33e8a81b697b75855af6() object
				// and widens the last height test below.
				cellPadding = (float)((LayoutItem2)cell).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipd();
			}

			float availableHeight = owl().ehu().lhl().ClientHeight;
			if (!owl().elm())
			{
				float headerHeight = owl().ehu().lgt().iue(0).itg().Height;
				float footerHeight = owl().ehu().lgt().iue(1).itg().Height;
				availableHeight = availableHeight - headerHeight - footerHeight;
			}

			// Horizontal padding comes from the cell, and is zero when no cell was found.
			float horizontalPadding = cell == null ? 0f : (float)((LayoutItem2)cell).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipa() + (float)((LayoutItem2)cell).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipf();
			bool heightFits = false;
			bool widthFits = false;
			// Any one of the four tests is enough, including an exact-height row of an outer table
			// or a picture taller than the whole available height.
			if (FloatComparer.taldaren((double)A_0.Height, (double)LayoutHelper.tlv().Height, 0.5) <= 0
				|| (table.IsInCell && (table.Owner.Owner as WelriTec.TableRow).HeightType == WelriTec.Documents.TableRowHeightType.Exactly)
				|| FloatComparer.taldaren((double)A_0.Height, (double)availableHeight, 0.5) > 0
				|| FloatComparer.taldaren((double)A_0.Height, (double)(LayoutHelper.tlv().Height + cellPadding), 0.5) <= 0)
			{
				heightFits = true;
			}
			// Any owner that is not an OLE object passes the width test, whatever its width.
			if (FloatComparer.taldaren(A_0.Width, LayoutHelper.tlv().Width, 0.05f) <= 0
				|| FloatComparer.taldaren(A_0.Width, LayoutHelper.tlv().Width + horizontalPadding + indentWidth, 0.05f) <= 0
				|| !(Owner() is WelriTec.Fields.DocOleObject))
			{
				widthFits = true;
			}
			// Both tests must pass; otherwise the flag is set before false is returned.
			bool fits = heightFits ? widthFits : false;
			if (!fits)
			{
				((LayoutItem2)Owner()).__n6b86b273ff34fce19d6b804e().__n4ec9599fc203d176a301536c(true);
			}
			return fits;
		}

		if (container is WelriTec.Documents.Paragraph)
		{
			WelriTec.Formatting.ParagraphFormat format = (container as WelriTec.Documents.Paragraph).Format;
			// Only frame paragraphs are considered; non-inline pictures and any width rule other
			// than Exact return true.
			if (format == null || !format.IsFrame)
			{
				return false;
			}
			if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
			{
				return true;
			}
			if (format.FrameWidthRule != FrameHeightRule2.Exact)
			{
				return true;
			}
			// False remains only for a width above tll() that is still no more than FrameWidthEx.
			if (!(A_0.Width > LayoutHelper.tll()))
			{
				return true;
			}
			if (!(A_0.Width <= format.FrameWidthEx))
			{
				return true;
			}
			return false;
		}

		// Any other container returns false.
		return false;
	}
}
