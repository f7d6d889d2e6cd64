/*
 * Serializes table rows and their cells to XML through the shared xmlWriter. WriteRows reads the
 * insert and delete revision flags once from the first row's owner table and passes them to
 * WriteRow for every row. Rows and cells that are structured document tags get wrapper elements
 * holding their tag properties and optional break character format, around the normal output.
 * WriteRow leads to WriteCells, then WriteCell, which emits WriteCellFormat followed by each body
 * region. After each row, pending bookmark ids are written and both the bookmark and revision id
 * lists are cleared, so neither carries into the next row.
 */
using Spire.CompoundFile.Doc;

using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : System.IDisposable {
	#region Methods (7) 

	private void WriteRows(WelriTec.Collections.RowCollection rows) {
		// An empty collection writes nothing; this check also keeps the rows[0] reads below from
		// running on an empty list.
		if (rows.Count <= 0) {
			return;
		}
		WelriTec.Documents.StructureDocumentTagRow sdtRow;
		// The flags come from the first row's owner table and apply to all rows; a missing owner
		// table means false for both.
		bool isInsertRevision = rows[0].OwnerTable != null ? rows[0].OwnerTable.IsInsertRevision : false;
		bool isDeleteRevision = rows[0].OwnerTable != null ? rows[0].OwnerTable.IsDeleteRevision : false;
		foreach (TableRow row in rows) {
			// A tag row opens the wrapper, writes its properties and optional break format, then
			// the row itself inside an inner element; the two WriteEndElement calls close the
			// inner element and then the wrapper.
			if (row is WelriTec.Documents.StructureDocumentTagRow) {
				sdtRow = row as WelriTec.Documents.StructureDocumentTagRow;
				xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 19), ClipboardData.DecryptString("", 19));
				WriteSdtProperties2(sdtRow.SDTProperties);
				if (sdtRow.BreakCharacterFormat != null) {
					xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 19), ClipboardData.DecryptString("", 19));
					WriteCharacterFormat3(sdtRow.BreakCharacterFormat);
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 19), ClipboardData.DecryptString("", 19));
				WriteRow(sdtRow, isInsertRevision, isDeleteRevision);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			} else {
				WriteRow(row, isInsertRevision, isDeleteRevision);
			}
			// Runs after every row, so bookmark ids gathered while writing this row are emitted
			// before the next row starts.
			this.FlushPending();
			this.RevisionIds.Clear();
		}
	}

	/// <summary>
	/// Writes only the ids present when the call starts, since count is taken once, then clears the
	/// list; with three ids it writes indexes 0 to 2 and clears.
	/// </summary>
	private void FlushPending() {
		int index = 0;
		int count = this.BookmarkIds.Count;
		while (this.BookmarkIds.Count > 0) {
			while (index < count) {
				this.WriteBookmarkId(this.BookmarkIds[index]);
				index++;
			}
			this.BookmarkIds.Clear();
		}
	}

	private void WriteRow(WelriTec.TableRow row, bool isInsertRevision, bool isDeleteRevision) {
		xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 19), ClipboardData.DecryptString("", 19));
		WriteTableRow2(row);
		this.WriteCells(row.Cells);
		xmlWriter.WriteEndElement();
	}

	private void WriteCells(WelriTec.Collections.CellCollection cells) {
		WelriTec.Documents.StructureDocumentTagCell sdtCell;
		foreach (WelriTec.TableCell cell in cells) {
			// Tag cells fall through to the wrapper code below; plain cells are written directly
			// and the loop moves on.
			if (cell is WelriTec.Documents.StructureDocumentTagCell) {
				sdtCell = cell as WelriTec.Documents.StructureDocumentTagCell;
				xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 7), ClipboardData.DecryptString("", 7));
				WriteSdtProperties2(sdtCell.SDTProperties);
			} else {
				this.WriteCell(cell);
				continue;
			}
			if (sdtCell.BreakCharacterFormat != null) {
				xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 7), ClipboardData.DecryptString("", 7));
				WriteCharacterFormat3(sdtCell.BreakCharacterFormat);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", 7), ClipboardData.DecryptString("", 7));
			WriteCell(sdtCell);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteCell(WelriTec.TableCell cell) {
		const int key = 7;
		int index = 0;
		WelriTec.Documents.Paragraph paragraph;
		WelriTec.BodyRegion region = null;
		xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
		WriteCellFormat(cell.CellFormat);
		if (cell.Items.Count > 0) {
			while (index < cell.Items.Count) {
				region = cell.Items[index];
				if (region is WelriTec.Documents.Paragraph) {
					// Only the cell's last item, when it is a paragraph with its own sprms, has
					// the cell's character format merged into its break format before it is
					// written.
					if (index == cell.Items.Count - 1) {
						paragraph = region as WelriTec.Documents.Paragraph;
						if (paragraph.BreakCharacterFormat.Sprms != null) {
							this.WriteCharacterFormatChanges(paragraph.BreakCharacterFormat, cell.CharacterFormat);
						}
					}
				}
				this.WriteRegion(region, false);
				index++;
			}
			// When the last item is a table, an extra empty element is emitted after it.
			if (cell.Items.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table) {
				xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
				xmlWriter.WriteEndElement();
			}
		} else {
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteAttributeString(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteEndElement();
			WriteCharacterFormat3(cell.CharacterFormat);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing: for each sprm in baseFormat whose raw-value key is absent from format, it
	/// appends that sprm to format's list, changing format. If base holds keys A and B and format
	/// holds A, only B is added. Either collection being null ends the call with no change.
	/// </summary>
	private void WriteCharacterFormatChanges(WelriTec.Formatting.CharacterFormat format, WelriTec.Formatting.CharacterFormat baseFormat) {
		int index = 0;
		int count = 0;
		SprmCollection target = format.Sprms;
		SprmCollection source = baseFormat.Sprms;
		WordSprm sprm = null;
		if (source == null)
			return;
		if (target == null)
			return;
		count = source.GetCount();
		while (index < count) {
			sprm = source.GetByIndex(index);
			if (target[sprm.GetRawValue()] == null) {
				target.GetInnerList().Add(sprm);
			}
			index++;
		}
	}

	private void WriteCellFormat(WelriTec.Formatting.CellFormat format) {
		// Assumes the format belongs to a TableCell with an owner row and table; otherwise the
		// cast or the member reads fail.
		WelriTec.TableCell cell = format.OwnerBase as WelriTec.TableCell;
		var tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		var rowFormat = cell.OwnerRow.RowFormat;
		const int key = 4;
		System.Xml.XmlReader reader = null;
		xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
		WriteCellProperties(cell);
		WriteCellWidth(cell);
		WriteCell2(cell);
		WriteCellMerge(format);
		xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
		this.WriteBorders(format.Borders, 8);
		xmlWriter.WriteEndElement();
		WriteCellAppearance(cell, tableFormat, rowFormat);
		// isFixedLayout is set before recursing on TrackCellFormat, so the nested call skips this
		// block and the revision is written one level deep only; it is reset afterwards.
		if (cell.FormatRevision != null && !isFixedLayout) {
			this.isFixedLayout = true;
			WriteDocumentAuthor(ClipboardData.DecryptString("", key));
			WriteCellFormat(cell.TrackCellFormat);
			xmlWriter.WriteEndElement();
			this.isFixedLayout = false;
		}
		WriteXmlProperties((WelriTec.Formatting.FormatBase)format);
		// Each stored extra XML fragment is copied through unchanged unless its root local name
		// matches the one excluded name.
		if (format.XmlProps2010.Count > 0) {
			for (int i = 0; i < format.XmlProps2010.Count; i++) {
				reader = CreateXmlReader(format.XmlProps2010[i]);
				if (reader.LocalName != ClipboardData.DecryptString("", key)) {
					xmlWriter.WriteNode(reader, false);
				}
			}
		}
		if (!format.TextWrap) {
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteAttributeString(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteEndElement();
		}
		// Paddings are written only when they differ from the table's.
		if (!format.SamePaddingsAsTable) {
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			WritePaddings(format.Paddings);
			xmlWriter.WriteEndElement();
		}
		WriteTextDirection(format);
		if (format.FitText) {
			xmlWriter.WriteStartElement(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteAttributeString(ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key), ClipboardData.DecryptString("", key));
			xmlWriter.WriteEndElement();
		}
		WriteVerticalAlignment(format.VerticalAlignment);
		xmlWriter.WriteEndElement();
	}
	#endregion Methods 
}
