/*
 * Writes one shape entry into the XML document held in apie, taking its data from a CellStyle9 and
 * the export options. WriteSheet adds a shape element under the document root and sets its name,
 * text, style and position attributes. It then appends fill, optional color and border, value, and
 * application-namespace child elements. Position data come from BuildShapeString and
 * BuildAnchorString, which for protected shapes derive the same scaled rectangle from sheet
 * metrics. ResolveRowIndex draws on the counter apis, which persists across calls, so the indices
 * it hands out depend on the order in which shapes are written.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter7
{
	private void WriteSheet(ExportOptions2 options)
	{
		int key = 18;
		CellStyle9 shape = options.nju;
		XmlElement shapeElement = AddQualifiedChildElement(apie.DocumentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
		string encodedName = GetEncodedName(shape);
		if (encodedName != null)
		{
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), encodedName);
		}
		// The name attributes follow a fixed order of cases. Display text wins. With no name at
		// all, a constant plus njv is written. With a name whose trailing number differs from
		// njv's, a qualified constant plus njv is written. A name whose trailing number matches
		// njv adds nothing further.
		string displayText = GetEncodedDisplayText(shape);
		if (displayText != null)
		{
			AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, displayText);
		}
		else if (encodedName == null)
		{
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + options.njv);
		}
		else if (CellTokenMapper.ExtractTrailingNumber(encodedName) != CellTokenMapper.ExtractTrailingNumber(options.njv))
		{
			AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, RecordTableEnumerator.b("", key) + options.njv);
		}
		AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		string label = shape.Label;
		if (label != null && label != "")
		{
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), label);
		}
		CellData2 note = shape.GetNote();
		if (note != null)
		{
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), note.GetAddress());
		}
		AddAttribute(shapeElement, RecordTableEnumerator.b("", key), BuildShapeString(shape));
		AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		AddAttribute(shapeElement, RecordTableEnumerator.b("", key), GetForegroundColor(shape));
		// Only shapes whose Appearance reports aaqy() get these attributes. The last of them also
		// needs Bounds, its Options and the LineWidth flag to be present.
		if (shape.Appearance.aaqy())
		{
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			AddAttribute(shapeElement, RecordTableEnumerator.b("", key), GetFormulaReference(shape));
			if (shape.Bounds != null && shape.Bounds.Options != null && shape.Bounds.Options.HasFlag(CellFlags.LineWidth))
			{
				AddAttribute(shapeElement, RecordTableEnumerator.b("", key), shape.Appearance.aarj() + RecordTableEnumerator.b("", key));
			}
		}
		AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, RecordTableEnumerator.b("", key));
		XmlElement fillElement = AddQualifiedChildElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
		AddAttribute(fillElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The same aaqy() test gates this color child, so it appears only together with the
		// attributes written above.
		if (shape.Appearance.aaqy())
		{
			XmlElement colorElement = AddQualifiedChildElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
			AddAttribute(colorElement, RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(shape.Appearance.aare()));
			AddAttribute(colorElement, RecordTableEnumerator.b("", key), CellTokenMapper.Lookup(shape.Appearance.aara()));
		}
		// A non-null njw produces a border element. The same test later decides whether the
		// visible child gets text or stays empty.
		if (options.njw != null)
		{
			XmlElement borderElement = AddQualifiedChildElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
			AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, options.njw);
			AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, "");
			// Each of the four border values is written only when non-zero. It is multiplied by
			// 65536 and truncated to int, so 0.25 gives 16384 and 1.5 gives 98304.
			double offset = shape.Border.eeb();
			if (offset != 0d)
			{
				AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, (int)(offset * 65536d) + RecordTableEnumerator.b("", key));
			}
			offset = shape.Border.eec();
			if (offset != 0d)
			{
				AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, (int)(offset * 65536d) + RecordTableEnumerator.b("", key));
			}
			offset = shape.Border.eed();
			if (offset != 0d)
			{
				AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, (int)(offset * 65536d) + RecordTableEnumerator.b("", key));
			}
			offset = shape.Border.eee();
			if (offset != 0d)
			{
				AddQualifiedAttribute(borderElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), attributeNamespace, (int)(offset * 65536d) + RecordTableEnumerator.b("", key));
			}
		}
		WriteValue(shapeElement, shape);
		XmlElement dataElement = AddQualifiedChildElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		AddAttribute(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// General mode adds both of the next two children, while Left mode adds only the second
		// one.
		if (shape.Mode() == Alignment5.General)
		{
			AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		}
		if (shape.Mode() == Alignment5.General || shape.Mode() == Alignment5.Left)
		{
			AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		}
		XmlElement anchorElement = AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		XmlHelper2.SetInnerText(anchorElement, BuildAnchorString(shape));
		if (shape.Formula != null)
		{
			XmlElement formulaElement = AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
			XmlHelper2.SetInnerText(formulaElement, shape.Formula);
		}
		XmlElement labelElement = AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		XmlHelper2.SetInnerText(labelElement, shape.Label());
		if (options.njw != null)
		{
			XmlElement visibleElement = AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
			XmlHelper2.SetInnerText(visibleElement, RecordTableEnumerator.b("", key));
		}
		else
		{
			AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
		}
		AddQualifiedChildElement(dataElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), applicationCompany);
	}

	private string BuildAnchorString(CellStyle9 shape)
	{
		int key = 6;
		// Unprotected shapes use their own signature. Only protected shapes are mapped onto
		// columns and rows from sheet metrics.
		if (!shape.IsProtected())
		{
			return shape.BuildSignature();
		}
		SheetContext sheet = (SheetContext)((SheetContext2)shape.GetContext()).tpa();
		StyledCell pageSetup = sheet.StyledCell;
		SheetDataWriter metrics = shape.GetMetrics().jsq();
		// Each value is scaled by the sheet factor over 4000, then has 0.5 added before
		// truncation, which rounds halves up for non-negative values. Example: a base of 100, a
		// shape value of 2000 and a factor of 64 give 100 + 32 + 0.5, which truncates to 132.
		int left = (int)(pageSetup.ResolveWidth() + shape.GetRowHeight2() * pageSetup.GetWidthPixels() / 4000d + 0.5);
		int top = (int)(pageSetup.GetFrozenExtent() + shape.GetHeaderHeight() * pageSetup.GetHeightPixels() / 4000d + 0.5);
		int width = (int)(shape.GetColumnWidth() * pageSetup.GetWidthPixels() / 4000d + 0.5);
		int height = (int)(shape.GetTotalHeight() * pageSetup.GetHeightPixels() / 4000d + 0.5);
		int startColumn = -1;
		int startColumnOffset = -1;
		int startRow = -1;
		int startRowOffset = -1;
		int endColumn = -1;
		int endColumnOffset = -1;
		int endRow = -1;
		int endRowOffset = -1;
		// position accumulates column widths, and the first column whose running end reaches the
		// target becomes the start or end. Example: with widths of 64, left=100 and width=50,
		// column 1 ends at 128 and gives start 1 with offset 36. Column 2 ends at 192 and gives
		// end 2 with offset 22.
		int position = 0;
		for (int column = 0; column <= pageSetup.GetLeftEdge(); column++)
		{
			int columnWidth = metrics.GetColumnWidthScaled(column);
			position += columnWidth;
			// Because the test is >=, a left equal to a column boundary selects the column that
			// ends there. Its offset then equals that column's full width.
			if (position >= left && startColumn == -1)
			{
				startColumn = column;
				startColumnOffset = left - (position - columnWidth);
			}
			if (position >= left + width && endColumn == -1)
			{
				endColumn = column;
				endColumnOffset = left + width - (position - columnWidth);
			}
		}
		// Rows are scanned the same way, using the row heights from metrics.
		position = 0;
		for (int row = 0; row <= pageSetup.Extent(); row++)
		{
			int rowHeight = metrics.GetRowHeightTwips(row);
			position += rowHeight;
			if (position >= top && startRow == -1)
			{
				startRow = row;
				startRowOffset = top - (position - rowHeight);
			}
			if (position >= top + height && endRow == -1)
			{
				endRow = row;
				endRowOffset = top + height - (position - rowHeight);
			}
		}
		// The result has fifteen parts: eight numbers separated by seven constants. Negative
		// offsets are clamped to 0. An index that was never reached stays -1, because only the
		// offsets are clamped.
		return string.Concat(new object[15]
		{
			startColumn,
			RecordTableEnumerator.b("", key),
			Math.Max(0, startColumnOffset),
			RecordTableEnumerator.b("", key),
			startRow,
			RecordTableEnumerator.b("", key),
			Math.Max(0, startRowOffset),
			RecordTableEnumerator.b("", key),
			endColumn,
			RecordTableEnumerator.b("", key),
			Math.Max(0, endColumnOffset),
			RecordTableEnumerator.b("", key),
			endRow,
			RecordTableEnumerator.b("", key),
			Math.Max(0, endRowOffset)
		});
	}

	private string BuildShapeString(CellStyle9 shape)
	{
		int key = 8;
		string result;
		// Both branches emit the same layout. Unprotected shapes supply their own stored measures,
		// while protected ones use the rectangle recomputed from sheet metrics, as in
		// BuildAnchorString.
		if (!shape.IsProtected())
		{
			result = string.Concat(new object[11]
			{
				RecordTableEnumerator.b("", key),
				shape.GetEndOffsetTwips(),
				RecordTableEnumerator.b("", key),
				shape.GetAlignedOffset(),
				RecordTableEnumerator.b("", key),
				CellTokenMapper.ToInvariantString(shape.GetWidthTwips()),
				RecordTableEnumerator.b("", key),
				CellTokenMapper.ToInvariantString(shape.GetHeightTwips()),
				RecordTableEnumerator.b("", key),
				ResolveRowIndex(shape),
				RecordTableEnumerator.b("", key)
			});
		}
		else
		{
			SheetContext sheet = (SheetContext)((SheetContext2)shape.GetContext()).tpa();
			StyledCell pageSetup = sheet.StyledCell;
			shape.GetMetrics().jsq();
			int left = (int)(pageSetup.ResolveWidth() + shape.GetRowHeight2() * pageSetup.GetWidthPixels() / 4000d + 0.5);
			int top = (int)(pageSetup.GetFrozenExtent() + shape.GetHeaderHeight() * pageSetup.GetHeightPixels() / 4000d + 0.5);
			int width = (int)(shape.GetColumnWidth() * pageSetup.GetWidthPixels() / 4000d + 0.5);
			int height = (int)(shape.GetTotalHeight() * pageSetup.GetHeightPixels() / 4000d + 0.5);
			result = string.Concat(new object[11]
			{
				RecordTableEnumerator.b("", key),
				left,
				RecordTableEnumerator.b("", key),
				top,
				RecordTableEnumerator.b("", key),
				CellTokenMapper.ToInvariantString(width),
				RecordTableEnumerator.b("", key),
				CellTokenMapper.ToInvariantString(height),
				RecordTableEnumerator.b("", key),
				ResolveRowIndex(shape),
				RecordTableEnumerator.b("", key)
			});
		}
		// A TextBox appends one of two constants chosen by its content's rkn(). It must actually
		// be a ContentNode, or the cast throws. Because of the else-if, the Wrapped suffix applies
		// only to shapes that are not TextBoxes.
		if (shape.Source() == RecordKind.TextBox)
		{
			CellFormat5 content = ((ContentNode)(object)shape).Content();
			if (content.rkn())
			{
				result += RecordTableEnumerator.b("", key);
			}
			else
			{
				result += RecordTableEnumerator.b("", key);
			}
		}
		else if (shape.Wrapped)
		{
			result += RecordTableEnumerator.b("", key);
		}
		// A Comment source appends its constant after any suffix added above.
		if (shape.Source() == RecordKind.Comment)
		{
			result += RecordTableEnumerator.b("", key);
		}
		return result;
	}

	/// <summary>
	/// Shapes without Bounds or with StartIndex -1 take the current apis value, which is then
	/// incremented. An explicit StartIndex is returned as is, and it lifts apis above itself when
	/// needed. Example: with apis=3 and StartIndex 5, the result is 5 and apis becomes 6, so the
	/// next unindexed shape gets 6.
	/// </summary>
	private int ResolveRowIndex(CellStyle9 shape)
	{
		if (shape.Bounds == null || shape.Bounds.StartIndex == -1)
		{
			return apis++;
		}
		// apis is only ever raised here, never lowered. A smaller explicit index leaves the
		// counter unchanged.
		if (apis <= shape.Bounds.StartIndex)
		{
			apis = shape.Bounds.StartIndex + 1;
		}
		return shape.Bounds.StartIndex;
	}
}
