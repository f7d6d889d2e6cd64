using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder3
{
	// Out: this rendering over WorkbookContext repeats the built FormulaDecoder3.BuildOffsetMap (over Workbook2): its
	// fields (names forwarded in a FormulaDecoder3 partial among the written files; sheetSource = currentCell), BuildOffsetMap, Reset = ResetState,
	// IsInitialized = IsMapBuilt and the constructor. Only AppendSheetName (the defined-name token) has no twin there.
#if FORMULADECODER3_WORKBOOKCONTEXT
	private int formulaVersion;

	private Hashtable externalNames;

	private StringBuilder formulaText;

	private WorkbookContext workbook;

	private Cell sheetSource;

	private int startIndex;

	private int endIndex;

	internal void BuildOffsetMap()
	{
		formulaVersion = 1;
		externalNames = new Hashtable();
		int skipped = 0;
		for (int i = 0; i < workbook.rgg().Count; i++)
		{
			Hyperlink3 link = workbook.rgg().ahio(i);
			if (link.IsFileLink())
			{
				skipped++;
				continue;
			}
			if ((int)link.Kind() == 0)
			{
				if (link.BaseAddress() == null || link.BaseAddress().Trim() == "")
				{
					skipped++;
					continue;
				}
			}
			externalNames.Add(i, i + 1 - skipped);
		}
	}

	internal void Reset()
	{
		formulaVersion = 0;
		externalNames = null;
	}

	private bool IsInitialized()
	{
		return formulaVersion == 1;
	}

	internal FormulaDecoder3(WorkbookContext lstRecord)
	{
		formulaText = new StringBuilder();
		workbook = lstRecord;
	}
#endif

	private void AppendSheetName(StringBuilder sb, byte[] data, int iOffset)
	{
		string b;
		int index = BitConverter.ToUInt16(data, iOffset) - 1;
		CellRecord record = workbook.rft().ouq(index);
		if ((b = record.Text()) != null && b == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
		{
			formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			return;
		}
		sb.Append(record.Text());
	}

	// Out: repeats of FormulaDecoder3.BuildOffsetMap DecodeRecord (Cell3 = Cell) and DecodeRecordAt.
#if FORMULADECODER3_WORKBOOKCONTEXT
	internal string DecodeFormula(Cell cell)
	{
		sheetSource = cell;
		int num2 = 2;
		byte[] array = cell.RawData();
		if (array[num2] == 1 && array[0] == 5)
		{
			ushort ixti = BitConverter.ToUInt16(array, num2 + 1);
			byte ptgRefN = array[num2 + 3];
			Cell target = cell.Context().GetCell((int)ixti, (int)ptgRefN);
			if (target == null || target.Handle() == null)
			{
				return null;
			}
			return ParseFormula(-1, -1, target.Handle().abqy(), cell.Row(), cell.Column(), !target.Handle().abqx());
		}
		if (array[num2] == 2 && array[0] == 5)
		{
			ushort ixti2 = BitConverter.ToUInt16(array, num2 + 1);
			byte ptgRefN2 = array[num2 + 3];
			Cell linked = cell.Context().GetCell((int)ixti2, (int)ptgRefN2, false);
			if (linked.Link() == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			HyperlinkRecord2 link = linked.Link();
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			if (link.HasAddress())
			{
				stringBuilder.Append(link.FirstCellReference());
			}
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			if (link.HasNoAddress())
			{
				stringBuilder.Append(link.SecondCellReference());
			}
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			return stringBuilder.ToString();
		}
		return DecodeFormulaToken(-1, array, cell.Row(), cell.Column(), all: false);
	}

	internal string DecodeFormulaToken(int iExInstSlice, byte[] data, int iOffset, int iLen, bool all)
	{
		return ParseFormula(iExInstSlice, -1, data, iOffset, iLen, all);
	}
#endif
}
