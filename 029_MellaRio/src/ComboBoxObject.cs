/*
 * Parses, edits and writes back the list-control sub-record of a drawing object, covering combo
 * boxes and other object types. ParseBits reads these fields in order: an optional formula block,
 * the item count and offset, then, if data remains, the flags, the extra word, a linkage entry for
 * combo boxes and one selection byte per item. The properties pack the lock, checkable, selection
 * and combo-type settings into bit fields of flags. WriteBody writes the same fields in the same
 * order and stops after the offset when hasSelection is set, as the parser does for short data.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

[CLSCompliant(false)]
internal partial class ComboBoxObject : ObjSubRecord, ICloneable
{
	public byte[] RawData
	{
		get
		{
			return rawData;
		}
		set
		{
			rawData = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			// Reads bit 3 of byte 10 of the raw copy, so rawData must hold at least 11 bytes.
			return BiffRecordRaw.GetBit(rawData, 10, 3);
		}
		set
		{
			BiffRecordRaw.SetBitInVar(ref rawData[10], value, 3);
		}
	}

	public int ItemCount
	{
		get
		{
			return itemCount;
		}
		set
		{
			// Resizes an existing selection array and keeps the first min(old, new) flags, so
			// shrinking from 5 to 3 items keeps flags 0 to 2. BlockCopy counts bytes, which works
			// here because each bool takes one byte.
			if (selectedItems != null && itemCount != value)
			{
				bool[] array = selectedItems;
				selectedItems = new bool[value];
				Buffer.BlockCopy(array, 0, selectedItems, 0, Math.Min(array.Length, value));
			}
			itemCount = value;
		}
	}

	public Ptg[] Formulas
	{
		get
		{
			return formulas;
		}
		set
		{
			formulas = value;
		}
	}

	public int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public int Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	public int Extra
	{
		get
		{
			return extra;
		}
		set
		{
			extra = value;
		}
	}

	public StringRecordEntry Linkage
	{
		get
		{
			return linkage;
		}
	}

	public bool IsLocked
	{
		get
		{
			return (flags & 1) != 0;
		}
		set
		{
			flags = ((!value) ? (flags & -2) : (flags | 1));
		}
	}

	public ExcelComboType ComboType
	{
		get
		{
			if (!IsLocked)
			{
				return ExcelComboType.Regular;
			}
			// The combo type lives in bits 8 to 15 of flags and counts only while bit 0 is set.
			// For example, flags 0x0101 gives type 1.
			return (ExcelComboType)((flags & 0xFF00) >> 8);
		}
		set
		{
			int num = (int)value << 8;
			// -65281 is ~0xFF00, so this clears the old type before the new one is ORed in. Bit 0
			// is then set for any type other than Regular.
			flags &= -65281;
			flags |= num;
			IsLocked = value != ExcelComboType.Regular;
		}
	}

	public bool IsCheckable
	{
		get
		{
			return (flags & 8) != 0;
		}
		set
		{
			if (value)
			{
				flags |= 8;
			}
			else
			{
				flags &= -9;
			}
		}
	}

	public ExcelListSelectionType SelectionType
	{
		get
		{
			return (ExcelListSelectionType)((flags & 0x30) >> 4);
		}
		set
		{
			if (value == SelectionType)
			{
				return;
			}
			int num = (int)value << 4;
			// -49 is ~0x30 and clears bits 4 to 5. Changing the mode drops the selection: Single
			// keeps no array, and the other modes start with every item unselected.
			flags &= -49;
			flags |= num;
			if (value == ExcelListSelectionType.Single)
			{
				selectedItems = null;
			}
			else
			{
				selectedItems = new bool[ItemCount];
			}
		}
	}

	public bool AllowsMultipleSelection
	{
		get
		{
			return SelectionType != ExcelListSelectionType.Single;
		}
	}

	static ComboBoxObject()
	{
		defaultBytes = new byte[16]
		{
			0, 0, 8, 0, 4, 0, 1, 3, 0, 0,
			2, 0, 20, 0, 162, 0
		};
	}

	public ComboBoxObject()
		: base(TObjSubRecordType.ftLbsData)
	{
		linkage = new StringRecordEntry();
		objectType = TObjType.otComboBox;
	}

	public ComboBoxObject(TObjSubRecordType _recordType, ushort _baseDataLength, byte[] _data)
		: base(_recordType, _baseDataLength, _data)
	{
		linkage = new StringRecordEntry();
		objectType = TObjType.otComboBox;
	}

	public ComboBoxObject(TObjSubRecordType _recordType, ushort _baseDataLength, byte[] _data, TObjType _objectType)
		: base(_recordType)
	{
		linkage = new StringRecordEntry();
		// The type passed in replaces this default and decides whether ParseBits reads a linkage
		// entry.
		objectType = TObjType.otComboBox;
		DataSize = _baseDataLength;
		objectType = _objectType;
		ParseBits(_data);
	}

	protected override void ParseBits(byte[] _data)
	{
		rawData = (byte[])_data.Clone();
		int position = 0;
		// formulaSize counts the 2-byte token length, the 4 bytes that are skipped and the tokens,
		// plus any padding byte.
		int formulaSize = BitConverter.ToInt16(_data, position);
		position += 2;
		if (formulaSize > 0)
		{
			int length = BitConverter.ToInt16(_data, position);
			position += 2;
			BitConverter.ToInt32(_data, position);
			position += 4;
			if (length < 0 || length > _data.Length - position)
			{
				throw new ArgumentOutOfRangeException("_data", "Formula length exceeds record data.");
			}
			byte[] array = new byte[length];
			Buffer.BlockCopy(rawData, position, array, 0, length);
			formulas = FormulaUtil.ReadTokens(new ByteArrayDataProvider(array), length, ExcelVersion.Version97to2003);
			// Jumps past any padding byte. For 7 token bytes, 2 + 4 + 7 = 13 is padded to 14, so
			// the item count starts at 16.
			position = formulaSize + 2;
		}
		itemCount = BitConverter.ToInt16(_data, position);
		position += 2;
		offset = BitConverter.ToInt16(_data, position);
		position += 2;
		// The data ends after the offset, so the record has no flags, linkage or selection. The
		// flag makes WriteBody stop at the same point.
		if (position >= _data.Length)
		{
			hasSelection = true;
			return;
		}
		flags = BitConverter.ToInt16(_data, position);
		position += 2;
		extra = BitConverter.ToInt16(_data, position);
		position += 2;
		if (objectType == TObjType.otComboBox)
		{
			position = linkage.Read(new ByteArrayDataProvider(_data), position);
		}
		if (AllowsMultipleSelection)
		{
			position = ReadSelection(_data, position);
		}
	}

	private int ReadSelection(byte[] _data, int iOffset)
	{
		selectedItems = new bool[Math.Max(itemCount, 0)];
		// Reads one byte per item, and any nonzero byte means selected. If the data runs out
		// first, the remaining items stay unselected. A negative count gives an empty array.
		for (int i = 0; i < itemCount && iOffset < _data.Length; i++)
		{
			selectedItems[i] = _data[iOffset] != 0;
			iOffset++;
		}
		return iOffset;
	}

	public override object Clone()
	{
		// Copies the arrays and the linkage so that editing the clone cannot change this object.
		ComboBoxObject obj = (ComboBoxObject)base.Clone();
		obj.rawData = ArrayCloner.CloneByteArray(rawData);
		obj.formulas = ArrayCloner.ClonePtgArray(formulas);
		obj.linkage = linkage.Clone();
		obj.selectedItems = ArrayCloner.CloneBoolArray(selectedItems);
		return obj;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		int num2 = DataValidationRecord.GetPtgsSize(formulas, ExcelVersion.Version97to2003, false);
		if (num2 % 2 != 0)
		{
			num2++;
		}
		if (num2 > 0)
		{
			num2 += 8;
		}
		if (!hasSelection)
		{
			num2 += 6;
		}
		num2 += 8;
		if (objectType == TObjType.otComboBox)
		{
			num2 += linkage.GetByteCount();
		}
		if (selectedItems != null)
		{
			num2 += selectedItems.Length;
		}
		return num2;
	}

	public override void WriteBody(DataProvider _doc, int iOffset)
	{
		byte[] array = (formulas != null) ? FormulaUtil.ToBytes(formulas, ExcelVersion.Version97to2003) : new byte[0];
		int length = array.Length;
		// Writes the same formula layout the parser reads. An odd size is padded with one byte of
		// 240, so the item count starts at an even offset.
		int formulaSize = (length > 0) ? (length + 2 + 4) : 0;
		bool needsPadding = formulaSize % 2 != 0;
		if (needsPadding)
		{
			formulaSize++;
		}
		_doc.WriteInt16(iOffset, (short)formulaSize);
		iOffset += 2;
		if (length > 0)
		{
			_doc.WriteInt16(iOffset, (short)length);
			iOffset += 2;
			_doc.WriteInt32(iOffset, 0);
			iOffset += 4;
			_doc.WriteBytes(iOffset, array);
			iOffset += length;
			if (needsPadding)
			{
				_doc.WriteByte(iOffset, 240);
				iOffset++;
			}
		}
		_doc.WriteInt16(iOffset, (short)itemCount);
		iOffset += 2;
		_doc.WriteInt16(iOffset, (short)offset);
		iOffset += 2;
		if (hasSelection)
		{
			return;
		}
		_doc.WriteInt16(iOffset, (short)flags);
		iOffset += 2;
		_doc.WriteInt16(iOffset, (short)extra);
		iOffset += 2;
		if (objectType == TObjType.otComboBox)
		{
			// The linkage's second index is kept equal to the item count, and auto-filter combos
			// get 2 as the first index.
			linkage.SecondIndex = (short)itemCount;
			if (ComboType == ExcelComboType.AutoFilter)
			{
				linkage.FirstIndex = 2;
			}
			linkage.Write(_doc, iOffset);
		}
		if (selectedItems != null)
		{
			iOffset = WriteSelection(_doc, iOffset);
		}
	}

	private int WriteSelection(DataProvider _doc, int iOffset)
	{
		for (int i = 0; i < selectedItems.Length; i++)
		{
			int value = (selectedItems[i] ? 1 : 0);
			_doc.WriteByte(iOffset, (byte)value);
			iOffset++;
		}
		return iOffset;
	}
}
