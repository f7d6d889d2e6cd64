/*
 * Serializes document content into namespaced XML through one XmlContentWriter: date content
 * controls, the body, tables, rows and cells. Every element goes through StartElementInNamespace
 * with its namespace looked up in namespaceMap, and each element must be closed by EndElement in
 * reverse order. Tables go to WriteRows, then each row to WriteCells, and each cell's items go
 * back through WriteBodyRegion, so tables nested in cells are written recursively. Content-control
 * rows and cells wrap the ordinary row or cell output in extra elements, and per-row ID lists are
 * flushed and cleared after each row.
 */
using System;
using System.Collections.Generic;
using WelriTec;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Receives every element and attribute; each method's StartElementInNamespace calls must be
	/// matched by EndElement calls or later output is nested under the wrong parent.
	/// </summary>
	private XmlContentWriter writer;

	/// <summary>
	/// Indexed with the same key string passed as the element name, so a key missing from the map
	/// throws KeyNotFoundException before anything is written.
	/// </summary>
	private Dictionary<string, string> namespaceMap;

	/// <summary>
	/// Set only while a bookmark start written for a content-control cell is open; WriteSdtCell
	/// resets it on exit, whichever branch ran.
	/// </summary>
	private bool inSdtCell;

	/// <summary>
	/// Set only when the body carries a permission start; WriteBodyContent clears it after the
	/// body's items are written.
	/// </summary>
	private bool inPermissionRange;

	/// <summary>
	/// Written out and emptied by FlushPendingIds after every row, so IDs never carry over into the
	/// next row.
	/// </summary>
	private List<int> collectedIds;

	/// <summary>
	/// Emptied after each row in WriteRows and never read here.
	/// </summary>
	private List<int> cellGroupIds;

	/// <summary>
	/// Writes the optional parts of a date control as children of one wrapping element, and leaves
	/// out any part that holds its empty value.
	/// </summary>
	private void WriteDateControl(WelriTec.Documents.SdtDate A_0)
	{
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)]);
		// DateTime.MinValue means no date is set, so the full-date attribute is left out.
		if (A_0.FullDate != DateTime.MinValue)
		{
			writer.WriteFullAttribute(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)], WelriTec.Documents.SdtDate.aixz(A_0.FullDate));
		}
		if (A_0.CalendarType != WelriTec.Documents.CalendarType.None)
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)]);
			writer.WriteFullAttribute(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)], GetCalendarName(A_0.CalendarType));
			writer.EndElement();
		}
		if (!string.IsNullOrEmpty(A_0.DateFormat))
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)]);
			writer.WriteFullAttribute(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)], A_0.DateFormat);
			writer.EndElement();
		}
		// A locale ID of -1 means none is set; for any other value a child element carries the
		// name from LocaleName.
		if (A_0.Lid != -1)
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)]);
			writer.WriteFullAttribute(BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), BookmarkStart.b("^p<oT\"q/|;\v#@|", 19), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 19)], LocaleName(A_0.Lid));
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Maps a calendar type to the name written in the calendar attribute; None and any value not
	/// listed give null.
	/// </summary>
	private string GetCalendarName(WelriTec.Documents.CalendarType A_0)
	{
		switch (A_0)
		{
		case WelriTec.Documents.CalendarType.GregorianEnglish:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.GregorianTransliteratedEnglish:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.GregorianTransliteratedFrench:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.GregorianMiddleEastFrench:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.GregorianArabic:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Hijri:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Hebrew:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Saka:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Japan:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Taiwan:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Korean:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Thai:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.Default:
			return BookmarkStart.b("^p<oT\"q/|;\v#@|", 6);
		case WelriTec.Documents.CalendarType.None:
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	/// Writes the body element, placing the body's permission start, if any, before its items and
	/// its permission end after them.
	/// </summary>
	private void WriteBodyContent(WelriTec.Body A_0)
	{
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 14), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 14)]);
		WelriTec.BodyRegion bodyRegion = null;
		if (A_0 != null)
		{
			// The as-cast yields null when the returned object is not a PermissionStart, and then
			// no permission range is opened.
			WelriTec.PermissionStart permissionStart = A_0.aub() as WelriTec.PermissionStart;
			if (permissionStart != null)
			{
				inPermissionRange = true;
				WritePermissionStart(permissionStart);
			}
		}
		for (int num = 0; num < A_0.Items.Count; num++)
		{
			bodyRegion = A_0.Items[num];
			WriteBodyRegion(bodyRegion, false);
		}
		if (A_0 != null)
		{
			WelriTec.PermissionEnd permissionEnd = A_0.auc() as WelriTec.PermissionEnd;
			if (permissionEnd != null)
			{
				WritePermissionEnd(permissionEnd);
			}
		}
		// Cleared whether or not a permission start was found, so the flag never outlives one
		// body.
		inPermissionRange = false;
		writer.EndElement();
	}

	/// <summary>
	/// Tables that are null or have no rows write nothing at all, not even an empty element.
	/// </summary>
	private void WriteTable(WelriTec.Table A_0)
	{
		if (A_0 == null || A_0.Rows.Count <= 0)
		{
			return;
		}
		A_0.caa();
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 11), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 11)]);
		// ApplyStyle runs only when cell widths have not already been computed, so styles are not
		// applied to a table twice.
		if (!A_0.IsHasCaculatedCellWidth)
		{
			A_0.ApplyStyle();
		}
		// Row-level format, then table properties, then rows; the rows are written after both
		// property blocks.
		WriteRowFormat(A_0.TableFormat, A_0);
		WriteTable2(A_0);
		WriteRows(A_0.Rows);
		writer.EndElement();
	}

	/// <summary>
	/// Reads the revision state once from the first row's owning table and applies it to every row.
	/// </summary>
	private void WriteRows(WelriTec.Collections.RowCollection A_0)
	{
		if (A_0.Count <= 0)
		{
			return;
		}
		bool flag = default(bool);
		bool flag2 = default(bool);
		// With no owning table, both flags stay false and rows are written without revision marks.
		if (A_0[0].OwnerTable != null)
		{
			flag = A_0[0].OwnerTable.IsDeleteRevision;
		}
		else
		{
			flag = false;
		}
		if (A_0[0].OwnerTable != null)
		{
			flag2 = A_0[0].OwnerTable.IsInsertRevision;
		}
		else
		{
			flag2 = false;
		}
		// The flags are passed insert first, then delete; for a table marked deleted but not
		// inserted each row gets (false, true).
		foreach (WelriTec.TableRow item in A_0)
		{
			if (item is WelriTec.Documents.StructureDocumentTagRow)
			{
				WriteSdtRow(item as WelriTec.Documents.StructureDocumentTagRow, flag2, flag);
			}
			else
			{
				WriteRow(item, flag2, flag);
			}
			// Runs after each row so that IDs collected while writing that row are emitted right
			// after it.
			FlushPendingIds();
			cellGroupIds.Clear();
		}
	}

	/// <summary>
	/// Wraps a content-control row: a properties block, an optional break formatting block, then a
	/// content element holding the row itself.
	/// </summary>
	private void WriteSdtRow(WelriTec.Documents.StructureDocumentTagRow A_0, bool A_1, bool A_2)
	{
		if (A_0 == null)
		{
			return;
		}
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 15), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 15)]);
		WriteTagProperties(A_0.SDTProperties);
		// The break formatting block is skipped when its format is null or still the default.
		if (A_0.BreakCharacterFormat != null && !A_0.BreakCharacterFormat.IsDefault)
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 15), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 15)]);
			WriteCharacterProperties(A_0.BreakCharacterFormat);
			writer.EndElement();
		}
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 15), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 15)]);
		// The first entry of SdtRows is written when there is one; otherwise the control itself is
		// written as a plain row.
		if (A_0.SdtRows.Count > 0)
		{
			WriteRow(A_0.SdtRows.drj(0), A_1, A_2);
		}
		else
		{
			WriteRow((WelriTec.TableRow)A_0, A_1, A_2);
		}
		// The first call closes the content element and the second closes the outer wrapper.
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// Writes each collected ID in insertion order, then empties the list; an empty list writes
	/// nothing.
	/// </summary>
	private void FlushPendingIds()
	{
		int num = default(int);
		int num2 = default(int);
		if (collectedIds.Count <= 0)
		{
			return;
		}
		num = 0;
		num2 = collectedIds.Count;
		while (num < num2)
		{
			WriteCollectedId(collectedIds[num]);
			num++;
		}
		collectedIds.Clear();
	}

	/// <summary>
	/// Opens the row element, writes row formatting through the single-argument overload, then the
	/// cells.
	/// </summary>
	private void WriteRow(WelriTec.TableRow A_0, bool A_1, bool A_2)
	{
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 4), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 4)]);
		WriteRow(A_0);
		WriteCells(A_0.Cells);
		writer.EndElement();
	}

	/// <summary>
	/// Content-control cells take the wrapped path; all other cells are written directly.
	/// </summary>
	private void WriteCells(WelriTec.Collections.CellCollection A_0)
	{
		foreach (WelriTec.TableCell item in A_0)
		{
			if (item is WelriTec.Documents.StructureDocumentTagCell)
			{
				WriteSdtCell(item as WelriTec.Documents.StructureDocumentTagCell);
			}
			else
			{
				WriteCell(item);
			}
		}
	}

	private void WriteSdtCell(WelriTec.Documents.StructureDocumentTagCell A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		// Only controls whose type is neither None nor RichText get a bookmark start before the
		// cell wrapper and a bookmark end after it.
		if (A_0.SDTProperties.SDTTypeEx != WelriTec.Documents.SdtType.None && A_0.SDTProperties.SDTTypeEx != WelriTec.Documents.SdtType.RichText)
		{
			WelriTec.BookmarkStart bookmarkStart = A_0.ayk() as WelriTec.BookmarkStart;
			if (bookmarkStart != null)
			{
				inSdtCell = true;
				WriteBookmarkStart(bookmarkStart);
			}
		}
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 16), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 16)]);
		WriteTagProperties(A_0.SDTProperties);
		// Unlike the row path, this block is written whenever the format is non-null, even when it
		// is the default.
		if (A_0.BreakCharacterFormat != null)
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 16), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 16)]);
			WriteCharacterProperties(A_0.BreakCharacterFormat);
			writer.EndElement();
		}
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 16), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 16)]);
		WriteCell((WelriTec.TableCell)A_0);
		writer.EndElement();
		writer.EndElement();
		if (A_0.SDTProperties.SDTTypeEx != WelriTec.Documents.SdtType.None && A_0.SDTProperties.SDTTypeEx != WelriTec.Documents.SdtType.RichText)
		{
			WelriTec.BookmarkEnd bookmarkEnd = A_0.aym() as WelriTec.BookmarkEnd;
			if (bookmarkEnd != null)
			{
				WriteBookmarkEnd(bookmarkEnd);
			}
		}
		inSdtCell = false;
	}

	/// <summary>
	/// Writes one cell: its format first, then its items, or a generated placeholder when it has
	/// none.
	/// </summary>
	private void WriteCell(WelriTec.TableCell A_0)
	{
		int num = default(int);
		WelriTec.BodyRegion bodyRegion = default(WelriTec.BodyRegion);
		writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)]);
		WriteCellFormat(A_0.CellFormat);
		// An empty cell gets three nested elements, one attribute and the cell's character
		// properties, so the cell never has empty content.
		if (A_0.Items.Count <= 0)
		{
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)]);
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)]);
			writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)]);
			writer.WriteFullAttribute(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)], BookmarkStart.b("^p<oT\"q/|;\v#@|", 18));
			writer.EndElement();
			WriteCharacterProperties(A_0.CharacterFormat);
			writer.EndElement();
			writer.EndElement();
		}
		else
		{
			// Each item goes back through WriteBodyRegion, which is how tables nested in cells are
			// written.
			num = 0;
			bodyRegion = null;
			while (num < A_0.Items.Count)
			{
				bodyRegion = A_0.Items[num];
				WriteBodyRegion(bodyRegion, false);
				num++;
			}
			// When the last item is a table, an extra empty element is written after it, so the
			// cell does not end with the table.
			if (A_0.Items.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
			{
				writer.StartElementInNamespace(BookmarkStart.b("^p<oT\"q/|;\v#@|", 18), namespaceMap[BookmarkStart.b("^p<oT\"q/|;\v#@|", 18)]);
				writer.EndElement();
			}
		}
		writer.EndElement();
	}

	private void CompareCharacterFormats(WelriTec.Formatting.CharacterFormat A_0, WelriTec.Formatting.CharacterFormat A_1)
	{
	}
}
