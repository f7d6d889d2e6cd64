/*
 * FormulaRecord2 is a drawing object of shape kind 18 that holds an encoded formula naming a range
 * and a set of selected offsets into that range's columns. Formula text goes in through
 * SetFormulaText2, which tries a codec, then a name lookup, then a fallback encoder.
 * GetFormulaText2 decodes it back. GetSpanLength parses the range width, which bounds the
 * selection. ResetColumnIndexes and ToggleColumnIndex keep the selection and mirror it into a
 * linked cell. GetCellRanges resolves the selected offsets to cells, possibly on another sheet.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class FormulaRecord2 : DrawingObject
{
	/// <summary>
	/// A null value means no range: GetSpanLength then returns 0 and GetCellRanges returns null.
	/// </summary>
	private byte[] encodedFormula;

	/// <summary>
	/// Holds boxed ushort offsets from the range's first column, and every reader unboxes them as
	/// ushort. Null and empty both mean nothing is selected.
	/// </summary>
	private ArrayList columnIndexes;

	private bool isShared;

	/// <summary>
	/// With style 1, ResetColumnIndexes keeps the linked cell's own value. With any non-zero style,
	/// ToggleColumnIndex can add to an existing selection.
	/// </summary>
	private AnchorKind referenceStyle;

	private int sheetIndex;

	private int rowOffset;

	private int columnOffset;

	private int formatVersion = 1;

	private int bufferCapacity = 8;

	internal FormulaRecord2(ShapeCollection shapes)
		: base(shapes, (ShapeKind)18, shapes)
	{
	}

	internal byte[] GetEncodedFormula()
	{
		return encodedFormula;
	}

	internal void SetEncodedFormula(byte[] value)
	{
		encodedFormula = value;
	}

	/// <summary>
	/// Decodes the stored bytes and drops one leading '=', so "=A1:A3" comes back as "A1:A3".
	/// </summary>
	public string GetFormulaText2()
	{
		if (encodedFormula == null)
		{
			return null;
		}
		string text = GetColumnInfo().rfp().EncodeSegment(0, encodedFormula.Length, encodedFormula, 0, 0, false);
		if (text != null && text != "" && text[0] == '=')
		{
			return text.Substring(1);
		}
		return text;
	}

	public void SetFormulaText2(string formula)
	{
		// An empty string is treated like null and clears the formula.
		if (formula == "")
		{
			formula = null;
		}
		if (formula != null)
		{
			bool handled;
			byte[] array;
			try
			{
				// When the codec reports the text as handled, its bytes are stored unchanged.
				array = CodecSelector.ReadSecurePayload(GetColumnInfo(), GetSheetLayout().jxq(), formula, false, true, false, out handled);
				if (handled)
				{
					encodedFormula = array;
					return;
				}
				// Otherwise the text is looked up as a name, and index -1 means no match, which
				// clears the formula.
				int[] nameInfo = GetColumnInfo().rft().ouo(GetSheetLayout().jxq(), formula, false, false);
				int nameIndex = nameInfo[1];
				if (nameIndex == -1)
				{
					encodedFormula = null;
					return;
				}
				// Builds a five-byte token with lead byte 35. The next two bytes receive nameIndex
				// + 1, so index 4 writes 5, and the last two bytes stay zero.
				array = new byte[5]
				{
					35,
					0,
					0,
					0,
					0
				};
				Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, array, 1, 2);
				encodedFormula = array;
			}
			catch
			{
				// Any exception from either attempt falls back to encoding a fixed prefix joined
				// to the formula text.
				encodedFormula = GetColumnInfo().rhn().EncodeFormulaText(RecordTableEnumerator.b("╴⏶╸►╸⏼╾■⍀▼⎾▿⍀⏶┺▴⌀┾▿╺⍀▼⎾▿⍀⎼╷▿╸╿▷▻╸⏾▾⏾╷", 10) + formula, 0, 0, (GridlineMode)0, (OperandKind)0, false, false);
			}
			return;
		}
		encodedFormula = null;
	}

	internal RangeBounds ParseFormula()
	{
		bool found = false;
		return FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), encodedFormula, 0, 0, 0, out found);
	}

	/// <summary>
	/// The range width in columns is inclusive, so FirstX 2 and LastX 6 give 5.
	/// </summary>
	public int GetSpanLength()
	{
		if (encodedFormula == null)
		{
			return 0;
		}
		RangeBounds bounds = ParseFormula();
		return bounds.LastX - bounds.FirstX + 1;
	}

	public int GetFirstColumnIndex()
	{
		if (columnIndexes == null)
		{
			return -1;
		}
		if (columnIndexes.Count == 0)
		{
			return -1;
		}
		return (ushort)columnIndexes[0];
	}

	/// <summary>
	/// Updates the linked cell named by GetImageData2, then replaces the selection with the single
	/// index, or clears it for -1. With style 1, the cell's integer is clamped to the span, and
	/// other value kinds become 0. Otherwise the cell gets index + 1 clamped to the span, or is
	/// emptied for a negative index.
	/// </summary>
	public void ResetColumnIndexes(int index)
	{
		if (GetImageData2() != null)
		{
			byte[] linkData = GetImageData2();
			bool found = false;
			RangeBounds bounds = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), linkData, 0, 0, 0, out found);
			if (found)
			{
				Cell cell = GetSheetLayout().jvi().GetCellFlagged(bounds.FirstX, bounds.FirstY, false);
				if (referenceStyle == (AnchorKind)1)
				{
					if (cell.ValueKind() == (ValueKind8)4)
					{
						int value = cell.ToInt32Checked();
						int span = GetSpanLength();
						if (value > span)
						{
							value = span;
						}
						cell.SetInteger(value);
					}
					else
					{
						cell.SetInteger(0);
					}
				}
				else if (index < 0)
				{
					cell.ParseAndSetText(null);
				}
				else
				{
					int value = index + 1;
					int span = GetSpanLength();
					if (value > span)
					{
						value = span;
					}
					cell.SetInteger(value);
				}
			}
		}
		if (index == -1)
		{
			columnIndexes = null;
			return;
		}
		// Out-of-range indexes throw only after the linked cell has already been written.
		if (index < 0 || index > 65535)
		{
			throw new ArgumentException(RecordTableEnumerator.b("╴⏶╸►╸⏼╾■⍀▼⎾▿⍀⏶┺▴⌀┾▿╺⍀▼⎾▿⍀⎼╷▿╸╿▷▻╸⏾▾⏾╷", 13));
		}
		if (columnIndexes == null)
		{
			columnIndexes = new ArrayList();
		}
		// The existing list is reused, so a list obtained earlier from GetColumnIndexes sees the
		// change.
		columnIndexes.Clear();
		columnIndexes.Add((ushort)index);
	}

	/// <summary>
	/// Sets the selection without touching the linked cell and without a range check, always
	/// allocating a new list.
	/// </summary>
	internal void SetColumnIndex(int index)
	{
		if (index == -1)
		{
			columnIndexes = null;
			return;
		}
		columnIndexes = new ArrayList();
		columnIndexes.Add((ushort)index);
	}

	/// <summary>
	/// The index must lie inside the span. If the style is non-zero and something is already
	/// selected, the index is added or removed in place without duplicates. Otherwise the selection
	/// collapses to this index or is cleared.
	/// </summary>
	public void ToggleColumnIndex(int index, bool selected)
	{
		if (index < 0 || index >= GetSpanLength())
		{
			throw new ArgumentException(RecordTableEnumerator.b("╴⏶╸►╸⏼╾■⍀▼⎾▿⍀⏶┺▴⌀┾▿╺⍀▼⎾▿⍀⎼╷▿╸╿▷▻╸⏾▾⏾╷", 16));
		}
		if (GetReferenceStyle() != 0 && columnIndexes != null && columnIndexes.Count != 0)
		{
			bool found = false;
			for (int i = 0; i < columnIndexes.Count; i++)
			{
				if ((ushort)columnIndexes[i] == index)
				{
					found = true;
					if (!selected)
					{
						columnIndexes.RemoveAt(i);
					}
					break;
				}
			}
			if (selected && !found)
			{
				columnIndexes.Add((ushort)index);
			}
			return;
		}
		if (!selected)
		{
			ResetColumnIndexes(-1);
			return;
		}
		ResetColumnIndexes(index);
	}

	public bool ContainsColumnIndex(int index)
	{
		if (columnIndexes == null || columnIndexes.Count == 0)
		{
			return false;
		}
		foreach (ushort item in columnIndexes)
		{
			if (item == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps each offset to the cell at FirstX + offset on the range's first row, so FirstX 3 with
	/// offsets 0 and 2 gives columns 3 and 5.
	/// </summary>
	internal Cell[] GetCellRanges()
	{
		if (encodedFormula == null || columnIndexes == null || columnIndexes.Count == 0)
		{
			return null;
		}
		ArrayList cells = new ArrayList();
		Allocator sheet = GetSheetLayout().jvi();
		bool found = false;
		RangeBounds bounds = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), encodedFormula, 0, 0, 0, out found);
		// A code other than -1 moves the lookup to another sheet, and a resolved position outside
		// the collection yields null.
		int sheetCode = SerializerDispatch.ReadTypeCode(GetColumnInfo(), encodedFormula, 0);
		if (sheetCode != -1)
		{
			int position = GetColumnInfo().rgr().kma(sheetCode);
			if (position < 0 || position >= GetColumnInfo().Count)
			{
				return null;
			}
			sheet = GetColumnInfo().rgm(position).jvi();
		}
		foreach (ushort item in columnIndexes)
		{
			cells.Add(sheet.GetCellFlagged(bounds.FirstX + item, bounds.FirstY, false));
		}
		Cell[] result = new Cell[cells.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (Cell)cells[i];
		}
		return result;
	}

	internal ArrayList GetColumnIndexes()
	{
		return columnIndexes;
	}

	internal void SetColumnIndexes(ArrayList value)
	{
		columnIndexes = value;
	}

	public bool IsShared()
	{
		return isShared;
	}

	public void SetIsShared(bool value)
	{
		isShared = value;
	}

	public AnchorKind GetReferenceStyle()
	{
		return referenceStyle;
	}

	public void SetReferenceStyle(AnchorKind value)
	{
		referenceStyle = value;
	}

	internal int GetSheetIndex()
	{
		return sheetIndex;
	}

	internal void SetSheetIndex(int value)
	{
		sheetIndex = value;
	}

	internal int GetRowOffset2()
	{
		return rowOffset;
	}

	internal void SetRowOffset2(int value)
	{
		rowOffset = value;
	}

	internal int GetColumnOffset2()
	{
		return columnOffset;
	}

	internal void SetColumnOffset2(int value)
	{
		columnOffset = value;
	}

	internal int GetFormatVersion()
	{
		return formatVersion;
	}

	internal void SetFormatVersion(int value)
	{
		formatVersion = value;
	}

	public int GetBufferCapacity()
	{
		return bufferCapacity;
	}

	public void SetBufferCapacity(int value)
	{
		bufferCapacity = value;
	}

	/// <summary>
	/// Converts the formula bytes from the source's context into this one and copies the selection
	/// into a new list, so the two objects never share it. The sheet index, the offsets, the format
	/// version and the buffer capacity are not copied.
	/// </summary>
	internal void CopyFrom(FormulaRecord2 source, PropertyBag properties)
	{
		base.CopyFrom(source, properties);
		referenceStyle = source.referenceStyle;
		isShared = source.isShared;
		encodedFormula = CellFormulaCodec.ConvertBytesBetweenVersions(source.GetColumnInfo(), GetColumnInfo(), source.encodedFormula, 0, 0, 0);
		if (source.columnIndexes != null)
		{
			columnIndexes = new ArrayList();
			foreach (ushort item in source.columnIndexes)
			{
				columnIndexes.Add(item);
			}
		}
		else
		{
			columnIndexes = null;
		}
	}
}
