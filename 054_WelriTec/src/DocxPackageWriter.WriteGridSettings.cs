/*
 * Writes the section-level settings of a document through the shared writer: page size, margins,
 * page borders, line numbering, page numbering layout, columns, document grid, text direction,
 * form protection and section breaks. Each method reads its values from a SectionProperties, or
 * from the section itself. When inRevision2 is set, the Section-taking methods read from the
 * object returned by FormatRevision.abui() instead. Most methods open an element with aexu or
 * aext, add values with aexr, and close it with the argument-less aexs. That pairing must stay
 * balanced. Lengths are scaled by 20 and rounded to whole numbers before they are written.
 */
using WelriTec;

internal partial class DocxPackageWriter : System.IDisposable {
	private void WriteGridSettings(WelriTec.Section section) {
		// With inRevision2 set, the revision's properties replace the section's own for every
		// value read below.
		SectionProperties sectPr = inRevision2 ? section.SectPr.FormatRevision.abui() as SectionProperties : section.SectPr;
		// Written as a negated greater-than, so the method also returns when the pitch is zero,
		// negative or NaN.
		if (!(sectPr.GetLinePitch() > 0f)) {
			return;
		}
		writer.aexu(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)]);
		// Grid types other than these three add no type value, but the element is still written.
		switch (sectPr.GetGridType()) {
		case WelriTec.Documents.GridPitchType.CharsAndLine:
			writer.aexr(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
			break;
		case WelriTec.Documents.GridPitchType.LinesOnly:
			writer.aexr(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
			break;
		case WelriTec.Documents.GridPitchType.SnapToChars:
			writer.aexr(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], BookmarkStart.b("", 9));
			break;
		}
		// The pitch is scaled by 20 and rounded, so 18 becomes 360.
		ushort num = (ushort)System.Math.Round(sectPr.GetLinePitch() * 20f);
		writer.aexr(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], num.ToString());
		// A character spacing of zero is left out rather than written as "0".
		if (sectPr.GetCharSpace() != 0) {
			writer.aexr(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], sectPr.GetCharSpace().ToString());
		}
		writer.aexs();
	}

	private void WriteFormProtection(WelriTec.Section section) {
		// Under a revision the revision's GetProtectForm result decides. Otherwise the negation of
		// section.ProtectForm decides. Output happens only when the resulting flag is true.
		bool flag = inRevision2 ? (section.SectPr.FormatRevision.abui() as SectionProperties).GetProtectForm() : !section.ProtectForm;
		if (!flag) {
			return;
		}
		writer.aext(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
		writer.aexs(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		writer.aexs();
	}

	private void WriteTextDirection(WelriTec.Section section) {
		WelriTec.Documents.TextDirection textDirection = inRevision2 ? (section.SectPr.FormatRevision.abui() as SectionProperties).GetTextDirection() : section.TextDirection;
		// TopToBottom produces no output at all. Any other direction picks one of the three
		// branches below, with the last branch taking every remaining value.
		if (textDirection == WelriTec.Documents.TextDirection.TopToBottom) {
			return;
		}
		writer.aext(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
		if (textDirection == WelriTec.Documents.TextDirection.RightToLeft) {
			writer.aexr(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		} else if (textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated) {
			writer.aexr(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		} else {
			writer.aexr(BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
		}
		writer.aexs();
	}

	private void WriteColumns(WelriTec.Section section) {
		SectionProperties sectPr = inRevision2 ? section.SectPr.FormatRevision.abui() as SectionProperties : section.SectPr;
		WelriTec.Collections.ColumnCollection columns = sectPr.GetColumns();
		// The columns element is always opened, even for an empty collection. Then only the
		// line-between and equal-width values can appear.
		writer.aexu(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
		if (columns.Count > 0) {
			writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], columns.Count.ToString());
		}
		if (sectPr.GetLineBetween()) {
			writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
		}
		// With equal widths, only the first column's spacing is written and per-column widths are
		// skipped. For example, a space of 36 becomes "720".
		if (sectPr.GetEqualWidth()) {
			writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
			if (columns.Count > 0) {
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(columns[0].Space * 20f));
			}
		} else if (columns.Count > 0) {
			writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], BookmarkStart.b("", 3));
			foreach (WelriTec.Column column in columns) {
				writer.aexu(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(column.Width * 20f));
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(column.Space * 20f));
				writer.aexs();
			}
		}
		writer.aexs();
	}

	private void WritePageBorders(SectionProperties sectPr) {
		// Returns only when all four settings hold their defaults at once: the offset is not
		// PageEdge, the borders do not apply to the first page only, they are in front, and the
		// border set is default. Any single non-default setting writes the element.
		if (sectPr.GetPageBorderOffsetFrom() != WelriTec.PageBorderOffsetFrom.PageEdge && sectPr.GetPageBordersApplyType() != WelriTec.PageBordersApplyType.FirstPage && sectPr.GetPageBordersInFront() && sectPr.GetPageBorders().IsDefault) {
			return;
		}
		writer.aexu(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
		if (sectPr.GetPageBorderOffsetFrom() == WelriTec.PageBorderOffsetFrom.PageEdge) {
			writer.aexr(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)], BookmarkStart.b("", 10));
		}
		if (sectPr.GetPageBordersApplyType() == WelriTec.PageBordersApplyType.FirstPage) {
			writer.aexr(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)], BookmarkStart.b("", 10));
		}
		if (!sectPr.GetPageBordersInFront()) {
			writer.aexr(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)], BookmarkStart.b("", 10));
		}
		if (!sectPr.GetPageBorders().IsDefault) {
			// Outer edges are passed width 8 here. WriteBorders uses a fixed 8 for the inner and
			// diagonal lines anyway.
			WriteBorders(sectPr.GetPageBorders(), 8);
		}
		writer.aexs();
	}

	/// <summary>
	/// The call order fixes the order of the child elements in the output: size, margins, borders,
	/// line numbering, then layout.
	/// </summary>
	private void WriteSectionProperties(SectionProperties sectPr) {
		WritePageSize(sectPr);
		WritePageMargins(sectPr);
		WritePageBorders(sectPr);
		WriteLineNumbering(sectPr);
		WriteSectionLayout(sectPr);
	}

	private void WriteBorders(WelriTec.Documents.Borders borders, int width) {
		WriteBorder(borders.Top, BookmarkStart.b("", 12), width);
		WriteBorder(borders.Left, BookmarkStart.b("", 12), width);
		WriteBorder(borders.Bottom, BookmarkStart.b("", 12), width);
		WriteBorder(borders.Right, BookmarkStart.b("", 12), width);
		// Only the four outer edges take the caller's width. Horizontal, vertical and both
		// diagonals always use 8.
		WriteBorder(borders.Horizontal, BookmarkStart.b("", 12), 8);
		WriteBorder(borders.Vertical, BookmarkStart.b("", 12), 8);
		WriteBorder(borders.DiagonalDown, BookmarkStart.b("", 12), 8);
		WriteBorder(borders.DiagonalUp, BookmarkStart.b("", 12), 8);
	}

	private void WritePageMargins(SectionProperties sectPr) {
		writer.aexu(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)]);
		// Margins are rounded with Math.Round and cast to int, unlike the distances below, which
		// go through RoundToIntegerText.
		int value = (int)System.Math.Round(sectPr.GetMargins().Top * 20f);
		writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], value.ToString());
		value = (int)System.Math.Round(sectPr.GetMargins().Right * 20f);
		writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], value.ToString());
		value = (int)System.Math.Round(sectPr.GetMargins().Bottom * 20f);
		writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], value.ToString());
		value = (int)System.Math.Round(sectPr.GetMargins().Left * 20f);
		writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], value.ToString());
		// Footer and header distances are written only when keys 2330 and 2320 are present in the
		// properties. This keeps unset distances out of the output. They come after the four
		// margins and before the gutter.
		if (sectPr.HasKey(2330)) {
			writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], RoundToIntegerText(sectPr.GetFooterDistance() * 20f));
		}
		if (sectPr.HasKey(2320)) {
			writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], RoundToIntegerText(sectPr.GetHeaderDistance() * 20f));
		}
		value = (int)System.Math.Round(sectPr.GetMargins().Gutter * 20f);
		writer.aexr(BookmarkStart.b("", 5), namespaceMap[BookmarkStart.b("", 5)], value.ToString());
		writer.aexs();
	}

	private void WritePageSize(SectionProperties sectPr) {
		bool landscape = sectPr.GetOrientation() == WelriTec.Documents.PageOrientation.Landscape;
		float pageWidth = sectPr.GetPageWidth() * 20f;
		float pageHeight = sectPr.GetPageHeight() * 20f;
		float width = pageWidth;
		float height = pageHeight;
		// Landscape pages stored taller than wide are swapped. For example, 612 by 792 becomes
		// width 15840 and height 12240. A landscape page already wider than tall is written as
		// stored.
		if (landscape && pageWidth < pageHeight) {
			width = pageHeight;
			height = pageWidth;
		}
		writer.aexu(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		writer.aexr(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], RoundToIntegerText(width));
		writer.aexr(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], RoundToIntegerText(height));
		// The orientation value is added only for landscape.
		if (landscape) {
			writer.aexr(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
		}
		writer.aexs();
	}

	private void WriteSectionLayout(SectionProperties sectPr) {
		writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
		// The page-number style text is always written. The starting number is added only when
		// numbering restarts.
		string format = PageNumberStyleToText(sectPr.GetPageNumberStyle());
		writer.aexr(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], format);
		if (sectPr.GetRestartPageNumbering()) {
			int num = sectPr.GetPageStartingNumber();
			writer.aexr(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], num.ToString());
		}
		writer.aexs();
	}

	private void WriteLineNumbering(SectionProperties sectPr) {
		// The element is written if any trigger holds: the owning section's page setup reports
		// line numbering, a restart mode is set, start value and step are both nonzero, or a
		// distance is set. The owning section is reached through the columns collection.
		bool hasLineNumbering = sectPr.GetColumns().OwnerSection.PageSetup.HasLineNumbering
			|| sectPr.GetLineNumberingRestartMode() != WelriTec.LineNumberingRestartMode.None
			|| (sectPr.GetLineNumberingStartValue() != 0 && sectPr.GetLineNumberingStep() != 0)
			|| sectPr.GetLineNumberingDistance() != 0f;
		if (!hasLineNumbering) {
			return;
		}
		writer.aexu(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
		if (sectPr.GetLineNumberingStartValue() != 0) {
			// The value written is the start value minus one, so a start value of 1 is written as
			// "0".
			int countBy = sectPr.GetLineNumberingStartValue() - 1;
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], countBy.ToString());
		}
		if (sectPr.GetLineNumberingDistance() != 0f) {
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], RoundToIntegerText(sectPr.GetLineNumberingDistance() * 20f));
		}
		// The step is tested on its own here, so it can be written even when the start value is
		// zero, if another trigger opened the element.
		if (sectPr.GetLineNumberingStep() != 0) {
			int num = sectPr.GetLineNumberingStep();
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], num.ToString());
		}
		// RestartMode None, and any value not listed, adds no restart value.
		switch (sectPr.GetLineNumberingRestartMode()) {
		case WelriTec.LineNumberingRestartMode.RestartPage:
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
			break;
		case WelriTec.LineNumberingRestartMode.RestartSection:
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
			break;
		case WelriTec.LineNumberingRestartMode.Continuous:
			writer.aexr(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
			break;
		}
		writer.aexs();
	}

	private void WriteSectionBreak(WelriTec.Documents.SectionBreakType breakType) {
		writer.aext(BookmarkStart.b("", 4), BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
		// The break value comes from GetSectionBreakBookmark for the given break type, and the
		// element is closed immediately by aexs.
		writer.aexs(BookmarkStart.b("", 4), BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], GetSectionBreakBookmark(breakType));
		writer.aexs();
	}
}
