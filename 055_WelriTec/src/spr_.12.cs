/*
 * Walks a table's rows and cells and their cell formats, handing each part to nzz calls and to
 * other overloads of this class. Rows and cells wrapped in structured document tags go through
 * wrapper methods, which add the tag properties and a break format around the ordinary row or cell
 * path. Every nzz.ᜃ here is matched by a later nzz.ᜁ, so the call order inside each method
 * matters. Shared state is reset at fixed points: obe is flushed and obf cleared after each row,
 * odf is raised only around a tagged cell's bookmark start, and oct guards the tracked cell format
 * step against re-entry.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

/** <exclude/>
 * Use for internal purposes only.
 */
internal partial class sprᬶ : IDisposable
{
	/// <summary>
	/// The inserted and deleted revision flags come from the first row's owner table and are used
	/// for every row, so an empty collection does nothing and a first row with no owner table
	/// leaves both flags false.
	/// </summary>
	private void ᜀ(RowCollection rows)
	{
		if (rows.Count > 0)
		{
			bool deletedTable = false, insertedTable = false;
			if (rows[0].OwnerTable != null)
			{
				insertedTable = rows[0].OwnerTable.IsInsertRevision;
				deletedTable = rows[0].OwnerTable.IsDeleteRevision;
			}

			foreach (TableRow row in rows)
			{
				if (row is StructureDocumentTagRow)
				{
					ᜀ(row as StructureDocumentTagRow, insertedTable, deletedTable);
				}
				else
				{
					ᜀ(row, insertedTable, deletedTable);
				}
				// Runs after each row so that pending obe entries and obf contents never carry
				// over into the next row.
				ᜫ();
				obf.Clear();
			}
		}
	}

	/// <summary>
	/// A null row is ignored. When the tag holds nested rows, only the first one is processed;
	/// otherwise the tag row itself goes through the plain row path.
	/// </summary>
	private void ᜀ(StructureDocumentTagRow rSdtRow, bool insertedTable, bool deletedTable)
	{
		if (rSdtRow == null)
		{
			return;
		}

		nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
		ᜂ(rSdtRow.SDTProperties);

		// A break format is skipped when it is null or reports IsDefault.
		if (rSdtRow.BreakCharacterFormat != null && !rSdtRow.BreakCharacterFormat.IsDefault)
		{
			nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
			ᜊ(rSdtRow.BreakCharacterFormat);
			nzz.ᜁ();
		}

		nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
		if (rSdtRow.SdtRows.Count > 0)
		{
			ᜀ(rSdtRow.SdtRows.ᜀ(0), insertedTable, deletedTable);
		}
		else
		{
			// The cast makes the compiler pick the TableRow overload, so this call cannot recurse
			// back into this method.
			ᜀ(rSdtRow as TableRow, insertedTable, deletedTable);
		}

		nzz.ᜁ();
		nzz.ᜁ();
	}

	/// <summary>
	/// Passes each obe entry to ᜂ and then empties obe; the count is read once, before the loop
	/// starts.
	/// </summary>
	private void ᜫ()
	{
		if (obe.Count > 0)
		{
			for (int i = 0, count = obe.Count; i < count; i++)
			{
				ᜂ(obe[i]);
			}
			obe.Clear();
		}
	}

	private void ᜀ(TableRow rRow, bool insertedTable, bool deletedTable)
	{
		nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);

		ᜁ(rRow);

		ᜀ(rRow.Cells);

		nzz.ᜁ();
	}

	/// <summary>
	/// Each cell is routed by its runtime type, so tagged cells get the wrapper path and the rest
	/// go straight to ᜃ.
	/// </summary>
	private void ᜀ(CellCollection cells)
	{
		foreach (TableCell cell in cells)
		{
			if (cell is StructureDocumentTagCell)
				ᜀ(cell as StructureDocumentTagCell);
			else
				ᜃ(cell);
		}
	}

	private void ᜀ(StructureDocumentTagCell rSdtCell)
	{
		if (rSdtCell == null)
		{
			return;
		}

		// Tag types None and RichText take no bookmark. Any other type emits the tag's bookmark
		// start here and its bookmark end after the cell, and odf stays true in between.
		if (rSdtCell.SDTProperties.SDTType != SdtType.None && rSdtCell.SDTProperties.SDTType != SdtType.RichText)
		{
			BookmarkStart rBookmarkStart = rSdtCell.ᜃ() as BookmarkStart;
			if (rBookmarkStart != null)
			{
				odf = true;
				ᜀ(rBookmarkStart);
			}
		}

		nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
		ᜂ(rSdtCell.SDTProperties);

		// Unlike the row wrapper, this checks only for null, so a default break format is still
		// emitted.
		if (rSdtCell.BreakCharacterFormat != null)
		{
			nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
			ᜊ(rSdtCell.BreakCharacterFormat);
			nzz.ᜁ();
		}

		nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
		// The cast selects the plain ᜃ(TableCell) overload rather than this one.
		ᜃ(rSdtCell as TableCell);
		nzz.ᜁ();
		nzz.ᜁ();

		if (rSdtCell.SDTProperties.SDTType != SdtType.None && rSdtCell.SDTProperties.SDTType != SdtType.RichText)
		{
			BookmarkEnd rBookmarkEnd = rSdtCell.ᜉ() as BookmarkEnd;
			if (rBookmarkEnd != null)
			{
				ᜀ(rBookmarkEnd);
			}
		}

		odf = false;
	}

	private void ᜃ(TableCell rCell)
	{
		nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
		ᜃ(rCell.CellFormat);

		if (rCell.Items.Count > 0)
		{
			for (int iCell = 0; iCell < rCell.Items.Count; ++iCell)
			{
				BodyRegion region = rCell.Items[iCell];

				// Before the last item is handled, the cell's character settings are merged into
				// the break format of that item if it is a paragraph.
				if (region is WelriTec.Documents.Paragraph && iCell == rCell.Items.Count - 1)
				{
					WelriTec.Documents.Paragraph p = region as WelriTec.Documents.Paragraph;
					if (p.BreakCharacterFormat.Sprms != null)
					{
						ᜀ(p.BreakCharacterFormat, rCell.CharacterFormat);
					}
				}
				ᜀ(region, false);
			}

			// Items is non-empty here, so LastItem exists. A cell that ends in a table gets one
			// more empty nzz pair.
			if (rCell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
			{
				nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
				nzz.ᜁ();
			}
		}
		else
		{
			// An empty cell still produces a fixed nested sequence that carries the cell's own
			// character format.
			nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
			nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
			nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
			nzz.ᜀ(ColumnCollection.b("", 2), ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)], ColumnCollection.b("", 2));
			nzz.ᜁ();
			ᜊ(rCell.CharacterFormat);
			nzz.ᜁ();
			nzz.ᜁ();
		}

		nzz.ᜁ();
	}

	/// <summary>
	/// Changes charFormat in place by adding each entry from fmtPara whose ᜆ() key charFormat
	/// lacks. Entries already in charFormat win: if both hold key k, only charFormat's k is kept.
	/// Nothing happens if either side has null Sprms.
	/// </summary>
	private void ᜀ(CharacterFormat charFormat, CharacterFormat fmtPara)
	{
		ahm tPrSprms = charFormat.Sprms;
		ahm fmtParaSprms = fmtPara.Sprms;
		sprᶶ fmtParaSprm = null;

		if (fmtParaSprms == null || tPrSprms == null)
			return;

		for (int ip = 0, count = fmtParaSprms.ᜆ(); ip < count; ip++)
		{
			fmtParaSprm = fmtParaSprms.ᜁ(ip);
			if (tPrSprms.ᜇ(fmtParaSprm.ᜆ()) != null)
				continue;
			tPrSprms.ᜂ().Add(fmtParaSprm);
		}
	}

	private void ᜃ(CellFormat cellFormat)
	{
		// Needs OwnerBase to be a TableCell with an owner row and table; otherwise these lines
		// throw.
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		RowFormat tableFormat = tableCell.OwnerRow.OwnerTable.TableFormat;
		RowFormat rowFormat = tableCell.OwnerRow.RowFormat;
		nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
		ᜀ(tableCell);
		ᜁ(tableCell);
		ᜂ(tableCell);
		ᜁ(cellFormat);
		nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);

		ᜀ(cellFormat.Borders, 8);
		nzz.ᜁ();

		ᜀ(tableCell, tableFormat, rowFormat);

		// ᜃ(TrackCellFormat) re-enters this method, and setting oct first makes that inner call
		// skip this block, so nesting stops at one level.
		if (tableCell.btb != null && !oct)
		{
			oct = true;
			ᜅ(ColumnCollection.b("", 6));
			ᜃ(tableCell.TrackCellFormat);
			nzz.ᜁ();
			oct = false;
		}

		ᜀ((FormatBase)cellFormat);

		int iXml = 0;

		// Only the XmlProps2010 entries whose reader local name differs from the given name are
		// passed to ᜄ.
		for (iXml = 0; iXml < cellFormat.XmlProps2010.Count; iXml++)
		{
			XmlReader rXmlElement = ᜁ(cellFormat.XmlProps2010[iXml]);
			if (rXmlElement.LocalName != ColumnCollection.b("", 6))
			{
				ᜄ(cellFormat.XmlProps2010[iXml]);
			}
		}

		if (!cellFormat.TextWrap)
		{
			nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
			nzz.ᜀ(ColumnCollection.b("", 6), ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], ColumnCollection.b("", 6));
			nzz.ᜁ();
		}

		if (!cellFormat.SamePaddingsAsTable)
		{
			nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
			ᜀ(cellFormat.Paddings);
			nzz.ᜁ();
		}

		ᜂ(cellFormat);

		if (cellFormat.FitText)
		{
			nzz.ᜃ(ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)]);
			nzz.ᜀ(ColumnCollection.b("", 6), ColumnCollection.b("", 6), odc[ColumnCollection.b("", 6)], ColumnCollection.b("", 6));
			nzz.ᜁ();
		}

		ᜀ(cellFormat.VerticalAlignment);
		nzz.ᜁ();
	}

	/// <summary>
	/// None emits nothing. Top, Middle and Bottom each add one inner call. Any other value still
	/// gets the outer pair, with nothing inside it.
	/// </summary>
	private void ᜀ(VerticalAlignment val)
	{
		if (val == VerticalAlignment.None)
		{
			return;
		}

		nzz.ᜃ(ColumnCollection.b("", 3), odc[ColumnCollection.b("", 3)]);
		switch (val)
		{
			case VerticalAlignment.Top:
				nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3),
					odc[ColumnCollection.b("", 3)],
					ColumnCollection.b("", 3));
				break;
			case VerticalAlignment.Middle:
				nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3),
					odc[ColumnCollection.b("", 3)],
					ColumnCollection.b("", 3));
				break;
			case VerticalAlignment.Bottom:
				nzz.ᜀ(ColumnCollection.b("", 3), ColumnCollection.b("", 3),
					odc[ColumnCollection.b("", 3)],
					ColumnCollection.b("", 3));
				break;
		}
		nzz.ᜁ();
	}

	private void ᜂ(CellFormat cellFormat)
	{
		if (cellFormat.TextDirection == TextDirection.None)
		{
			return;
		}

		nzz.ᜃ(ColumnCollection.b("", 1), odc[ColumnCollection.b("", 1)]);
		// TopToBottom, LeftToRightRotated and every unlisted direction share the default branch.
		switch (cellFormat.TextDirection)
		{
			case TextDirection.TopToBottom:
			case TextDirection.LeftToRightRotated:
			default:
				nzz.ᜀ(ColumnCollection.b("", 1), ColumnCollection.b("", 1),
					odc[ColumnCollection.b("", 1)],
					ColumnCollection.b("", 1));
				break;
			case TextDirection.RightToLeft:
				nzz.ᜀ(ColumnCollection.b("", 1), ColumnCollection.b("", 1),
					odc[ColumnCollection.b("", 1)],
					ColumnCollection.b("", 1));
				break;
			case TextDirection.LeftToRight:
				nzz.ᜀ(ColumnCollection.b("", 1), ColumnCollection.b("", 1),
					odc[ColumnCollection.b("", 1)],
					ColumnCollection.b("", 1));
				break;
			case TextDirection.TopToBottomRotated:
				nzz.ᜀ(ColumnCollection.b("", 1), ColumnCollection.b("", 1),
					odc[ColumnCollection.b("", 1)],
					ColumnCollection.b("", 1));
				break;
			case TextDirection.RightToLeftRotated:
				nzz.ᜀ(ColumnCollection.b("", 1), ColumnCollection.b("", 1),
					odc[ColumnCollection.b("", 1)],
					ColumnCollection.b("", 1));
				break;
		}
		nzz.ᜁ();
	}
}
