[System.CLSCompliant(false)]
internal partial class ComboBoxObjRecord : ObjSubRecord, System.ICloneable
{
	public byte[] RawData()
	{
		return m_data;
	}

	public void RawData(byte[] A_0)
	{
		m_data = A_0;
	}

	public bool IsLocked()
	{
		// Reads the flag straight from m_data, the raw copy of the parsed body, rather than from
		// m_flags or any other parsed field.
		return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBit(m_data, 10, 3);
	}

	public void IsLocked(bool A_0)
	{
		MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBit(m_data, 10, A_0, 3);
	}

	public int ListItemCount()
	{
		return m_listItemCount;
	}

	public void ListItemCount(int A_0)
	{
		if (m_listItemCount == A_0)
		{
			return;
		}
		// When a selection array exists, it is resized to the new count and keeps its leading
		// entries. With 5 items, setting 3 keeps the first 3, and setting 7 keeps all 5 and adds 2
		// unselected. Buffer.BlockCopy counts bytes, and a bool is one byte, so the byte count
		// equals the element count.
		if (m_selectedItems != null)
		{
			bool[] array = m_selectedItems;
			m_selectedItems = new bool[A_0];
			System.Buffer.BlockCopy(array, 0, m_selectedItems, 0, System.Math.Min(array.Length, A_0));
		}
		m_listItemCount = A_0;
	}

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formulas()
	{
		return m_formulas;
	}

	public void Formulas(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] A_0)
	{
		m_formulas = A_0;
	}

	public int DropDownLineCount()
	{
		return m_dropDownLineCount;
	}

	public void DropDownLineCount(int A_0)
	{
		m_dropDownLineCount = A_0;
	}

	public int ComboFlags()
	{
		return m_flags;
	}

	public void ComboFlags(int A_0)
	{
		m_flags = A_0;
	}

	public int SelectionValue()
	{
		return m_selectionValue;
	}

	public void SelectionValue(int A_0)
	{
		m_selectionValue = A_0;
	}

	public SheetEntry ListSource()
	{
		return m_listSource;
	}

	public bool HasNonRegularType()
	{
		return (m_flags & 1) != 0;
	}

	public void HasNonRegularType(bool A_0)
	{
		// -2 is every bit except bit 0, so false clears only the non-regular marker.
		m_flags = ((!A_0) ? (m_flags & -2) : (m_flags | 1));
	}

	public MellaRio.ExcelComboType ComboType()
	{
		if (!HasNonRegularType())
		{
			return MellaRio.ExcelComboType.Regular;
		}
		// The type sits in bits 8–15, so flags 0x0301 give (0x0301 & 0xFF00) >> 8 = 3. If bit 0 is
		// clear, the stored byte is ignored and Regular is returned.
		return (MellaRio.ExcelComboType)((m_flags & 0xFF00) >> 8);
	}

	public void ComboType(MellaRio.ExcelComboType A_0)
	{
		int num = (int)A_0 << 8;
		// -65281 is ~0xFF00, which clears the old type byte before the new one is ORed in. Bit 0
		// is then set for any non-Regular type so ComboType reads it back.
		m_flags &= -65281;
		m_flags |= num;
		HasNonRegularType(A_0 != MellaRio.ExcelComboType.Regular);
	}

	public bool IsLinkedToCell()
	{
		return (m_flags & 8) != 0;
	}

	public void IsLinkedToCell(bool A_0)
	{
		if (A_0)
		{
			m_flags |= 8;
		}
		else
		{
			m_flags &= -9;
		}
	}

	public ExcelListSelectionType ListSelection()
	{
		// Selection mode occupies bits 4–5, so flags 0x25 give (0x25 & 0x30) >> 4 = 2.
		return (ExcelListSelectionType)((m_flags & 0x30) >> 4);
	}

	public void ListSelection(ExcelListSelectionType A_0)
	{
		if (A_0 == ListSelection())
		{
			return;
		}
		int num = (int)A_0 << 4;
		// -49 is ~0x30, which clears the old mode bits before the new ones are ORed in.
		m_flags &= -49;
		m_flags |= num;
		// Any change into a multi-select mode allocates a fresh all-false array of ListItemCount
		// entries and drops earlier selections. Single sets it to null, which makes GetStoreSize
		// and WriteBody leave out the selection bytes.
		if (A_0 != ExcelListSelectionType.Single)
		{
			m_selectedItems = new bool[ListItemCount()];
		}
		else
		{
			m_selectedItems = null;
		}
	}

	public bool AllowsMultipleSelection()
	{
		return ListSelection() != ExcelListSelectionType.Single;
	}

	public ComboBoxObjRecord()
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftLbsData)
	{
		m_listSource = new SheetEntry();
		m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
	}

	public ComboBoxObjRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType A_0, ushort A_1, byte[] A_2)
		: base(A_0, A_1, A_2)
	{
		m_listSource = new SheetEntry();
		m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
	}

	public ComboBoxObjRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType A_0, ushort A_1, byte[] A_2, MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType A_3)
		: base(A_0)
	{
		m_listSource = new SheetEntry();
		m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
		// The caller's object type replaces the combo default before ParseRecordData, because
		// ParseBits reads m_objectType to decide whether the list-source block is present.
		DataSize(A_1);
		m_objectType = A_3;
		ParseRecordData(A_2);
	}

	protected override void ParseBits(byte[] A_0)
	{
		m_data = (byte[])A_0.Clone();
		int num = 0;
		// The body starts with a 16-bit formula-block size. When that is positive, it is followed
		// by a 16-bit token byte count, four bytes that are read but not stored, and then the
		// tokens. The token count is clamped to the bytes left in the buffer.
		int num2 = System.BitConverter.ToInt16(A_0, num);
		num += 2;
		if (num2 > 0)
		{
			int num3 = System.BitConverter.ToUInt16(A_0, num);
			num += 2;
			int num4 = System.BitConverter.ToInt32(A_0, num);
			num += 4;
			if (num3 > A_0.Length - num)
			{
				num3 = A_0.Length - num;
			}
			byte[] array = new byte[num3];
			System.Buffer.BlockCopy(m_data, num, array, 0, num3);
			m_formulas = MellaRio.Core.Spreadsheet.FormulaUtil.ReadTokens(new ByteArrayDataProvider(array), num3, MellaRio.ExcelVersion.Version97to2003);
			// Jumps past the whole block, padding included, using its declared size, so a 12-byte
			// block puts the item count at offset 14.
			num = num2 + 2;
		}
		m_listItemCount = System.BitConverter.ToInt16(A_0, num);
		num += 2;
		m_dropDownLineCount = System.BitConverter.ToInt16(A_0, num);
		num += 2;
		// A body that ends after the two counts is the short form, and WriteBody stops at the same
		// point for it.
		if (num >= A_0.Length)
		{
			m_isShortForm = true;
			return;
		}
		m_flags = System.BitConverter.ToInt16(A_0, num);
		num += 2;
		m_selectionValue = System.BitConverter.ToInt16(A_0, num);
		num += 2;
		if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
		{
			num = m_listSource.ReadFrom(new ByteArrayDataProvider(A_0), num);
		}
		// Selection bytes follow only when bits 4–5 of the flags just read select a multi-select
		// mode.
		if (AllowsMultipleSelection())
		{
			num = ReadSelection(A_0, num);
		}
	}

	private int ReadSelection(byte[] A_0, int A_1)
	{
		// Each list item takes one byte, and a non-zero byte means selected. If the data ends
		// early, the remaining entries stay false and the returned offset stops at the end of the
		// buffer.
		m_selectedItems = new bool[m_listItemCount];
		int num = 0;
		while (num < m_listItemCount && A_1 < A_0.Length)
		{
			m_selectedItems[num] = A_0[A_1] != 0;
			num++;
			A_1++;
		}
		return A_1;
	}

	public override object Clone()
	{
		// The arrays and the list source are copied so the clone can be edited without affecting
		// this record.
		ComboBoxObjRecord obj = (ComboBoxObjRecord)base.Clone();
		obj.m_data = ArrayCloner.CloneByteArray(m_data);
		obj.m_formulas = ArrayCloner.ClonePtgArray(m_formulas);
		obj.m_listSource = m_listSource.Clone();
		obj.m_selectedItems = ArrayCloner.CloneBoolArray(m_selectedItems);
		return obj;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		int num = DataValidationRecord.GetPtgsSize(m_formulas, MellaRio.ExcelVersion.Version97to2003, false);
		// Token bytes are rounded up to an even count, matching the pad byte WriteBody adds after
		// an odd-length token run.
		if (num % 2 != 0)
		{
			num++;
		}
		if (num > 0)
		{
			num += 8;
		}
		if (!m_isShortForm)
		{
			num += 6;
		}
		num += 8;
		if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
		{
			num += m_listSource.GetSize();
		}
		if (m_selectedItems != null)
		{
			num += m_selectedItems.Length;
		}
		return num;
	}

	public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1)
	{
		byte[] array;
		if (m_formulas != null)
		{
			array = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formulas, MellaRio.ExcelVersion.Version97to2003);
		}
		else
		{
			array = new byte[0];
		}
		int num = array.Length;
		// The block size counts the token-count field, four reserved bytes and the tokens, rounded
		// up to even. For example, 5 token bytes give 5 + 2 + 4 = 11, padded to 12 with one
		// trailing byte of 240.
		int num2 = (num > 0) ? (num + 2 + 4) : 0;
		bool flag = num2 % 2 != 0;
		if (flag)
		{
			num2++;
		}
		A_0.WriteInt16(A_1, (short)num2);
		A_1 += 2;
		if (num > 0)
		{
			A_0.WriteInt16(A_1, (short)num);
			A_1 += 2;
			A_0.WriteInt32(A_1, 0);
			A_1 += 4;
			A_0.WriteBytes(A_1, array);
			A_1 += num;
			if (flag)
			{
				A_0.WriteByte(A_1, 240);
				A_1++;
			}
		}
		A_0.WriteInt16(A_1, (short)m_listItemCount);
		A_1 += 2;
		A_0.WriteInt16(A_1, (short)m_dropDownLineCount);
		A_1 += 2;
		// The short form ends after the two counts, mirroring how ParseBits detected it.
		if (m_isShortForm)
		{
			return;
		}
		A_0.WriteInt16(A_1, (short)m_flags);
		A_1 += 2;
		A_0.WriteInt16(A_1, (short)m_selectionValue);
		A_1 += 2;
		if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
		{
			// The list source is refreshed from the current item count before writing, and an
			// AutoFilter combo also gets a first value of 2.
			m_listSource.set_SecondValue((short)m_listItemCount);
			if (ComboType() == MellaRio.ExcelComboType.AutoFilter)
			{
				m_listSource.set_FirstValue((short)2);
			}
			m_listSource.WriteTo(A_0, A_1);
		}
		if (m_selectedItems != null)
		{
			A_1 = WriteSelection(A_0, A_1);
		}
	}

	private int WriteSelection(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1)
	{
		int num = 0;
		// Writes one byte per entry, 1 for selected and 0 otherwise, and returns the offset just
		// past the last byte.
		int num2 = m_selectedItems.Length;
		while (num < num2)
		{
			byte b = (byte)(m_selectedItems[num] ? 1 : 0);
			A_0.WriteByte(A_1, b);
			num++;
			A_1++;
		}
		return A_1;
	}

	static ComboBoxObjRecord()
	{
		s_defaultData = new byte[16]
		{
			0, 0, 8, 0, 4, 0, 1, 3, 0, 0,
			2, 0, 20, 0, 162, 0
		};
	}
}
