/*
 * Builds a binary part for one external reference in a memory stream and stores it as an entry in
 * the archive. The records go in a fixed order: a start record, a shared-string record when sheet
 * names exist, a group for each part and a block for each sheet, and then closing record 588.
 * WriteFile closes and clears the stream after writing, so each instance can produce its part only
 * once.
 */
using System;
using System.Collections;
using System.IO;

internal class MissingPartReporter
{
	#region Fields
	private ExternalReference2 reference;

	private MemoryStream stream;

	private OoxmlPackageWriter writer;
	#endregion

	#region Constructors
	internal MissingPartReporter(OoxmlPackageWriter writer, ExternalReference2 reference)
	{
		this.writer = writer;
		this.reference = reference;
		this.stream = new MemoryStream();
	}
	#endregion

	#region Methods
	internal void WriteFile(string fileName, ArchiveWriter archive)
	{
		WriteContent();
		OoxmlPackageWriter.WriteMemoryEntry(fileName, stream, archive);
		stream.Close();
		stream = null;
	}

	private void WriteContent()
	{
		BofRecord bof = new BofRecord();
		bof.Initialize(reference);
		bof.WriteTo(stream);

		// The shared-string record is skipped when there are no sheet names. WriteSheets then
		// writes nothing as well.
		if (reference.SheetNames() != null)
		{
			SharedStringTable2 sharedStrings = new SharedStringTable2(reference);
			sharedStrings.WriteTo(stream);
		}

		WriteParts();
		WriteSheets();

		BiffRecord end = new BiffRecord(588);
		end.WriteTo(stream);
	}

	private void WriteParts()
	{
		ArrayList parts = reference.Parts();
		if (parts.Count == 0)
			return;

		// Each part gets a string record, then a format record if it has a format, then a sheet
		// record, all closed by record 587.
		for (int i = 0; i < parts.Count; i++)
		{
			CellRecord4 cell = (CellRecord4)parts[i];

			UnicodeStringRecord3 text = new UnicodeStringRecord3(cell);
			text.WriteTo(stream);

			if (cell.GetFormat() != null)
			{
				XfRecord2 format = new XfRecord2(cell);
				format.WriteTo(stream);
			}

			SheetRecord3 sheet = new SheetRecord3(reference, cell);
			sheet.WriteTo(stream);

			BiffRecord end = new BiffRecord(587);
			end.WriteTo(stream);
		}
	}

	private void WriteSheets()
	{
		string[] names = reference.SheetNames();
		if (names == null || names.Length == 0)
			return;

		int count = names.Length;
		bool hasBlocks = false;
		// If no name has a block, this first pass stops the method before any record is written.
		for (int i = 0; i < count; i++)
		{
			if (reference.GetBlockByName(names[i]) != null)
			{
				hasBlocks = true;
				break;
			}
		}

		if (!hasBlocks)
			return;

		// Names without a block are skipped, but index still counts them. The flag record
		// therefore carries the position in the names array.
		for (int index = 0; index < count; index++)
		{
			SortedEntryList block = reference.GetBlockByName(names[index]);
			if (block == null)
				continue;

			bool flag = false;
			object attribute = block.Cache().GetAttribute(AttributeKind.Value);
			// The attribute must be a string when it is present, because the cast would fail
			// otherwise.
			if (attribute != null && ((string)attribute).Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
				flag = true;

			BoolFlagRecord flagRecord = new BoolFlagRecord(index, flag);
			flagRecord.WriteTo(stream);

			if (block.HasEntries())
			{
				ArrayList entries = block.Entries;
				int entryCount = entries.Count;
				for (int t = 0; t < entryCount; t++)
				{
					CellEntry2 entry = (CellEntry2)entries[t];
					// Each row record carries its row index as a 4-byte payload, and that row's
					// value records follow it.
					BiffRecord row = new BiffRecord(366, entry.RowIndex());
					row.WriteTo(stream);

					if (!entry.HasValues())
						continue;

					ArrayList values = entry.Values();
					int valueCount = values.Count;
					for (int k = 0; k < valueCount; k++)
					{
						NumericValue value = (NumericValue)values[k];
						WriteValue(value);
					}
				}
			}

			BiffRecord end = new BiffRecord(364);
			end.WriteTo(stream);
		}
	}

	private void WriteValue(NumericValue value)
	{
		// Only Boolean, Error, Number and String values produce a record. Any other type writes
		// nothing.
		switch (value.GetCellType())
		{
			case CellType2.Boolean:
				FlagsRecord2 flags = new FlagsRecord2();
				flags.WriteFlags(value);
				flags.WriteTo(stream);
				return;
			case CellType2.Error:
				SensorTypePacket error = new SensorTypePacket();
				error.Encode(value);
				error.WriteTo(stream);
				return;
			case CellType2.Number:
				NumberRecord2 number = new NumberRecord2();
				number.WriteDouble(value);
				number.WriteTo(stream);
				return;
			case CellType2.String:
				StringCellRecord3 text = new StringCellRecord3();
				text.SetValue(value);
				text.WriteTo(stream);
				return;
			default:
				return;
		}
	}
	#endregion
}
