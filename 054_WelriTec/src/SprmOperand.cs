// Written from its callers (ParagraphProperties2's tab properties, SprmWriter's tab reader/writer): the tab-change operand of [MS-DOC]
// sprmPChgTabsPapx (PChgTabsPapxOperand: PChgTabsDel, PChgTabsAdd) and sprmPChgTabs (PChgTabsOperand: PChgTabsDelClose, PChgTabsAdd),
// over the operand bytes as PropertyCollection keeps them (without the cb byte).
internal class SprmOperand
{
	// sprmPChgTabs: its deleted positions are followed by as many close tolerances (rgdxaClose).
	private const int PChgTabsCode = 50709;

	private short[] tabPositions;

	private TabStopSettings[] tabSettings;

	private short[] deletedPositions;

	private short[] closeTolerances;

	/// <summary>
	/// An operand adding that many tab stops (positions and settings filled by the caller) and deleting none.
	/// </summary>
	internal SprmOperand(byte tabCount)
	{
		tabPositions = new short[tabCount];
		tabSettings = new TabStopSettings[tabCount];
	}

	internal SprmOperand(PropertyCollection sprms, int code)
		: this(sprms.GetBytes(code), code)
	{
	}

	internal SprmOperand(WordSprm sprm)
		: this(sprm.GetOperandBytes(), sprm.GetRawValue())
	{
	}

	private SprmOperand(byte[] data, int code)
	{
		int offset = 0;
		if (data != null && offset < data.Length)
		{
			int deleted = data[offset++];
			if (deleted > 0)
			{
				deletedPositions = ReadShorts(data, ref offset, deleted);
				if (code == PChgTabsCode)
				{
					closeTolerances = ReadShorts(data, ref offset, deleted);
				}
			}
		}
		int added = data != null && offset < data.Length ? data[offset++] : 0;
		tabPositions = ReadShorts(data, ref offset, added);
		tabSettings = new TabStopSettings[added];
		for (int i = 0; i < added; i++)
		{
			tabSettings[i] = new TabStopSettings(offset < data.Length ? data[offset++] : (byte)0);
		}
	}

	private static short[] ReadShorts(byte[] data, ref int offset, int count)
	{
		short[] values = new short[count];
		for (int i = 0; i < count && offset + 1 < data.Length; i++)
		{
			values[i] = System.BitConverter.ToInt16(data, offset);
			offset += 2;
		}
		return values;
	}

	/// <summary>
	/// The number of tab stops added (cTabs of PChgTabsAdd).
	/// </summary>
	internal int TabCount()
	{
		return tabPositions.Length;
	}

	/// <summary>
	/// The positions of the added tab stops in twips (rgdxaAdd).
	/// </summary>
	internal short[] TabPositions()
	{
		return tabPositions;
	}

	/// <summary>
	/// The kind and leader of each added tab stop (rgtbdAdd).
	/// </summary>
	internal TabStopSettings[] TabSettings()
	{
		return tabSettings;
	}

	/// <summary>
	/// The positions of the tab stops deleted (rgdxaDel), null when none.
	/// </summary>
	internal short[] DeletedPositions()
	{
		return deletedPositions;
	}

	internal void SetDeletedPositions(short[] value)
	{
		deletedPositions = value;
		closeTolerances = null;
	}

	/// <summary>
	/// Stores the operand under the sprm code in the collection.
	/// </summary>
	internal void SaveTo(PropertyCollection sprms, int code)
	{
		int deleted = deletedPositions != null ? deletedPositions.Length : 0;
		int added = tabPositions.Length;
		bool withClose = code == PChgTabsCode;
		byte[] data = new byte[1 + deleted * (withClose ? 4 : 2) + 1 + added * 3];
		int offset = 0;
		data[offset++] = (byte)deleted;
		offset = WriteShorts(data, offset, deletedPositions, deleted);
		if (withClose)
		{
			offset = WriteShorts(data, offset, closeTolerances, deleted);
		}
		data[offset++] = (byte)added;
		offset = WriteShorts(data, offset, tabPositions, added);
		for (int i = 0; i < added; i++)
		{
			data[offset++] = tabSettings[i] != null ? tabSettings[i].ToByte() : (byte)0;
		}
		sprms.SetValue(code, data);
	}

	private static int WriteShorts(byte[] data, int offset, short[] values, int count)
	{
		for (int i = 0; i < count; i++)
		{
			short value = values != null && i < values.Length ? values[i] : (short)0;
			data[offset++] = (byte)value;
			data[offset++] = (byte)(value >> 8);
		}
		return offset;
	}
}
