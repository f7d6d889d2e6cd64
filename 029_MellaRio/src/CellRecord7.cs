using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecord7
{
	#region [Field]

	private TableColumns m_rows;
	private string m_name;
	internal XmlColumnProperties formula;
	internal int columnIndex;
	private string m_caption;
	private int m_index;
	private CellKind4 m_kind;
	private string m_tag;
	private bool m_bFlagged;
	private string m_alias;
	private bool m_bAliasMarked;
	internal byte[] payload;
	internal byte[] buffer;
	internal int bufferLength;
	internal string keyText;
	internal string valueText;
	private string m_note;
	private string m_title;
	internal int[] slots = new int[] { -1, -1, -1 };
	internal CellFormat7 leftRecord;
	internal MellaRio.Core.Spreadsheet.Collections.RecordCollection3 leftList;
	internal CellFormat7 primaryRecord;
	internal MellaRio.Core.Spreadsheet.Collections.RecordCollection3 rightList;
	internal CellFormat7 secondaryRecord;
	internal MellaRio.Core.Spreadsheet.Collections.RecordCollection3 secondaryList;
	internal int rowCount;
	internal int ordinal = -1;
	internal uint stamp;
	private int m_level = -1;

	#endregion

	#region [Methods]

	internal bool IsReady()
	{
		return m_rows.Table().HasAutoFilter();
	}

	internal CellRecord7(TableColumns rows, string strName, int iIndex)
	{
		m_name = strName;
		m_rows = rows;
		m_index = iIndex;
	}

	internal CellRecord7(TableColumns rows)
	{
		m_rows = rows;
	}

	/// <summary>
	/// Copies the settings of another column into this one.
	/// </summary>
	/// <param name="other">Column to copy from</param>
	internal void CopyFrom(CellRecord7 other)
	{
		m_rows.Table().Tables().Owner().jsn();

		m_name = other.m_name;
		m_index = other.m_index;
		valueText = other.valueText;
		keyText = other.keyText;
		m_kind = other.m_kind;
		m_alias = other.m_alias;
		m_bAliasMarked = other.m_bAliasMarked;
		m_bFlagged = other.m_bFlagged;
		m_tag = other.m_tag;
		m_title = other.m_title;
		m_note = other.m_note;

		for (int i = 0; i < other.slots.Length; i++)
		{
			slots[i] = other.slots[i];
			if (other.slots[i] == -1)
			{
				continue;
			}
			if (ReferenceEquals(GetWorkbook(), other.GetWorkbook()))
			{
				continue;
			}
			slots[i] = GetWorkbook().DifferentialFormats().IndexOfOrAdd(other.GetWorkbook().DifferentialFormats()[i]);
		}
	}

	private Workbook2 GetWorkbook()
	{
		return m_rows.Table().Tables().Owner().jsn();
	}

	public string GetName()
	{
		return m_name;
	}

	/// <summary>
	/// Sets the column name and writes it into the header cell.
	/// </summary>
	/// <param name="value">New name</param>
	public void SetName(string value)
	{
		m_name = value;
		CellContext context = m_rows.Table();
		if (context.ShowHeaderRow())
		{
			SheetDataWriter writer = context.Tables().Owner().jsq();
			writer.GetCellAtWithFlag(context.FirstRow(), GetAbsoluteIndex(), false).ParseAndSetText(value);
		}
	}

	internal void SetText(string value)
	{
		m_name = value;
	}

	internal void SetCaption(string value)
	{
		m_caption = value;
	}

	internal int GetIndex()
	{
		return m_index;
	}

	internal void SetIndex(int value)
	{
		m_index = value;
	}

	internal int GetAbsoluteIndex()
	{
		return m_rows.Table().FirstColumn() + GetIndex();
	}

	public CellKind4 GetKind()
	{
		return m_kind;
	}

	/// <summary>
	/// Sets the totals function and writes the matching formula into the totals cell.
	/// </summary>
	/// <param name="value">Totals function</param>
	public void SetKind(CellKind4 value)
	{
		if (m_kind == value)
		{
			return;
		}
		CellContext context = m_rows.Table();
		m_kind = value;
		if (!context.ShowTotalsRow())
		{
			return;
		}
		SheetDataWriter writer = context.Tables().Owner().jsq();
		Cell3 cell = writer.GetCellAtWithFlag(context.LastRow(), GetAbsoluteIndex(), false);
		if (value == CellKind4.None)
		{
			cell.SetObject(null);
			return;
		}
		cell.SetText(BuildFormula(value));
	}

	internal void ReplaceKind(CellKind4 value)
	{
		m_kind = value;
	}

	internal void Touch(int iFirst, int iSecond)
	{
	}

	private string BuildFormula(CellKind4 kind)
	{
		StringBuilder builder = new StringBuilder(RecordTableEnumerator.b("", 4));
		int code = GetFunctionCode(kind);
		builder.Append(code);
		builder.Append(RecordTableEnumerator.b("", 4));
		CellRange6 range = m_rows.Table().DataRange();
		string text = DateConverter.asia(range.Bounds.FirstX, GetAbsoluteIndex());
		builder.Append(text);
		builder.Append(RecordTableEnumerator.b("", 4));
		text = DateConverter.asia(range.Bounds.LastX, GetAbsoluteIndex());
		builder.Append(text);
		builder.Append(RecordTableEnumerator.b("", 4));
		return builder.ToString();
	}

	private int GetFunctionCode(CellKind4 kind)
	{
		switch (kind)
		{
			case CellKind4.Average:
				return 101;
			case CellKind4.Count:
				return 103;
			case CellKind4.CountNums:
				return 102;
			case CellKind4.Max:
				return 104;
			case CellKind4.Min:
				return 105;
			case CellKind4.Sum:
				return 109;
			case CellKind4.StdDev:
				return 107;
			case CellKind4.Var:
				return 110;
			default:
				return 109;
		}
	}

	public CellRange6 GetRange()
	{
		CellContext context = m_rows.Table();
		context.FirstColumn();
		GetIndex();
		context.FirstRow();
		context.LastRow();
		return null;
	}

	internal void SetTagged(string value, bool bFlagged)
	{
		m_bFlagged = bFlagged;
		m_tag = value;
	}

	internal bool IsFlagged()
	{
		return m_bFlagged;
	}

	internal string GetTag()
	{
		return m_tag;
	}

	internal void SetAlias(string value, bool bMarked)
	{
		m_bAliasMarked = bMarked;
		m_alias = value;
	}

	internal bool IsAliasMarked()
	{
		return m_bAliasMarked;
	}

	internal string GetAlias()
	{
		return m_alias;
	}

	internal string GetNote()
	{
		return m_note;
	}

	internal void SetNote(string value)
	{
		m_note = value;
	}

	internal string GetTitle()
	{
		return m_title;
	}

	internal void SetTitle(string value)
	{
		m_title = value;
	}

#if MELLARIO_SHEETSHAPE_UNUSED // the property list of the cell format SheetShape (out, reached by nothing built); called by no file
	internal MellaRio.Core.Spreadsheet.Collections.RecordCollection3 GetRecordList(SheetShape shape)
	{
		if (shape == null)
		{
			return null;
		}
		MellaRio.Core.Spreadsheet.Collections.RecordCollection3 list = new MellaRio.Core.Spreadsheet.Collections.RecordCollection3();
		list.PopulateFrom(shape);
		if (list.Count < 1)
		{
			list = null;
		}
		return list;
	}
#endif

	internal CellFormat7 GetPrimaryRecord()
	{
		if (primaryRecord == null)
		{
			primaryRecord = new CellFormat7(GetWorkbook());
			primaryRecord.Flags(0);
		}
		return primaryRecord;
	}

	internal CellFormat7 GetSecondaryRecord()
	{
		if (secondaryRecord == null)
		{
			secondaryRecord = new CellFormat7(GetWorkbook());
			secondaryRecord.Flags(0);
		}
		return secondaryRecord;
	}

	internal int GetLevel()
	{
		return m_level;
	}

	internal void SetLevel(int value)
	{
		m_level = value;
	}

	#endregion
}
