/*
 * Holds the cursor and token-size table shared by parsers of a raw formula token array: currIdx
 * moves through data up to length, and subclasses supply loading and the range, row and text
 * parsing. SkipFormulaToken moves past one token based on its code, and ReadNameReference decodes
 * and consumes name tokens. The Is… tests classify the token at the cursor without moving it. Many
 * codes come in groups 0x20 apart, such as 0x23, 0x43 and 0x63, and each group is handled the same
 * way.
 */
using System;

internal abstract class FormulaParserBase
{
	protected int currIdx;
	protected int length;
	protected int recordOffset;
	protected byte[] data;

	public abstract void Load(byte[] buffer, int offset, int count);

	public abstract CellRange3 ParseRange(FormulaEvaluationCell cell);

	public abstract IRangeFormatter[][] GetRows();

	public abstract string GetFormulaText();

	#region properties
	public int GetPosition()
	{
		return currIdx;
	}
	public void SetPosition(int currIdx)
	{
		this.currIdx = currIdx;
	}

	public int GetRecordOffset()
	{
		return recordOffset;
	}
	public void SetRecordOffset(int recordIdx)
	{
		this.recordOffset = recordIdx;
	}

	public bool HasMoreData()
	{
		// Compares against length rather than data.Length.
		return currIdx < length;
	}
	#endregion

	/// <summary>
	/// Each step includes the code byte itself; for example, 0x1E moves 3 bytes and 0x1F moves 9.
	/// Bounds are not checked, so the caller must first confirm HasMoreData and that the whole
	/// token is present.
	/// </summary>
	public virtual bool SkipFormulaToken()
	{
		switch (data[currIdx])
		{
			case 0x03:
			case 0x04:
			case 0x05:
			case 0x06:
			case 0x07:
			case 0x08:
			case 0x09:
			case 0x0A:
			case 0x0B:
			case 0x0C:
			case 0x0D:
			case 0x0E:
			case 0x0F:
			case 0x10:
			case 0x11:
			case 0x12:
			case 0x13:
			case 0x14:
			case 0x15:
			case 0x16:
				currIdx++;
				break;

			case 0x18:
				// The step depends on the next byte: 14 when it is 0x19, otherwise 6.
				if (data[currIdx + 1] == 0x19) {
				currIdx += 14;
				break;
				}
				currIdx += 6;
				break;

			case 0x19:
				if (data[currIdx + 1] == 0x04) {
				// The 16-bit count after the two code bytes sets the size, so a count of 3 skips
				// 3*2+6 = 12 bytes.
				currIdx += BitConverter.ToUInt16(data, currIdx + 2) * 2 + 6;
				break;
				}
				currIdx += 4;
				break;

			case 0x1C:
			case 0x1D:
				currIdx += 2;
				break;

			case 0x1E:
				currIdx += 3;
				break;

			case 0x1F:
				currIdx += 9;
				break;

			case 0x21:
			case 0x41:
			case 0x61:
				currIdx += 3;
				break;

			case 0x22:
			case 0x42:
			case 0x62:
				currIdx += 4;
				break;

			case 0x23:
			case 0x43:
			case 0x63:
				currIdx += 5;
				break;

			case 0x26:
			case 0x27:
			case 0x28:
			case 0x46:
			case 0x47:
			case 0x48:
			case 0x66:
			case 0x67:
			case 0x68:
				currIdx += 7;
				break;

			case 0x29:
			case 0x49:
			case 0x69:
				currIdx += 3;
				break;

			case 0x2E:
			case 0x2F:
			case 0x4E:
			case 0x4F:
			case 0x6E:
			case 0x6F:
				currIdx += 3;
				break;

			case 0x39:
			case 0x59:
			case 0x79:
				currIdx += 7;
				break;

			default:
				ErrorLog.LogMessage("Unknown record: 0x" + data[currIdx]);
				// An unknown code ends parsing, because moving the cursor to length makes
				// HasMoreData return false.
				currIdx = length;
				return false;
		}
		return true;
	}

	public DefinedNameReference ReadNameReference(Workbook2 book)
	{
		WorkbookContext foreSheet;
		int produceIdx;
		switch (data[currIdx])
		{
			case 0x23:
			case 0x43:
			case 0x63:
				// The stored index starts at 1, so a stored 1 selects the first defined name.
				int idx = BitConverter.ToUInt16(data, currIdx + 1) - 1;
				CellRecord nameRecord = book.Sheets().GetNames().GetByIndex(idx);
				// The steps of 5 and 7 match the sizes SkipFormulaToken uses for these codes,
				// which keeps the two methods in step.
				currIdx += 5;
				return new DefinedNameReference(nameRecord, -1);

			case 0x39:
			case 0x59:
			case 0x79:
				int prevSheetIdx = BitConverter.ToUInt16(data, currIdx + 1);
				produceIdx = BitConverter.ToUInt16(data, currIdx + 3) - 1;
				currIdx += 7;
				foreSheet = book.Sheets();
				int sheetIdx = foreSheet.GetExternSheets().GetBookIndex(prevSheetIdx);
				Hyperlink3 externBook = null;
				if (foreSheet.GetExternalBooks() != null && sheetIdx < foreSheet.GetExternalBooks().Count)
				{
				    externBook = foreSheet.GetExternalBooks().GetItem(sheetIdx);
				    // A file-link book is dropped, so the lookup falls back to the workbook's own
				    // names at the same index.
				    if (externBook.IsFileLink())
				        externBook = null;
				}
				if (externBook != null)
				    return new DefinedNameReference((CellRecord3)externBook.Entries()[produceIdx], prevSheetIdx);
				else
				    return new DefinedNameReference(foreSheet.GetNames().GetByIndex(produceIdx), prevSheetIdx);
		}
		// Any other code returns null and leaves the cursor where it was.
		return null;
	}

	public bool IsReferenceToken()
	{
		switch (data[currIdx])
		{
			case 0x24:
			case 0x2C:
			case 0x3A:
			case 0x3C:
			case 0x44:
			case 0x4C:
			case 0x5A:
			case 0x5C:
			case 0x64:
			case 0x6C:
			case 0x7A:
			case 0x7C:
				return true;
		}
		return false;
	}

	public bool IsAreaToken()
	{
		switch (data[currIdx])
		{
			case 0x25:
			case 0x2D:
			case 0x3B:
			case 0x3D:
			case 0x45:
			case 0x4D:
			case 0x5B:
			case 0x5D:
			case 0x65:
			case 0x6D:
			case 0x7B:
			case 0x7D:
				return true;
		}
		return false;
	}

	public bool IsNameToken()
	{
		// True for exactly the codes that ReadNameReference decodes.
		switch (data[currIdx])
		{
			case 0x23:
			case 0x39:
			case 0x43:
			case 0x59:
			case 0x63:
			case 0x79:
				return true;
		}
		return false;
	}

	protected FormulaParserBase()
	{
	}
}
