/*
 * Writes one sheet's rows and cells to an output writer in blocks of 32 rows. Within a block, row
 * records collect in rowStream and cell records in cellStream. FlushBlock then copies the rows,
 * then the cells, and appends an offset table built from positions gathered during the block. Runs
 * of adjacent numbers or blanks are held back and written as one combined record, or as a
 * single-cell record when the run has one entry. When writing ends, the fields hold the used row
 * range, the lowest first column, the highest column end, and each block's position relative to
 * the start.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Text;

internal partial class SheetWriter {
	private Worksheet2 _globalSubSheet;
	private StoragePathBuilder _workBook;
	internal int rowStart;
	internal int rowOffset;
	internal int lastColumn;
	internal int maxRow;
	internal readonly int initialIndex;
	internal IntStack rowOffsets = new IntStack();
	/// <summary>
	/// Pre-fills rowOffsets with one zero per 32-row block, from the first block's channel to the
	/// last channel not above 65535. Channels 40 to 100 give 100/32 - 40/32 + 1 = 3 zeros.
	/// WriteCells clears this list before refilling it.
	/// </summary>
	internal SheetWriter(StoragePathBuilder A_0 , int A_1) {
		_workBook = A_0;
		_globalSubSheet = A_0.Resolver.Source.Sheets().GetSheet(A_1);
		int v = -1;
		initialIndex = v;
		CellRunList l = _globalSubSheet.Context().Cells();
		if(l.Count > 0) {
			int lastRow = -1;
			for(int c=l.Count-1; c>-1;c--) {
				Track s = l.BlockAt(c);
				if(s.channel<=65535) {
					lastRow = s.channel;
					break;
				}
			}
			if(lastRow > -1) {
				int blocks = lastRow / 32 - l.BlockAt(0).channel / 32 + 1;
				for(int h=0;h<blocks;h++) {
					rowOffsets.Push(0);
				}
			}
		}
	}
	internal void Write(BinaryStreamWriter A_0) {
		WriteCells(A_0, new RecordEnumerator2(_globalSubSheet));
	}
	private void WriteCells(BinaryStreamWriter A_0 , IRowCursor A_1) {
		// Populated first because the GetValue lookups of column default formats below depend on
		// it.
		_workBook.Resolver.Populate(_globalSubSheet);
		rowOffsets.Clear();
		rowOffset = 0;
		maxRow = 0;
		Track row = A_1.NextTrack();
		// An empty cursor writes nothing, not even an offset table, and reports zero bounds.
		if(row == null) {
			rowStart = 0;
			lastColumn = 0;
			return;
		}
		MemoryStream cellStream = new MemoryStream(128000);
		BinaryStreamWriter cells = new BinaryStreamWriter(cellStream);
		MemoryStream rowStream = new MemoryStream(640);
		BinaryStreamWriter rows = new BinaryStreamWriter(rowStream);
		int blockStart = (int) A_0.GetPosition();
		rowStart = -1;
		lastColumn = -1;
		int rowIndex = row.Id();
		// Last row of the current 32-row block; row 70 gives 64 + 31 = 95.
		int blockEnd = rowIndex - rowIndex % 32 + 31;
		int column = -1;
		ArrayList numbers = new ArrayList();
		IntStack formats = new IntStack();
		ArrayList numberTypes = new ArrayList();
		ArrayList offsets = new ArrayList();
		while(row != null) {
			_globalSubSheet.Document().CheckEncryption();
			bool useRowFormat = row.HasSelection();
			int rowFormat = row.Velocity();
			// Format indexes of 4095 or more become 15, here and again for each cell.
			if(rowFormat >= 4095) {
				rowFormat = 15;
			}
			rowIndex = row.Id();
			// Each block passed without reaching this row gets its own flush, so empty blocks
			// still produce an offset table.
			while(rowIndex > blockEnd && rowIndex <= 65535) {
				FlushBlock(offsets, cellStream, rowStream, A_0, blockStart);
				blockEnd += 32;
			}
			if(rowIndex > 65535) {
				break;
			}
			int firstColumn = 0;
			int nextColumn = 0;
			Cell cell = A_1.Entries();
			if(cell != null) {
				firstColumn = cell.Column();
				// lastColumn ends as the smallest first column over all rows that have cells.
				if(firstColumn < lastColumn || lastColumn < 0) {
					lastColumn = firstColumn;
				}
			}
			while(cell != null) {
				_globalSubSheet.Document().CheckEncryption();
				column = cell.Column();
				if(column > 255) {
					break;
				}
				if(column > nextColumn && numbers.Count > 0) {
					WriteNumbers(cells, numbers, formats, numberTypes, rowIndex, nextColumn);
				}
				double number;
				CellType3 type = cell.ReadNumber(out number);
				if(numbers.Count > 0) {
					if(type != CellType3.Rk) {
						WriteNumbers(cells, numbers, formats, numberTypes, rowIndex, nextColumn);
					}
				} else if(formats.Count() > 0) {
					if(type != CellType3.Blank) {
						WriteBlanks(cells, formats, rowIndex, nextColumn);
					} else if(column - nextColumn <= 3) {
						for(int id = nextColumn; id < column; id++) {
							if(!useRowFormat) {
								formats.Push(_workBook.Resolver.GetValue(id));
							} else {
								formats.Push(rowFormat);
							}
						}
					} else {
						WriteBlanks(cells, formats, rowIndex, nextColumn);
					}
				}
				int format = cell.CompareResult;
				// -1 means the cell has no format of its own. The row format is used when the row
				// has a selection, and the column default otherwise.
				if(format == -1) {
					if(useRowFormat) {
						format = rowFormat;
					} else {
						format = _workBook.Resolver.GetValue(column);
					}
				}
				if(format >= 4095) {
					format = 15;
				}
				switch(type) {
					case CellType3.Boolean:
					case CellType3.Error: {
						cells.Write((short)517);
						cells.Write((short)8);
						cells.Write((ushort)rowIndex);
						cells.Write((short)column);
						cells.Write((short)format);
						cells.Write((byte)number);
						// The last byte tells the two types apart: 1 for Error, 0 for Boolean.
						cells.Write((byte)(type != CellType3.Boolean ? 1 : 0));
						break;
					}
					case CellType3.Rk: {
						numbers.Add(number);
						formats.Push(format);
						numberTypes.Add(type);
						break;
					}
					case CellType3.Number: {
						cells.Write((short)515);
						cells.Write((short)14);
						cells.Write((ushort)rowIndex);
						cells.Write((short)column);
						cells.Write((short)format);
						cells.Write(BitConverter.GetBytes(number));
						break;
					}
					case CellType3.Formula: {
						Entry2 formula = (Entry2)cell.Value;
						if(formula.Content == null) {
							break;
						}
						object result = formula.Value;
						FormulaResultRecord resultRecord = new FormulaResultRecord(formula.Content);
						resultRecord.WriteCellValue((ushort)rowIndex, (byte)column, (ushort)format, result, cell.IsDirty(), _globalSubSheet.Document().Document().Flags, _globalSubSheet.Document().Document().IsReadOnly());
						resultRecord.WriteTo(cells);
						// After the result, a Handle adds a data record if hidden or a range
						// record if not; without a Handle, an Owner adds a header.
						if(formula.Handle != null) {
							if(formula.Handle.IsHidden) {
								DataRecordWriter2 dataRecord = new DataRecordWriter2();
								dataRecord.WriteDataRecord(formula.Handle);
								dataRecord.WriteTo(cells);
							} else {
								RangeRecord rangeRecord = new RangeRecord();
								rangeRecord.WriteRange(formula.Handle);
								rangeRecord.WriteTo(cells);
							}
						} else if(formula.Owner != null) {
							RegionHeaderMessage header = new RegionHeaderMessage(formula.Owner);
							header.WriteTo(cells);
						}
						if(result != null) {
							string text = null;
							// Only a string that is not a known key, or a RecordKey's name, adds a
							// text record after the formula.
							if(result is string) {
								text = (string)result;
								if(CodeConverter.IsKnownKey(text)) {
									text = null;
								}
							} else if(result is RecordKey) {
								text = ((RecordKey)result).Name;
							}
							if(text != null) {
								TextPacket textRecord = new TextPacket(text);
								textRecord.WriteTo(cells);
							}
						}
						break;
					}
					case CellType3.String: {
						cells.Write((short)253);
						cells.Write((short)10);
						cells.Write((ushort)rowIndex);
						cells.Write((short)column);
						cells.Write((short)format);
						int index = (int)number;
						if(index < 0) {
							index = 0;
						}
						cells.Write(index);
						break;
					}
					case CellType3.Blank: {
						formats.Push(format);
						break;
					}
				}
				nextColumn = column + 1;
				cell = A_1.Entries();
			}
			if(numbers.Count > 0) {
				WriteNumbers(cells, numbers, formats, numberTypes, rowIndex, nextColumn);
			} else if(formats.Count() > 0) {
				WriteBlanks(cells, formats, rowIndex, nextColumn);
			}
			CellRangeRecord rowRecord = new CellRangeRecord();
			// A clamped row format is put on the row only while its bounds are written. A Velocity
			// of 5000 is written as 15 and then restored to 5000.
			if(rowFormat != row.Velocity()) {
				int previous = row.Velocity();
				row.SetVelocity(rowFormat);
				rowFormat = previous;
			}
			rowRecord.WriteRangeBounds(row, firstColumn, nextColumn);
			// The first row of a block records the output position where the block will start,
			// that row record's length and a 0. Later rows only append to rowStream.
			if(offsets.Count >= 1) {
				rowRecord.WriteTo(rows);
			} else {
				offsets.Add((uint)A_0.GetPosition());
				long before = rowStream.Position;
				rowRecord.WriteTo(rows);
				offsets.Add((uint)(rowStream.Position - before));
				offsets.Add((uint)0);
			}
			if(rowFormat != row.Velocity()) {
				row.SetVelocity(rowFormat);
			}
			// nextColumn stays 0 only when no cell of the row was processed, and such rows leave
			// the bounds and cell offsets unchanged.
			if(nextColumn > 0) {
				if(nextColumn > maxRow) {
					maxRow = nextColumn;
				}
				if(rowStart < 0) {
					rowStart = rowIndex;
				}
				rowOffset = rowIndex;
				offsets.Add((uint)cellStream.Position);
			}
			row = A_1.NextTrack();
		}
		FlushBlock(offsets, cellStream, rowStream, A_0, blockStart);
		// rowOffset becomes one past the last row with cells. Without any such row, both bounds
		// fall back to 0.
		if(rowStart >= 0) {
			rowOffset++;
		} else {
			rowStart = 0;
			lastColumn = 0;
		}
	}
	private void FlushBlock(ArrayList A_0 , MemoryStream A_1 , MemoryStream A_2 , BinaryStreamWriter A_3 , int A_4) {
		// Entry 1 becomes the first row record's length minus the whole row buffer length, in
		// unsigned arithmetic. The final cell position is dropped; with no cells, only the first
		// two entries stay.
		if(A_0.Count > 0) {
			A_0[1] = (uint)((uint)A_0[1] - A_2.Position);
			if(A_1.Length >= 1) {
				A_0.RemoveAt(A_0.Count-1);
			} else {
				A_0.RemoveRange(2, A_0.Count-2);
			}
			Stream P_0 = A_3.BaseStream;
			// Rows are written before cells, and both buffers are emptied for the next block.
			A_2.WriteTo(P_0);
			A_2.SetLength(0);
			A_1.WriteTo(P_0);
			A_1.SetLength(0);
		}
		// Runs even with no offsets, so every block boundary pushes one position and writes one
		// table.
		rowOffsets.Push((int)A_3.GetPosition()-A_4);
		OffsetTable P_1 = new OffsetTable();
		P_1.SetOffsets(A_0);
		P_1.WriteTo(A_3);
		A_0.Clear();
	}
	private void WriteNumbers(BinaryStreamWriter A_0 , ArrayList A_1 , IntStack A_2 , ArrayList A_3 , int A_4 , int A_5) {
		int P_0 = A_1.Count;
		// A_5 is one past the run's last column, so the run starts count columns earlier.
		A_5 -= P_0;
		if(P_0 == 1) {
			A_0.Write((short)515);
			A_0.Write((short)14);
			A_0.Write((ushort)A_4);
			A_0.Write((short)A_5);
			A_0.Write((short)A_2[0]);
			A_0.Write(BitConverter.GetBytes((double)A_1[0]));
		} else {
			A_0.Write((short)189);
			A_0.Write((short)(6+(6*P_0)));
			A_0.Write((ushort)A_4);
			A_0.Write((short)A_5);
			for(int P_1 = 0; P_1 < P_0; P_1++) {
				A_0.Write((short)A_2[P_1]);
				A_0.Write(PairListPacket.EncodeDouble((double)A_1[P_1]));
				A_5++;
			}
			A_0.Write((short)(A_5-1));
		}
		A_1.Clear();
		A_2.Clear();
		A_3.Clear();
	}
	/// <summary>
	/// Uses the same column arithmetic as WriteNumbers, with 2 bytes per blank, so three blanks
	/// give a length of 12.
	/// </summary>
	private void WriteBlanks(BinaryStreamWriter A_0 , IntStack A_1 , int A_2 , int A_3) {
		int P_0 = A_1.Count();
		A_3 -= P_0;
		if(P_0 == 1) {
			A_0.Write((short)513);
			A_0.Write((short)6);
			A_0.Write((ushort)A_2);
			A_0.Write((short)A_3);
			A_0.Write((short)A_1[0]);
		} else {
			A_0.Write((short)190);
			A_0.Write((short)(6+(2*P_0)));
			A_0.Write((ushort)A_2);
			A_0.Write((short)A_3);
			for(int P_1 = 0; P_1 < P_0; P_1++) {
				A_0.Write((short)A_1[P_1]);
				A_3++;
			}
			A_0.Write((short)(A_3-1));
		}
		A_1.Clear();
	}
}
