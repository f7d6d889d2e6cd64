/*
 * Writes a sheet's rows and cells as binary records, either generating them directly or copying
 * output that was buffered earlier. WriteRows walks rows and their cells, gathering rows into
 * blocks of 32. Row records go to one memory stream and cell records to another, and FlushBlock
 * emits both followed by a SharedValueRecord of offsets. Runs of adjacent numeric or blank cells
 * are held in pending lists and written as one record by WriteNumbers or WriteBlanks. The marker
 * fields hold the written row and column bounds once WriteRows ends.
 */
using System;
using System.Collections;
using System.IO;

internal partial class PageWriter
{
	private SheetContext context;

	private UniquePathBuilder pathBuilder;

	private readonly bool useBuffer;

	private MemoryStream buffer;

	private string tempFilePath;

	internal int firstMark;

	internal int rowMark;

	internal int lastMark;

	internal int lastRowIndex;

	internal readonly int fixedLimit;

	internal OffsetList offsets;

	/// <summary>
	/// Unbuffered mode builds the records now; buffered mode copies the temp file and then deletes
	/// it, or else copies the memory buffer, or writes nothing if neither exists.
	/// </summary>
	internal void FlushBuffer(BinaryStreamWriter writer)
	{
		Stream stream;
		if (!this.useBuffer)
		{
			this.WriteRows(writer, new ChainEnumerator(this.context));
		}
		else
		{
			if (this.tempFilePath != null)
			{
				stream = File.OpenRead(this.tempFilePath);
				GeneralHelper.CopyStream(stream, writer.BaseStream);
				stream.Close();
				File.Delete(this.tempFilePath);
			}
			else if (this.buffer != null)
			{
				this.buffer.Seek(0, SeekOrigin.Begin);
				this.buffer.WriteTo(writer.BaseStream);
			}
		}
	}

	/// <summary>
	/// Each write below is a 2-byte record code and a 2-byte body length, then the body.
	/// </summary>
	private void WriteRows(BinaryStreamWriter writer, EnumerableBase rows)
	{
		MemoryStream memoryStream;
		BinaryStreamWriter cellWriter;
		MemoryStream memoryStream2;
		BinaryStreamWriter rowWriter;
		int startPosition;
		int row;
		int blockLimit;
		int column;
		int firstColumn;
		int nextColumn;
		Cell3 cell;
		int xf;
		bool hasTarget;
		int defaultXf;
		ArrayList numbers;
		OffsetList xfs;
		ArrayList types;
		ArrayList blockOffsets;
		double number;
		CellType cellType;
		ResourceEntry entry;
		object origin;
		string text;
		CellFormatRecord rowRecord;
		FormulaCellPacket cellRecord;
		DataFormatRecord formatRecord;
		ImageRecord2 imageRecord;
		ExternalRecord externalRecord;
		StringRecord2 stringRecord;
		Track track;
		int previousIndex;
		int stringIndex;
		long position;
		// The source must be attached before any GetColumnStyle call below.
		this.pathBuilder.Source.Attach(this.context);
		this.offsets.Clear();
		this.rowMark = 0;
		this.lastRowIndex = 0;
		track = rows.NextParent();
		// With no rows, no block or offset record is written and all bounds are zero.
		if (track == null)
		{
			this.firstMark = 0;
			this.lastMark = 0;
			return;
		}
		// Cell records and row records are kept apart so each block can emit all its rows before
		// its cells.
		memoryStream = new MemoryStream(128000);
		cellWriter = new BinaryStreamWriter(memoryStream);
		memoryStream2 = new MemoryStream(640);
		rowWriter = new BinaryStreamWriter(memoryStream2);
		startPosition = (int)writer.GetPosition();
		// -1 means unset, so the first row or column that has cells sets each bound.
		this.firstMark = -1;
		this.lastMark = -1;
		row = track.Channel();
		// Last row of the 32-row block holding the first row; for row 70 this is 70 - 6 + 31 = 95,
		// covering rows 64 to 95.
		blockLimit = row - row % 32 + 31;
		numbers = new ArrayList();
		xfs = new OffsetList();
		types = new ArrayList();
		blockOffsets = new ArrayList();
		while (track != null)
		{
			this.context.GetBook().CheckAbort();
			hasTarget = track.HasTarget();
			defaultXf = track.ItemIndex();
			// Style indexes at or above 4095 fall back to 15, here and for cell styles.
			if (defaultXf >= 4095)
			{
				defaultXf = 15;
			}
			row = track.Channel();
			// Close every block that ends before this row; a gap of several blocks writes an
			// offset record with no row data for each skipped block.
			while (row > blockLimit && row <= 65535)
			{
				this.FlushBlock(blockOffsets, memoryStream, memoryStream2, writer, startPosition);
				blockLimit += 32;
			}
			if (row > 65535)
			{
				break;
			}
			firstColumn = 0;
			nextColumn = 0;
			cell = rows.NextChild();
			if (cell != null)
			{
				firstColumn = cell.GetColumn();
				// lastMark keeps the smallest first column of any row.
				if (firstColumn < this.lastMark || this.lastMark < 0)
				{
					this.lastMark = firstColumn;
				}
				while (cell != null)
				{
					this.context.GetBook().CheckAbort();
					column = cell.GetColumn();
					// Columns past 255 end this row's cells.
					if (column > 255)
					{
						break;
					}
					// Pending numbers must sit in adjacent columns, so a gap ends the run.
					if (column > nextColumn && numbers.Count > 0)
					{
						this.WriteNumbers(cellWriter, numbers, xfs, types, row, nextColumn);
					}
					cellType = cell.ParseNumber(out number);
					if (numbers.Count > 0)
					{
						if (cellType != CellType.RK)
						{
							this.WriteNumbers(cellWriter, numbers, xfs, types, row, nextColumn);
						}
					}
					else if (xfs.Count() > 0)
					{
						// A blank after a gap of at most 3 columns stays in the run, with the gap
						// filled by default styles; blanks at column 2 and then 5 become one
						// 4-cell run starting at 2.
						if (cellType != CellType.BLANK || column - nextColumn > 3)
						{
							this.WriteBlanks(cellWriter, xfs, row, nextColumn);
						}
						else
						{
							for (int index = nextColumn; index < column; index++)
							{
								if (!hasTarget)
								{
									xfs.Add(this.pathBuilder.Source.GetColumnStyle(index));
								}
								else
								{
									xfs.Add(defaultXf);
								}
							}
						}
					}
					xf = cell.Position;
					// A cell without its own style takes the row default if the row has one,
					// otherwise its column's style.
					if (xf == -1)
					{
						if (hasTarget)
						{
							xf = defaultXf;
						}
						else
						{
							xf = this.pathBuilder.Source.GetColumnStyle(column);
						}
					}
					if (xf >= 4095)
					{
						xf = 15;
					}
					switch (cellType)
					{
					case CellType.BOOLEAN:
					case CellType.ERROR:
						cellWriter.Write((short)517);
						cellWriter.Write((short)8);
						cellWriter.Write((ushort)row);
						cellWriter.Write((short)column);
						cellWriter.Write((short)xf);
						// The body is row, column, style, value byte, then 0 for a boolean or 1
						// for an error.
						if (cellType != CellType.BOOLEAN)
						{
							cellWriter.Write((byte)number);
							cellWriter.Write((byte)1);
						}
						else
						{
							cellWriter.Write((byte)number);
							cellWriter.Write((byte)0);
						}
						break;
					case CellType.RK:
						// Deferred; written only when the run ends.
						numbers.Add(number);
						xfs.Add(xf);
						types.Add(cellType);
						break;
					case CellType.NUMBER:
						cellWriter.Write((short)515);
						cellWriter.Write((short)14);
						cellWriter.Write((ushort)row);
						cellWriter.Write((short)column);
						cellWriter.Write((short)xf);
						cellWriter.Write(BitConverter.GetBytes(number));
						break;
					case CellType.LABEL:
						// Nothing is written when Payload is null; otherwise the formula packet
						// may be followed by a format or image record, or else an external record,
						// and then a string record for a non-error string or an AnchorTag label.
						entry = (ResourceEntry)cell.Value;
						if (entry.Payload != null)
						{
							origin = entry.Origin;
							cellRecord = new FormulaCellPacket(entry.Payload);
							cellRecord.WriteCell((ushort)row, (byte)column, (ushort)xf, origin, cell.IsLinked(), this.context.GetBook().GetSettings().ByteVersion, this.context.GetBook().GetSettings().IsCompatible());
							cellRecord.Serialize(cellWriter);
							if (entry.Content != null)
							{
								if (entry.Content.IsFormat())
								{
									formatRecord = new DataFormatRecord();
									formatRecord.SetContent(entry.Content);
									formatRecord.Serialize(cellWriter);
								}
								else
								{
									imageRecord = new ImageRecord2();
									imageRecord.WriteImage(entry.Content);
									imageRecord.Serialize(cellWriter);
								}
							}
							else if (entry.Owner != null)
							{
								externalRecord = new ExternalRecord(entry.Owner);
								externalRecord.Serialize(cellWriter);
							}
							if (origin != null)
							{
								text = null;
								if (origin is string)
								{
									text = (string)origin;
									if (ErrorConverter.IsErrorText(text))
									{
										text = null;
									}
								}
								else if (origin is AnchorTag)
								{
									text = ((AnchorTag)origin).Label;
								}
								if (text != null)
								{
									stringRecord = new StringRecord2(text);
									stringRecord.Serialize(cellWriter);
								}
							}
						}
						break;
					case CellType.STRING:
						cellWriter.Write((short)253);
						cellWriter.Write((short)10);
						cellWriter.Write((ushort)row);
						cellWriter.Write((short)column);
						cellWriter.Write((short)xf);
						// The 4-byte string index comes from the parsed value, with negatives
						// clamped to 0.
						stringIndex = (int)number;
						if (stringIndex < 0)
						{
							stringIndex = 0;
						}
						cellWriter.Write(stringIndex);
						break;
					case CellType.BLANK:
						// Only the style is stored; the blank is written when the run ends.
						xfs.Add(xf);
						break;
					}
					// One past the current column, which the run writers use to find where the run
					// starts.
					nextColumn = column + 1;
					cell = rows.NextChild();
				}
				if (numbers.Count > 0)
				{
					this.WriteNumbers(cellWriter, numbers, xfs, types, row, nextColumn);
				}
				else if (xfs.Count() > 0)
				{
					this.WriteBlanks(cellWriter, xfs, row, nextColumn);
				}
			}
			rowRecord = new CellFormatRecord();
			// If the default style was clamped, the row record is written with the clamped index
			// and the track's original index is put back afterwards.
			if (defaultXf != track.ItemIndex())
			{
				previousIndex = track.ItemIndex();
				track.ItemIndex(defaultXf);
				defaultXf = previousIndex;
			}
			rowRecord.WriteCellDetails(track, firstColumn, nextColumn);
			// The first row record of a block adds the writer position, that record's size, and a
			// placeholder; later rows only append their record.
			if (blockOffsets.Count >= 1)
			{
				rowRecord.Serialize(rowWriter);
			}
			else
			{
				blockOffsets.Add((uint)writer.GetPosition());
				position = memoryStream2.Position;
				rowRecord.Serialize(rowWriter);
				blockOffsets.Add((uint)(memoryStream2.Position - position));
				blockOffsets.Add(0u);
			}
			if (defaultXf != track.ItemIndex())
			{
				track.ItemIndex(defaultXf);
			}
			// Rows without cells change no bounds and add no cell offset.
			if (nextColumn > 0)
			{
				if (nextColumn > this.lastRowIndex)
				{
					this.lastRowIndex = nextColumn;
				}
				if (this.firstMark < 0)
				{
					this.firstMark = row;
				}
				this.rowMark = row;
				// Start of this row's cells within the cell stream.
				blockOffsets.Add((uint)memoryStream.Position);
			}
			track = rows.NextParent();
		}
		// The last block is always flushed, even when partly filled.
		this.FlushBlock(blockOffsets, memoryStream, memoryStream2, writer, startPosition);
		if (this.firstMark >= 0)
		{
			// rowMark becomes one past the last row that had cells.
			this.rowMark++;
		}
		else
		{
			this.firstMark = 0;
			this.lastMark = 0;
		}
	}

	private void FlushBlock(ArrayList blockOffsets, MemoryStream cellStream, MemoryStream rowStream, BinaryStreamWriter writer, int startPosition)
	{
		Stream stream;
		SharedValueRecord record;
		if (blockOffsets.Count > 0)
		{
			// Entry 1 is reduced by the full length of the block's row records.
			blockOffsets[1] = (uint)((uint)blockOffsets[1] - rowStream.Position);
			// With cell data only the trailing entry is dropped; with none, only the first two
			// entries stay.
			if (cellStream.Length >= 1L)
			{
				blockOffsets.RemoveAt(blockOffsets.Count - 1);
			}
			else
			{
				blockOffsets.RemoveRange(2, blockOffsets.Count - 2);
			}
			stream = writer.BaseStream;
			// Rows are written before cells, and both streams are emptied so the next block can
			// reuse them.
			rowStream.WriteTo(stream);
			rowStream.SetLength(0L);
			cellStream.WriteTo(stream);
			cellStream.SetLength(0L);
		}
		// The position of this block's offset record, relative to where WriteRows began, is kept
		// in offsets.
		this.offsets.Add((int)writer.GetPosition() - startPosition);
		record = new SharedValueRecord();
		record.SetOffsets(blockOffsets);
		record.WriteTo(writer);
		blockOffsets.Clear();
	}

	private void WriteNumbers(BinaryStreamWriter writer, ArrayList numbers, OffsetList xfs, ArrayList types, int row, int column)
	{
		int num = numbers.Count;
		// The column passed in is one past the run, so subtracting the count gives its first
		// column; for 3 values ending before column 7 it starts at 4.
		column -= num;
		if (num == 1)
		{
			// A single value is written as a full 8-byte double, the same layout as a NUMBER cell.
			writer.Write((short)515);
			writer.Write((short)14);
			writer.Write((ushort)row);
			writer.Write((short)column);
			writer.Write((short)xfs[0]);
			writer.Write(BitConverter.GetBytes((double)numbers[0]));
		}
		else
		{
			writer.Write((short)189);
			// 6 fixed bytes plus 6 per value: a 2-byte style and the 4-byte encoded number; 3
			// values give 24.
			writer.Write((short)(6 + 6 * num));
			writer.Write((ushort)row);
			writer.Write((short)column);
			int i = 0;
			while (i < num)
			{
				writer.Write((short)xfs[i]);
				writer.Write(SensorPacket.EncodeValue((double)numbers[i]));
				column++;
				i++;
			}
			// After the loop column is one past the run, so this writes the last column, 6 in the
			// example.
			writer.Write((short)(column - 1));
		}
		// All three lists are emptied together so they stay the same length.
		numbers.Clear();
		xfs.Clear();
		types.Clear();
	}

	private void WriteBlanks(BinaryStreamWriter writer, OffsetList xfs, int row, int column)
	{
		int num = xfs.Count();
		column -= num;
		if (num == 1)
		{
			// A lone blank needs only row, column and style.
			writer.Write((short)513);
			writer.Write((short)6);
			writer.Write((ushort)row);
			writer.Write((short)column);
			writer.Write((short)xfs[0]);
		}
		else
		{
			writer.Write((short)190);
			// 6 fixed bytes plus a 2-byte style per blank.
			writer.Write((short)(6 + 2 * num));
			writer.Write((ushort)row);
			writer.Write((short)column);
			int num2 = 0;
			while (num2 < num)
			{
				writer.Write((short)xfs[num2]);
				column++;
				num2++;
			}
			writer.Write((short)(column - 1));
		}
		xfs.Clear();
	}
}
