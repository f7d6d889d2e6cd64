using MellaRio.Core.Converter.Spreadsheet;

using System.Collections;
using System;

internal class FormulaRecord3 : PacketBase
{
	private short headerLength;
	private FormulaTable formulaTable;
	private RecordWriter sheetWriter;

	public FormulaRecord3()
	{
		SetCode((short)2150);
		headerLength = 14;
	}

#if MELLARIO_HFPICTURE_B
	// Out: the drawing group PivotCacheBuffer (a Workbook2 repeat of the built ChunkSet) is out; no built file calls
	// this (the built HFPicture writer is FragmentedFrame.ConfigureFragments(WorkbookContext, ChunkSet)).
	internal void InitializeFormulas(Workbook2 workbook, PivotCacheBuffer buffer)
	{
		formulaTable = new FormulaTable(workbook, headerLength);
		formulaTable.Load(buffer);
	}
#endif

	internal void WriteFormulas(BinaryStreamWriter writer)
	{
		int length;
		if (formulaTable.offsets == null)
		{
			length = formulaTable.GetLength();
		}
		else
		{
			length = (int)formulaTable.offsets[0];
		}
		writer.Write(GetCode());
		writer.Write((short)(length + headerLength));
		byte[] header = new byte[headerLength];
		header[0] = (byte)0x66;
		header[1] = (byte)0x8;
		header[12] = (byte)0x2;
		writer.Write(header);
		writer.Write(formulaTable.GetData(), length);
		ArrayList chunks = formulaTable.GetChunks();
		if (chunks == null)
		{
			return;
		}
		header[12] = 6;
		for (int i = 0; i < chunks.Count; i++)
		{
			byte[] chunk = (byte[])chunks[i];
			if (i + 1 < formulaTable.offsets.Count)
			{
				length = (int)formulaTable.offsets[i + 1];
			}
			else
			{
				length = chunk.Length;
			}
			writer.Write(GetCode());
			writer.Write((short)(length + headerLength));
			writer.Write(header);
			writer.Write(chunk, length);
		}
	}

	internal void InitializeSheetObject(CellBuffer buffer)
	{
		sheetWriter = new RecordWriter();
		sheetWriter.Load(buffer);
	}

	internal void WriteSheetObject(BinaryStreamWriter writer)
	{
		writer.Write(GetCode());
		writer.Write((short)(sheetWriter.length + headerLength));
		byte[] header = new byte[headerLength];
		header[0] = (byte)0x66;
		header[1] = (byte)0x8;
		header[12] = (byte)0x1;
		writer.Write(header);
		writer.Write(sheetWriter.GetData());
	}
}
