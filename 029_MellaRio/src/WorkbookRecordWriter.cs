/*
 * Wraps one inner record at a time in an envelope record 2129. Each Write method builds a specific
 * record, fills it and passes it to WriteRecord, which replaces data, so only the most recent
 * call's content is kept. WriteFileHeader and WriteEmptyRecord instead set fixed 12-byte bodies
 * directly.
 */
using System;
internal class WorkbookRecordWriter : PacketBase
{
	internal WorkbookRecordWriter()
	{
		SetRecordType((short)2129);
	}

	internal void WriteFormulaRecord(FontFormat font, RecordContext context)
	{
		StringCellRecord record = new StringCellRecord();
		record.BuildRecord(font, context);
		WriteRecord(record);
	}

	internal void WriteIndexRecord(ColumnBounds bounds)
	{
		DimensionsRecord2 record = new DimensionsRecord2();
		record.WriteDimensions(bounds);
		WriteRecord(record);
	}

	internal void WriteStyleRecord(CellProperties properties, ShapeFormat2 format, RecordContext context)
	{
		NameRecord2 record = new NameRecord2(context);
		record.Apply(properties, format);
		WriteRecord(record);
	}

	internal void WriteFileHeader()
	{
		SetSize(12);
		data = new byte[12]
		{
			81, 8, 0, 0, 51, 16, 0, 0, 0, 0,
			0, 0
		};
	}

	internal void WriteFontRecord(ShapeFormat2 format)
	{
		LabelRecord record = new LabelRecord(false);
		record.SetFormat(format);
		WriteRecord(record);
	}

	internal bool WriteRecordIfPresent(FontFormat font, int index)
	{
		// A non-null font's index overrides the index argument. If the index is then -1, nothing
		// is written and false is returned.
		if (font != null)
		{
			index = font.FontIndex();
		}
		if (index == -1)
		{
			return false;
		}
		IndexRecord record = new IndexRecord(index);
		WriteRecord(record);
		return true;
	}

	internal void WriteRawBytes(byte[] bytes)
	{
		PrintRecord record = new PrintRecord();
		record.SetData(bytes);
		WriteRecord(record);
	}

	internal void WriteStringRecord(RecordContext context, string text)
	{
		UnicodeStringRecord2 record = new UnicodeStringRecord2(context, text);
		WriteRecord(record);
	}

	internal void WriteBooleanRecord(bool flag, LayerState state)
	{
		FlagRecord2 record;
		// The flag selects FlagRecord2 code 3 for true and 2 for false before the state updates
		// it.
		if (flag)
		{
			record = new FlagRecord2(3);
		}
		else
		{
			record = new FlagRecord2(2);
		}
		record.UpdateFlags(state);
		WriteRecord(record);
	}

	internal void WriteSheetRecord(StyleSource2 style, RecordContext context, ColorPalette2 palette)
	{
		TextRecord record = new TextRecord(context, palette);
		record.SetStyle(style, false);
		WriteRecord(record);
	}

	internal void WriteRangeRecord(Animator animator, RecordContext context, ColorPalette2 palette)
	{
		DataRecord record = new DataRecord(context, palette);
		record.SetSource(animator);
		WriteRecord(record);
	}

	internal void WriteRangeWithFlags(Animator animator, ColorPalette2 palette, BinaryStreamWriter writer)
	{
		// Nothing is written, and data keeps its previous content, when the animator is null, has
		// no series, or has a series of kind 0. SetWriter runs only after a write.
		if (animator == null)
		{
			return;
		}
		if (!animator.HasSeries())
		{
			return;
		}
		if ((int)animator.GetSeries().GetKind() == 0)
		{
			return;
		}
		SeriesRecord record = new SeriesRecord();
		record.SetSeries(animator.GetSeries());
		WriteRecord(record);
		SetWriter(writer);
	}

	internal void WriteEndRecord()
	{
		ErrorRecord record = new ErrorRecord();
		record.SetValue(12, 0, 0);
		WriteRecord(record);
	}

	internal void WriteEmptyRecord()
	{
		SetSize(12);
		data = new byte[12]
		{
			81, 8, 0, 0, 52, 16, 0, 0, 0, 0,
			0, 0
		};
	}

	private void WriteRecord(PacketBase record)
	{
		// Envelope layout: bytes 81 and 8, the inner type at 4, the inner size at 6 and the inner
		// payload from 8. Inner bodies under 4 bytes still get a 12-byte envelope; for example,
		// size 2 gives 12 bytes with two zero pad bytes, while size 10 gives 18.
		if (record.GetSize() < 4)
		{
			SetSize(12);
		}
		else
		{
			SetSize((short)(8 + record.GetSize()));
		}
		data = new byte[GetSize()];
		data[0] = 81;
		data[1] = 8;
		System.Array.Copy(System.BitConverter.GetBytes(record.GetRecordType()), 0, data, 4, 2);
		System.Array.Copy(System.BitConverter.GetBytes(record.GetSize()), 0, data, 6, 2);
		System.Array.Copy(record.GetData(), 0, data, 8, record.GetSize());
	}
}
