/*
 * Walks a byte-coded token stream, advancing past each token by a width set by its leading byte,
 * and calls llg with the current context on every cell the tokens reference. Tokens carrying a
 * name index recurse into that name's own token bytes, sharing one visited-index set so each name
 * is walked once and cycles end. An unrecognised leading byte stops the walk.
 */
using System;
using System.Collections.Generic;

internal partial class RecordParser2
{
	/// <summary>
	/// Starts a fresh visited-name set so tracking never carries over between separate walks.
	/// </summary>
	internal static void WalkRecords(byte[] data, int start, int end, EvaluationContext2 context)
	{
		WalkRecords(data, start, end, context, new HashSet<int>());
	}

	private static void WalkRecords(byte[] data, int start, int end, EvaluationContext2 context, HashSet<int> walkedNames)
	{
		int pos = start;
		// A start of -1 means the buffer carries its own length in its first four bytes: a prefix
		// of 10 makes the walk cover bytes 4 to 14. Recursive name walks use this form.
		if (pos == -1)
		{
			pos = 4;
			end = pos + BitConverter.ToInt32(data, 0);
		}
		Worksheet2 sheet = context.GetCell();
		Workbook2 book = sheet.xlv();
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 1:
				case 2:
				{
					pos += 7;
					break;
				}

				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				{
					pos++;
					break;
				}

				case 23:
				{
					// A 16-bit count of two-byte units plus a three-byte header; a count of 5
					// advances 13 bytes.
					int length = BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}

				case 25:
				{
					byte attribute = data[pos + 1];
					// Only attribute 4 has a variable tail: size 2 advances 2*2+6 = 10 bytes.
					if (attribute == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						pos += size * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				}

				case 28:
				case 29:
				{
					pos += 2;
					break;
				}

				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
				{
					pos += 3;
					break;
				}

				case 31:
				case 60:
				case 92:
				case 124:
				{
					pos += 9;
					break;
				}

				case 32:
				case 64:
				case 96:
				case 59:
				case 91:
				case 123:
				case 61:
				case 93:
				case 125:
				{
					pos += 15;
					break;
				}

				case 34:
				case 66:
				case 98:
				{
					pos += 4;
					break;
				}

				case 35:
				case 67:
				case 99:
				{
					// The stored index is one-based; an out-of-range, repeated or self-referencing
					// index is skipped, but its five bytes are still consumed.
					int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (nameIndex < book.fef().Count && nameIndex >= 0 && walkedNames.Add(nameIndex))
					{
						CellFormulaSource name = book.fef().zuk(nameIndex);
						if (name.tao() != null)
						{
							WalkRecords(name.tao(), -1, -1, context, walkedNames);
						}
					}
					pos += 5;
					break;
				}

				case 36:
				case 68:
				case 100:
				{
					// Cells that xkk returns as null are ignored.
					int row = BitConverter.ToInt32(data, pos + 1);
					int column = CellRefCodec.ReadColumnIndex(data, pos + 5);
					EvaluationContext2 cell = sheet.xkk(row, column);
					if (cell != null)
					{
						cell.llg(context);
					}
					pos += 7;
					break;
				}

				case 37:
				case 69:
				case 101:
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
				{
					pos += 13;
					break;
				}

				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				{
					pos += 7;
					break;
				}

				case 57:
				case 89:
				case 121:
				{
					int sheetRef = BitConverter.ToUInt16(data, pos + 1);
					// References not resolving to the ffe value are skipped but still consume
					// seven bytes.
					if (book.ffa().wuw(sheetRef) == book.ffe())
					{
						int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
						if (nameIndex < book.fef().Count && nameIndex >= 0 && walkedNames.Add(nameIndex))
						{
							CellFormulaSource name = book.fef().zuk(nameIndex);
							if (name.tao() != null)
							{
								WalkRecords(name.tao(), -1, -1, context, walkedNames);
							}
						}
					}
					pos += 7;
					break;
				}

				case 58:
				case 90:
				case 122:
				{
					int sheetIndex = BitConverter.ToUInt16(data, pos + 1);
					sheetIndex = book.ffa().wuv(sheetIndex);
					// An unmapped or out-of-range sheet skips the lookup instead of throwing.
					if (sheetIndex >= 0 && sheetIndex < book.Count)
					{
						int row = BitConverter.ToInt32(data, pos + 3);
						int column = CellRefCodec.ReadColumnIndex(data, pos + 7);
						EvaluationContext2 cell = book.few(sheetIndex).ardu().xkk(row, column);
						if (cell != null)
						{
							cell.llg(context);
						}
					}
					pos += 9;
					break;
				}

				// An unknown token's width cannot be known, so the walk ends here.
				default:
				{
					return;
				}
			}
		}
	}
}
