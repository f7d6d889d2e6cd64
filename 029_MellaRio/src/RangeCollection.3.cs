/*
 * Keeps an ordered list of Hyperlink4 entries, each tied to a rectangular CellRange5, and keeps
 * those rectangles in step with sheet edits. Entries come in through AddArea, CreateArea and their
 * wrappers, which turn a first cell plus counts into inclusive last indices, or through
 * LoadFromBinary, which parses a byte record and then calls CreateArea. The shift and edit methods
 * move or grow stored rectangles when columns or rows change, and delete entries reported as
 * removed. DeleteRange and RemoveAllRanges also reset a cell format on each covered cell, but only
 * when the owner given to the constructor is a WorkbookContext.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Items are written straight to InnerList, so the CollectionBase OnInsert and OnRemove hooks are
/// not run.
/// </summary>
internal class RangeCollection : System.Collections.CollectionBase {
	/// <summary>
	/// Used only when it is a WorkbookContext, to reach the cells that the delete methods reset.
	/// </summary>
	private object owner;

	internal RangeCollection(object owner) {
		this.owner = owner;
	}

	/// <summary>
	/// Returns null for any other owner, which turns the cell-resetting steps of the delete methods
	/// into no-ops.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal WorkbookContext GetSheet() { if (owner is WorkbookContext) { return (WorkbookContext)owner; } return null; }

	/// <summary>
	/// Counts become inclusive bounds, so firstColumn 2 with columnCount 3 gives lastColumn 4. The
	/// entry is appended, so the returned index is Count - 1.
	/// </summary>
	public int AddArea(int firstColumn, int firstRow, int columnCount, int rowCount, string address) {
		NameValidator.adjs(firstColumn, firstRow, firstColumn + columnCount - 1, firstRow + rowCount - 1);
		// The lower-cased copy is used only for the prefix tests; the original casing is what gets
		// stored.
		string lower = address.ToLower();
		CellRange5 range = default(CellRange5); range.firstColumn = firstColumn; range.firstRow = firstRow; range.lastColumn = firstColumn + columnCount - 1; range.lastRow = firstRow + rowCount - 1;
		Hyperlink4 reference = new Hyperlink4(this, range); reference.LoadAddress(address);
		// An address that starts with none of the tested prefixes marks the entry external.
		if (!lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))) {
			reference.IsExternal(true);
			// The length check keeps address[1] in bounds before testing it for ':'.
			if (address.Length > 2 && address[1] == ':') {
				reference.IsVisible(true);
			}
		}
		// For this prefix, the stored sheet name has another string put in front of the original
		// address.
		if (lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))) {
			reference.SheetName(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) + address);
		} else {
			reference.SheetName(address);
		}
		InnerList.Add(reference);
		return Count - 1;
	}

	/// <summary>
	/// Same rectangle setup as CreateArea, but the entry is always marked external, and IsVisible
	/// is set when the second character is ':'.
	/// </summary>
	private int CreateExternalArea(int firstColumn, int firstRow, int columnCount, int rowCount, string address) {
		NameValidator.adjs(firstColumn, firstRow, firstColumn + columnCount - 1, firstRow + rowCount - 1);
		CellRange5 range = default(CellRange5); range.firstColumn = firstColumn; range.firstRow = firstRow; range.lastColumn = firstColumn + columnCount - 1; range.lastRow = firstRow + rowCount - 1;
		Hyperlink4 reference = new Hyperlink4(this, range); reference.SheetName(address); reference.StoreAddress(address);
		reference.IsExternal(true);
		if (address.Length > 2 && address[1] == ':') {
			reference.IsVisible(true);
		}
		InnerList.Add(reference);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Called by LoadFromBinary. Addresses matching none of the prefixes go to CreateExternalArea;
	/// the rest get a plain entry with the address passed to both SheetName and StoreAddress.
	/// </summary>
	internal int CreateArea(int firstColumn, int firstRow, int columnCount, int rowCount, string address) {
		NameValidator.adjs(firstColumn, firstRow, firstColumn + columnCount - 1, firstRow + rowCount - 1);
		string lower = address.ToLower();
		if (!lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))
			&& !lower.StartsWith(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16))) {
			return CreateExternalArea(firstColumn, firstRow, columnCount, rowCount, address);
		}
		CellRange5 range = default(CellRange5); range.firstColumn = firstColumn; range.firstRow = firstRow; range.lastColumn = firstColumn + columnCount - 1; range.lastRow = firstRow + rowCount - 1;
		Hyperlink4 reference = new Hyperlink4(this, range); reference.SheetName(address); reference.StoreAddress(address);
		InnerList.Add(reference);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// DateConverter.anfe splits the cell name into two integers, used as first column and first
	/// row.
	/// </summary>
	public int AddRange(string cellName, int columnCount, int rowCount, string address) {
		int first; int second; DateConverter.anfe(cellName, out first, out second); return AddArea(first, second, columnCount, rowCount, address);
	}

	/// <summary>
	/// Both corners are inclusive, so columns 1 through 3 give a count of 3. Null or empty text and
	/// qualifier leave those values as AddArea set them.
	/// </summary>
	public int AddRangeSpan(string startCell, string endCell, string address, string text, string qualifier) {
		int num; int num2; DateConverter.anfe(startCell, out num, out num2);
		int num3; int num4; DateConverter.anfe(endCell, out num3, out num4);
		int index = AddArea(num, num2, num3 - num + 1, num4 - num2 + 1, address);
		Hyperlink4 reference = this[index];
		if (text != null && text != "") { reference.Address(text); }
		if (qualifier != null && qualifier != "") { reference.Qualifier(qualifier); }
		return index;
	}

	/// <summary>
	/// Appends with no range setup or validation.
	/// </summary>
	internal int Add(Hyperlink4 reference) { InnerList.Add(reference); return InnerList.Count - 1; }

	public Hyperlink4 this[int index] {
		get { return (Hyperlink4)InnerList[index]; }
	}

	/// <summary>
	/// Removes the entry only; unlike DeleteRange it leaves cell formats alone.
	/// </summary>
	internal void RemoveRangeAt(int index) { InnerList.RemoveAt(index); }

	/// <summary>
	/// The entry is removed first, then each cell in its range, where a row and cell are found,
	/// gets a null CellFormat7 through llj.
	/// </summary>
	public void DeleteRange(int index) {
		Hyperlink4 reference = (Hyperlink4)InnerList[index]; InnerList.RemoveAt(index);
		WorkbookContext sheet = GetSheet();
		if (sheet != null) {
			CellRange5 range = reference.Position();
			RowCollection5 rows = sheet.ardu().xkp();
			for (int i = range.firstColumn; i <= range.lastColumn; i++) {
				Row2 row = rows.atjc(i, true, false);
				if (row != null) {
					for (int j = range.firstRow; j <= range.lastRow; j++) {
						EvaluationContext2 cell = row.arkf(j);
						if (cell != null) {
							cell.llj((CellFormat7)null);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// If the owner is not a WorkbookContext the loop stops at once, but the list is still cleared
	/// afterwards.
	/// </summary>
	public void RemoveAllRanges() {
		int index = 0;
		while (index < Count) {
			Hyperlink4 reference = (Hyperlink4)InnerList[index];
			WorkbookContext sheet = GetSheet();
			if (sheet == null) {
				break;
			}
			CellRange5 range = reference.Position();
			RowCollection5 rows = sheet.ardu().xkp();
			for (int i = range.firstColumn; i <= range.lastColumn; i++) {
				Row2 row = rows.atjc(i, true, false);
				if (row != null) {
					for (int j = range.firstRow; j <= range.lastRow; j++) {
						EvaluationContext2 cell = row.arkf(j);
						if (cell != null) {
							cell.llj((CellFormat7)null);
						}
					}
				}
			}
			index++;
		}
		InnerList.Clear();
	}

	/// <summary>
	/// Appends a fresh copy of each source entry after the existing ones; nothing is cleared first.
	/// </summary>
	internal void CopyFrom(RangeCollection source) {
		for (int i = 0; i < source.InnerList.Count; i++) {
			Hyperlink4 original = (Hyperlink4)source.InnerList[i];
			Hyperlink4 copy = new Hyperlink4(); copy.CopyFrom(original); InnerList.Add(copy);
		}
	}

	/// <summary>
	/// On removal, DeleteRange(i--) deletes the current entry and steps i back, so the loop
	/// revisits the same index, which now holds the next entry; the deleted entry's cells also lose
	/// their format.
	/// </summary>
	internal void ShiftRangesHorizontally(int index, int count) {
		for (int i = 0; i < InnerList.Count; i++) {
			Hyperlink4 reference = this[i];
			CellRange5 range = reference.Position();
			bool removed = false;
			range = RangeMerger.lsl(range, index, count, ref removed);
			if (!removed) {
				reference.Position(range);
			} else {
				DeleteRange(i--);
			}
		}
	}

	/// <summary>
	/// Mirrors ShiftRangesHorizontally, using RangeMerger.lsk instead of lsl.
	/// </summary>
	internal void ShiftRangesVertically(int index, int count) {
		for (int i = 0; i < InnerList.Count; i++) {
			Hyperlink4 reference = this[i];
			CellRange5 range = reference.Position();
			bool removed = false;
			range = RangeMerger.lsk(range, index, count, ref removed);
			if (!removed) {
				reference.Position(range);
			} else {
				DeleteRange(i--);
			}
		}
	}

	/// <summary>
	/// Any kind other than Column or Row does nothing.
	/// </summary>
	internal void ApplyRangeEdit(CellRange5 area, int count, ChangeKind2 kind) {
		switch (kind) {
			case ChangeKind2.Column: ShiftForColumnChange(area, count); break;
			case ChangeKind2.Row: ShiftForRowChange(area, count); break;
		}
	}

	/// <summary>
	/// Only entries whose row span lies inside area's row span are touched. Example with
	/// area.firstColumn 5 and count 2: columns 3..6 grow to 3..8, while 7..9 move to 9..11.
	/// </summary>
	private void ShiftForColumnChange(CellRange5 area, int count) {
		for (int i = 0; i < InnerList.Count; i++) {
			Hyperlink4 reference = this[i];
			CellRange5 range = reference.Position();
			if (area.firstRow > range.firstRow || area.lastRow < range.lastRow) {
				continue;
			}
			if (area.firstColumn > range.firstColumn) {
				// A range ending before area.firstColumn is written back unchanged.
				if (area.firstColumn <= range.lastColumn) {
					range.lastColumn = range.lastColumn + count;
				}
			} else {
				range.firstColumn = range.firstColumn + count;
				range.lastColumn = range.lastColumn + count;
			}
			reference.Position(range);
		}
	}

	/// <summary>
	/// Same rules with rows and columns swapped, except a range ending before area.firstRow is
	/// skipped. Example: area.firstRow 10, count -1 turns rows 8..12 into 8..11.
	/// </summary>
	private void ShiftForRowChange(CellRange5 area, int count) {
		for (int i = 0; i < InnerList.Count; i++) {
			Hyperlink4 reference = this[i];
			CellRange5 range = reference.Position();
			if (area.firstColumn > range.firstColumn || area.lastColumn < range.lastColumn) {
				continue;
			}
			if (area.firstRow > range.firstRow) {
				if (area.firstRow > range.lastRow) {
					continue;
				}
				range.lastRow = range.lastRow + count;
			} else {
				range.firstRow = range.firstRow + count;
				range.lastRow = range.lastRow + count;
			}
			reference.Position(range);
		}
	}

	/// <summary>
	/// A non-null result from RangeMerger.lsk is unboxed, and its offset from sourceArea's corner
	/// is reapplied at targetArea's corner: sourceArea at column 2 row 5, result at column 4 row 6,
	/// and targetArea at column 10 row 20 give a new entry at column 12 row 21.
	/// </summary>
	internal void CopyRangesFromTemplate(RangeCollection source, CellRange5 sourceArea, CellRange5 targetArea) {
		// The count is read once, so if source is this collection, entries added by the loop are
		// not revisited.
		int num = source.Count;
		int j = 0;
		while (j < num) {
			Hyperlink4 original = source[j];
			object obj = RangeMerger.lsk(original.Position(), sourceArea);
			if (obj != null) {
				CellRange5 range = (CellRange5)obj;
				int columnOffset = range.firstColumn - sourceArea.firstColumn;
				int rowOffset = range.firstRow - sourceArea.firstRow;
				int firstColumn = targetArea.firstColumn + columnOffset;
				int firstRow = targetArea.firstRow + rowOffset;
				// AddArea runs the prefix tests again on the copied sheet name.
				int index = AddArea(firstColumn, firstRow, range.lastColumn - range.firstColumn + 1, range.lastRow - range.firstRow + 1, original.SheetName());
				if (original.Address() != null) {
					this[index].Address(original.Address());
				}
				if (original.Qualifier() != null) {
					this[index].Qualifier(original.Qualifier());
				}
			}
			j++;
		}
	}

	/// <summary>
	/// Copies only the rows of each entry inside sourceStart..sourceStart+count-1, keeping columns.
	/// Example: sourceStart 10, count 5, targetStart 30 turn an entry on rows 8..12 into a copy on
	/// rows 30..32.
	/// </summary>
	internal void CopyRangesInArea(RangeCollection source, int sourceStart, int targetStart, int count) {
		int sourceEnd = sourceStart + count - 1; int num = source.Count;
		for (int i = 0; i < num; i++) {
			Hyperlink4 original = source[i];
			CellRange5 range = original.Position();
			int start = (sourceStart > range.firstRow) ? sourceStart : range.firstRow;
			int end = (sourceEnd < range.lastRow) ? sourceEnd : range.lastRow;
			if (start <= end) {
				int offset = start - sourceStart;
				CellRange5 target = default(CellRange5); target.firstColumn = range.firstColumn; target.lastColumn = range.lastColumn; target.firstRow = targetStart + offset; target.lastRow = target.firstRow + end - start;
				Hyperlink4 copy = new Hyperlink4(this, target); copy.CopyTextFrom(original);
				Add(copy);
			}
		}
	}

	/// <summary>
	/// Optional parts follow a four-byte flag block at offset 28; each present part advances offset
	/// past itself so later parts are read from the right place.
	/// </summary>
	internal void LoadFromBinary(byte[] data) {
		// Columns are 16-bit values at offsets 0 and 2; rows are single bytes at offsets 4 and 6.
		int firstColumn = BitConverter.ToUInt16(data, 0);
		int lastColumn = BitConverter.ToUInt16(data, 2);
		int firstRow = data[4];
		int lastRow = data[6];
		// Swapped so firstRow never exceeds lastRow; columns get no such swap.
		if (lastRow < firstRow) {
			int swap = lastRow;
			lastRow = firstRow;
			firstRow = swap;
		}
		string displayText = null;
		int offset = 28; byte[] flags = new byte[4];
		Array.Copy(data, offset, flags, 0, 4); offset = offset + 4;
		// A character count that includes a terminator: length 5 reads 8 bytes of UTF-16 text and
		// skips 10.
		if ((flags[0] & 0x10) != 0) {
			int length = BitConverter.ToInt32(data, offset); offset = offset + 4;
			int byteCount = length * 2 - 2;
			displayText = Encoding.Unicode.GetString(data, offset, byteCount);
			offset = offset + (byteCount + 2);
		}
		// This counted string is skipped, not read.
		if ((flags[0] & 0x80) != 0) {
			int length = BitConverter.ToInt32(data, offset);
			offset = offset + (4 + length * 2);
		}
		string target = "";
		if ((flags[0] & 1) != 0) {
			bool isUnicode = (flags[1] & 1) != 0;
			bool parsed = false;
			if (!isUnicode) {
				// Otherwise 16 bytes are skipped before reading a counted string.
				if (data[offset] == 3 && data[offset + 1] == 3) {
					target = ReadFileMoniker(data, ref offset);
					parsed = true;
				} else {
					offset += 16;
				}
			}
			if (!parsed) {
				int length = BitConverter.ToInt32(data, offset);
				offset = offset + 4;
				// Length 10 reads 8 bytes, or 18 in the Unicode case.
				int byteCount = length - 2;
				if (isUnicode) {
					byteCount += length;
				}
				target = Encoding.Unicode.GetString(data, offset, byteCount);
				// The target is cut at its first NUL character.
				int end = target.IndexOf('\0');
				if (end != -1) {
					target = target.Substring(0, end);
				}
				offset = offset + (byteCount + 2);
			}
			// The location string is appended only when its declared size fits inside data.
			if ((flags[0] & 8) != 0) {
				int length = BitConverter.ToInt32(data, offset);
				if (4 + length * 2 + offset <= data.Length) {
					offset = offset + 4;
					string location = Encoding.Unicode.GetString(data, offset, (length - 1) * 2);
					target = target + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8) + location;
				}
			}
		} else if (offset < data.Length) {
			// Without flag bit 1, a counted UTF-16 string is read if bytes remain.
			int length = BitConverter.ToInt32(data, offset);
			offset = offset + 4;
			int byteCount = length * 2 - 2;
			target = Encoding.Unicode.GetString(data, offset, byteCount);
		}
		// The same prefix tests in CreateArea decide whether the parsed target becomes external.
		int index = CreateArea(firstColumn, firstRow, lastColumn - firstColumn + 1, lastRow - firstRow + 1, target);
		if (displayText != null && displayText != "") {
			this[index].StoreAddress(displayText);
		}
	}

	/// <summary>
	/// Advances offset by reference, so LoadFromBinary resumes after everything read here.
	/// </summary>
	private string ReadFileMoniker(byte[] data, ref int offset) {
		offset += 16;
		// Each unit of this 16-bit count puts one more copy of a fixed string in front of the
		// path.
		int parentCount = BitConverter.ToInt16(data, offset);
		offset += 2;
		int length = BitConverter.ToInt32(data, offset);
		offset += 4;
		// Decoded with Encoding.Default over length - 1 bytes.
		string path = Encoding.Default.GetString(data, offset, length - 1);
		if (parentCount > 0) {
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < parentCount; i++) {
				stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			}
			path = stringBuilder.ToString() + path;
		}
		// A non-zero size after the next 24 bytes means a Unicode path follows, which replaces the
		// path above and its prefixes.
		offset += length + 24;
		int extraSize = BitConverter.ToInt32(data, offset);
		if (extraSize != 0) {
			int unicodeLength = BitConverter.ToInt32(data, offset + 4);
			path = Encoding.Unicode.GetString(data, offset + 10, unicodeLength);
		}
		// Skips the size field and its block whether or not it was read.
		offset += 4 + extraSize;
		return path;
	}
}
