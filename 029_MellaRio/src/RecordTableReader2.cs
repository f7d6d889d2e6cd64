/*
 * Reads a stream of tagged records into the row store of an ArrayTable, looping over record ids
 * until a 194 record ends it. A 193 record has to come before any cell data, because it replaces
 * ItemStoreData with a freshly loaded RowBuffer that every cell record then writes into.
 * Single-cell records (ids 20 to 26 and 31) each fill the next column of the current row, 34
 * starts a new row, and 33 decodes a whole row from one packed buffer using the table's null mask
 * and field formats. A separate record type builds a 577 record that carries a cell's text.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTableReader2
{
	private PackageWriter3 writer;

	private Workbook3 workbook;

	private PackageArchive archive;

	private SheetRegistry registry;

	private ArrayTable table;

	private NodeCollection2 nodes;

	private int currentRecordId;

	private byte[] buffer;

	private int recordLength;

	private string partName;

	private RecordStream recordStream;

	/// <summary>
	/// Advanced only after each packed row (id 33), and read by HasCell to choose the row that is
	/// bounds-checked.
	/// </summary>
	private int rowIndex;

	internal RecordTableReader2(PackageWriter3 writer, SheetRegistry registry, ArrayTable table, string partName, PackageArchive archive)
	{
		this.writer = writer;
		this.registry = registry;
		this.partName = partName;
		this.nodes = registry.Host.acym().rgf();
		this.table = table;
		this.workbook = registry.Host;
		this.archive = archive;
	}

	internal void ReadRecords(RecordStream stream)
	{
		// Passed with an empty string to RecordTableEnumerator.b to produce the value stored for
		// the listed error codes.
		int errorTextKey = 19;
		int column = 0;
		this.recordStream = stream;
		// Starts at -1 so that the first 34 record moves it to row 0.
		int row = -1;
		while (true)
		{
			this.currentRecordId = this.recordStream.sqs();
			switch (this.currentRecordId)
			{
			case 20:
				// Each cell record reads its payload before HasCell is checked, so the stream
				// still moves to the next record when a cell is rejected; column advances only
				// when the cell is written.
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[row])[column] = null;
					column++;
				}
				break;
			case 21:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[row])[column] = BitConverter.ToDouble(this.buffer, 0);
					column++;
				}
				break;
			case 22:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[row])[column] = this.buffer[0] != 0;
					column++;
				}
				break;
			case 23:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					byte errorCode = this.buffer[0];
					// Only the listed codes store a value; any other code leaves the cell as it
					// was, but column still advances.
					switch (errorCode)
					{
					case 0:
					case 7:
					case 15:
					case 23:
					case 29:
					case 36:
					case 42:
						((object[])this.table.ItemStoreData.Rows[row])[column] = RecordTableEnumerator.b("", errorTextKey);
						break;
					}
					column++;
				}
				break;
			case 24:
			case 31:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					int offset = 0;
					((object[])this.table.ItemStoreData.Rows[row])[column] = BinarySerializer.ReadString(this.buffer, ref offset);
					column++;
				}
				break;
			case 25:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[row])[column] = BinarySerializer.ReadDate(this.buffer, 0);
					column++;
				}
				break;
			case 26:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[row])[column] = BitConverter.ToInt32(this.buffer, 0);
					column++;
				}
				break;
			case 33:
				this.ReadPackedRow();
				this.rowIndex++;
				break;
			case 34:
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				column = 0;
				row++;
				break;
			case 193:
			{
				this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
				// The new store is sized from MaxItemIndex and FieldCount and becomes
				// ItemStoreData before LoadRows runs.
				RowBuffer result = new RowBuffer(this.table, this.table.MaxItemIndex, this.table.FieldCount);
				this.table.ItemStoreData = result;
				result.LoadRows();
				break;
			}
			case 194:
				// This is the only exit from the loop: sqs is called with 1 and the method
				// returns.
				this.recordStream.sqs(1L);
				return;
			default:
				// For any other id, the sqt result is kept in recordLength and passed to sqs, and
				// row and column stay unchanged.
				this.recordLength = this.recordStream.sqt();
				this.recordStream.sqs((long)this.recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// True only when rowIndex is within Rows and column is within the cell array of that row.
	/// </summary>
	private bool HasCell(int column)
	{
		return this.rowIndex < this.table.ItemStoreData.Rows.Count
			&& column < ((object[])this.table.ItemStoreData.Rows[this.rowIndex]).Length;
	}

	private void ReadPackedRow()
	{
		this.buffer = this.writer.ReadPrefixedBytes(this.recordStream);
		this.table.ItemStoreData.CountNonNull();
		int columnCount = this.table.FieldCount;
		bool[] nullMask = this.table.ItemStoreData.NullMask;
		int offset = 0;
		for (int column = 0; column < columnCount; column++)
		{
			if (nullMask[column])
			{
				int value = BitConverter.ToInt32(this.buffer, offset);
				if (this.HasCell(column))
				{
					((object[])this.table.ItemStoreData.Rows[this.rowIndex])[column] = value;
				}
				// A masked column uses 4 bytes even when HasCell is false, which keeps the columns
				// after it aligned.
				offset += 4;
				continue;
			}
			// An unmasked column past Fields, or one that fails HasCell, uses no bytes, so the
			// next column reads from the same offset.
			if (column >= this.table.Fields.Count)
			{
				continue;
			}
			SharedFormulaRecord format = (SharedFormulaRecord)this.table.Fields[column];
			if (!this.HasCell(column))
			{
				continue;
			}
			object[] cells = (object[])this.table.ItemStoreData.Rows[this.rowIndex];
			// For example, with mask [true, false] and field 1 selected, bytes 0 to 3 hold an int
			// and bytes 4 to 11 hold a double.
			if (format.IsSelected())
			{
				cells[column] = BitConverter.ToDouble(this.buffer, offset);
				offset += 8;
			}
			else if (format.IsDirty())
			{
				cells[column] = BinarySerializer.ReadDate(this.buffer, offset);
				offset += 8;
			}
			else
			{
				cells[column] = BinarySerializer.ReadString(this.buffer, ref offset);
			}
		}
	}
}
internal partial class UnicodeStringRecord3 : BiffRecord
{
	/// <summary>
	/// Builds a 577 record whose payload holds two bytes per character of the cell's text plus 4
	/// more, so "abc" gives 10 bytes, which WriteString fills from index 0.
	/// </summary>
	internal UnicodeStringRecord3(CellRecord4 cell)
	{
		this.recordId = 577;
		int startIndex = 0;
		string text = cell.auvw();
		this.payload = new byte[text.Length * 2 + 4];
		BinarySerializer.WriteString(this.payload, ref startIndex, text);
	}
}
