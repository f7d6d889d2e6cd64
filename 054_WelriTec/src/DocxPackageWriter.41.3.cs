/*
 * Writes a section's page-level settings as WordprocessingML elements: header and footer
 * references, document grid, form protection, text direction, columns, page borders and margins.
 * Every method writes through the shared `writer`, qualifying names with `namespaceMap[W_NS]` (and
 * `R_NS` for relationship ids), so each call adds children to whatever element is open when it is
 * called. Length values are multiplied by 20 and rounded before writing. Header/footer output can
 * briefly add placeholder paragraphs to the document model so that an otherwise empty default
 * header or footer part still gets a reference.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
	#region Operations
	/// <summary>
	/// When `LinkToPrevious` is set, nothing is written. Otherwise references go out in a fixed
	/// order: first-page header, first-page footer, even header, even footer, default header,
	/// default footer. Each gets a new id from `NextNumberedId()`, and the same id is passed to
	/// `WriteHeaderFooterPart` so the reference and its part match.
	/// </summary>
	private void WriteHeadersFooters(HeadersFooters hdf)
	{
		bool linkToPrevious = hdf.LinkToPrevious;
		// An active watermark forces the first-page, even and default header references to be
		// written even when those headers have no items.
		bool hasWatermark = hdf.Document.Watermark != null &&
			hdf.Document.Watermark.Type != WatermarkType.NoWatermark;
		string paraId = string.Empty;
		if (linkToPrevious)
			return;

		bool needsOddHeader = false;
		Paragraph emptyParagraph = null;
		// A section that follows another section starts out needing a default header/footer;
		// writing any first-page or even reference clears that need.
		if ((hdf.OwnerBase is Section) &&
			(hdf.OwnerBase as Section).PreviousSibling != null)
		{
			needsOddHeader = true;
		}

		if (hdf.FirstPageHeader.Items.Count > 0 || hasWatermark)
		{
			needsOddHeader = false;
			writer.WriteStartElement(P_HEADERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_FIRST);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.FirstPageHeader, HeaderFooterType.HeaderFirstPage, paraId);
			writer.WriteEndElement();
		}
		if (hdf.FirstPageFooter.Items.Count > 0)
		{
			needsOddHeader = false;
			writer.WriteStartElement(P_FOOTERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_FIRST);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.FirstPageFooter, HeaderFooterType.FooterFirstPage, paraId);
			writer.WriteEndElement();
		}
		if (hdf.EvenHeader.Items.Count > 0 || hasWatermark)
		{
			needsOddHeader = false;
			writer.WriteStartElement(P_HEADERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_EVEN);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.EvenHeader, HeaderFooterType.HeaderEven, paraId);
			writer.WriteEndElement();
		}
		if (hdf.EvenFooter.Items.Count > 0)
		{
			needsOddHeader = false;
			writer.WriteStartElement(P_FOOTERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_EVEN);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.EvenFooter, HeaderFooterType.FooterEven, paraId);
			writer.WriteEndElement();
		}
		// With no other reference written and both odd parts empty, a blank paragraph is added to
		// the odd header so the next branch has an item and emits a default header reference.
		if (needsOddHeader && hdf.OddHeader.Items.Count == 0 && hdf.OddFooter.Items.Count == 0)
		{
			emptyParagraph = hdf.OddHeader.AddParagraph();
		}
		if (hdf.OddHeader.Items.Count > 0 || hasWatermark)
		{
			needsOddHeader = false;
			writer.WriteStartElement(P_HEADERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_DEFAULT);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.OddHeader, HeaderFooterType.HeaderOdd, paraId);
			writer.WriteEndElement();
			// The placeholder paragraph exists only for writing; it is removed from the odd header
			// as soon as the part has been written.
			if (emptyParagraph != null)
			{
				hdf.OddHeader.ChildObjects.Remove(emptyParagraph);
				emptyParagraph = null;
			}
		}
		// Still needing a default reference at this point, an empty odd footer gets a paragraph so
		// that a default footer reference is written below.
		if (needsOddHeader && hdf.OddFooter.Items.Count == 0)
		{
			hdf.OddFooter.AddParagraph();
		}
		if (hdf.OddFooter.Items.Count > 0)
		{
			writer.WriteStartElement(P_FOOTERREFERENCE, namespaceMap[W_NS]);
			writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], P_DEFAULT);
			paraId = NextNumberedId();
			writer.WriteAttribute(R_ID, namespaceMap[R_NS], paraId);
			WriteHeaderFooterPart(hdf.OddFooter, HeaderFooterType.FooterOdd, paraId);
			writer.WriteEndElement();
			if (emptyParagraph != null)
			{
				hdf.OddFooter.ChildObjects.Remove(emptyParagraph);
				emptyParagraph = null;
			}
		}
	}

	private void WriteGridSettings(Section sect)
	{
		GridPitchType pitchType = GridPitchType.CharsAndLine;
		// Nothing is written unless `LinePitch` is positive; zero, negative and NaN all fail the
		// test.
		if (!(sect.PageSetup.LinePitch > 0f))
			return;

		writer.WriteStartElement(P_DOCGRID, namespaceMap[W_NS]);
		pitchType = sect.PageSetup.PitchType;
		// The type attribute is the lowercased enum name; any other pitch type leaves it out.
		switch (pitchType)
		{
			case GridPitchType.CharsAndLine:
				writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], GridPitchType.CharsAndLine.ToString().ToLower());
				break;
			case GridPitchType.LinesOnly:
				writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], GridPitchType.LinesOnly.ToString().ToLower());
				break;
			case GridPitchType.SnapToChars:
				writer.WriteAttribute(P_TYPE, namespaceMap[W_NS], GridPitchType.SnapToChars.ToString().ToLower());
				break;
			default:
				break;
		}

		// The pitch is scaled by 20 and rounded, e.g. 15.6 becomes 312.
		ushort charsAndLineSpace = (ushort)Math.Round(sect.PageSetup.LinePitch * 20f);
		writer.WriteAttribute(P_LINEPITCH, namespaceMap[W_NS], charsAndLineSpace.ToString());
		// `charSpace` is written only when `CharsLine` is nonzero.
		if (sect.PageSetup.CharsLine != 0)
		{
			DocxPackageWriter wp = this;
			wp.writer.WriteAttribute(P_CHARSPACE, namespaceMap[W_NS], sect.PageSetup.CharsLine.ToString());
		}
		writer.WriteEndElement();
	}

	private void WriteFormProtection(Section sect)
	{
		// The element is written only for sections that are not form-protected, and then always
		// with the value false.
		if (sect.ProtectForm)
			return;
		writer.WriteStartElement(W_NS, P_FORMPROT, namespaceMap[W_NS]);
		writer.WriteAttribute(W_NS, P_VAL, namespaceMap[W_NS], P_FALSE);
		writer.WriteEndElement();
	}

	private void WriteTextDirection(Section sect)
	{
		TextDirection direction;
		// Top-to-bottom writes nothing; right-to-left and rotated map to their own constants, and
		// every other direction falls back to the default constant.
		if (sect.TextDirection != TextDirection.TopToBottom)
		{
			writer.WriteStartElement(W_NS, P_TEXTDIRECTION, namespaceMap[W_NS]);
			direction = sect.TextDirection;
			if (direction == TextDirection.RightToLeft)
			{
				writer.WriteAttribute(P_VAL, namespaceMap[W_NS], P_TEXTDIR_RIGHTTOLEFT);
			}
			else if (direction == TextDirection.TopToBottomRotated)
			{
				writer.WriteAttribute(P_VAL, namespaceMap[W_NS], P_TEXTDIR_TOPTOBOTTOMROTATED);
			}
			else
			{
				writer.WriteAttribute(P_VAL, namespaceMap[W_NS], P_TEXTDIR_DEFAULT);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteColumns(Section sect)
	{
		ColumnCollection col = sect.Columns;
		// The columns element is always written, even with an empty collection; `num` appears only
		// when there is at least one column.
		writer.WriteStartElement(P_COLS, namespaceMap[W_NS]);
		if (col.Count > 0)
		{
			writer.WriteAttribute(P_NUM, namespaceMap[W_NS], col.Count.ToString());
		}
		if (sect.PageSetup.ColumnsLineBetween)
		{
			writer.WriteAttribute(P_SEP, namespaceMap[W_NS], P_TRUE);
		}
		// With equal widths, only the first column's spacing is written and no per-column
		// children; otherwise each column gets a child with its own width and spacing, scaled by
		// 20.
		if (col.OwnerSection.PageSetup.EqualColumnWidth == true)
		{
			writer.WriteAttribute(P_COLUMNWIDTH, namespaceMap[W_NS], P_TRUE);
			if (col.Count > 0)
			{
				writer.WriteAttribute(P_SPACE, namespaceMap[W_NS], ToRoundedString(col[0].Space * 20f));
			}
		}
		else if (col.Count > 0)
		{
			writer.WriteAttribute(P_COLUMNWIDTH, namespaceMap[W_NS], P_FALSE);
			foreach (Column column in col)
			{
				writer.WriteStartElement(P_COL, namespaceMap[W_NS]);
				writer.WriteAttribute(P_WIDTH, namespaceMap[W_NS], ToRoundedString(column.Width * 20f));
				writer.WriteAttribute(P_SPACE, namespaceMap[W_NS], ToRoundedString(column.Space * 20f));
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	private void WritePageBorders(PageSetup pageSetup)
	{
		// Skips the element only when every setting is at its default: offset not from the page
		// edge, not first-page-only, borders in front, and default borders. Any single difference
		// writes the element, with attributes only for the settings that differ.
		if (pageSetup.PageBorderOffsetFrom != PageBorderOffsetFrom.PageEdge &&
			pageSetup.PageBordersApplyType != PageBordersApplyType.FirstPage &&
			pageSetup.IsFrontPageBorder &&
			pageSetup.Borders.IsDefault)
			return;

		writer.WriteStartElement(P_PGBORDERS, namespaceMap[W_NS]);
		if (pageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
		{
			writer.WriteAttribute(P_OFFSETFROM, namespaceMap[W_NS], P_PAGE);
		}
		if (pageSetup.PageBordersApplyType == PageBordersApplyType.FirstPage)
		{
			writer.WriteAttribute(P_DISPLAY, namespaceMap[W_NS], P_FIRSTPAGE);
		}
		if (!pageSetup.IsFrontPageBorder)
		{
			writer.WriteAttribute(P_ZORDER, namespaceMap[W_NS], P_BACK);
		}
		if (!pageSetup.Borders.IsDefault)
		{
			WriteBorders(pageSetup.Borders, 8);
		}
		writer.WriteEndElement();
	}

	private void WritePageSetup(PageSetup pageSetup)
	{
		// The helpers are called in this order, so their elements appear in the output in the same
		// order.
		WritePageSetup2(pageSetup);
		WriteMargins(pageSetup);
		WritePageBorders(pageSetup);
		WriteLineNumbering(pageSetup);
		WritePageNumbering(pageSetup);
	}

	private void WriteMargins(PageSetup pageSetup)
	{
		writer.WriteStartElement(P_PAGEMAGGINS, namespaceMap[W_NS]);

		int pgMargin = 0;
		// Each margin is scaled by 20 and rounded, e.g. a top margin of 72 becomes 1440.
		pgMargin = (int)Math.Round(pageSetup.Margins.Top * 20f);
		writer.WriteAttribute(P_TOP, namespaceMap[W_NS], pgMargin.ToString());

		pgMargin = (int)Math.Round(pageSetup.Margins.Right * 20f);
		writer.WriteAttribute(P_RIGHT, namespaceMap[W_NS], pgMargin.ToString());

		pgMargin = (int)Math.Round(pageSetup.Margins.Bottom * 20f);
		writer.WriteAttribute(P_BTM, namespaceMap[W_NS], pgMargin.ToString());

		pgMargin = (int)Math.Round(pageSetup.Margins.Left * 20f);
		writer.WriteAttribute(P_LEFT, namespaceMap[W_NS], pgMargin.ToString());

		// Footer and header distances are written only when the section's property set holds keys
		// 2330 and 2320 respectively; top, right, bottom, left and gutter are always written.
		if (pageSetup.OwnerSection.SectPr.HasKey(2330))
		{
			writer.WriteAttribute(P_FOOTER, namespaceMap[W_NS], ToRoundedString(pageSetup.FooterDistance * 20f));
		}
		if (pageSetup.OwnerSection.SectPr.HasKey(2320))
		{
			writer.WriteAttribute(P_HEADER, namespaceMap[W_NS], ToRoundedString(pageSetup.HeaderDistance * 20f));
		}

		pgMargin = (int)Math.Round(pageSetup.Margins.Gutter * 20f);
		writer.WriteAttribute(P_GUTTER, namespaceMap[W_NS], pgMargin.ToString());
		writer.WriteEndElement();
	}

	private void WriteBorders(Borders border, int documentType)
	{
		// Only the four outer edges use the caller's `documentType`; the inside and diagonal
		// borders are always written with 8.
		WriteBorder(border.Top, P_TOP, documentType);
		WriteBorder(border.Left, P_LEFT, documentType);
		WriteBorder(border.Bottom, P_BTM, documentType);
		WriteBorder(border.Right, P_RIGHT, documentType);
		WriteBorder(border.Horizontal, P_INSIDEH, 8);
		WriteBorder(border.Vertical, P_INSIDEV, 8);
		WriteBorder(border.DiagonalDown, P_TL2BR, 8);
		WriteBorder(border.DiagonalUp, P_TR2BL, 8);
	}
	#endregion
}
