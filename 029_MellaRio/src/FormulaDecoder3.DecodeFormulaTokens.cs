/*
 * Rebuilds the text of one call inside a formula from a token whose first byte holds an argument
 * count and whose next two bytes hold a 16-bit code. It works on formulaText, the text built so
 * far, and on positions, a stack of offsets where earlier pieces of that text begin. It inserts
 * commas between the last arguments and puts text in front of the first argument. It then appends
 * text at the end and collapses the argument offsets into one entry, so the finished call counts
 * as a single piece for later tokens. Code 255 is handed to AppendUserFunction instead.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class FormulaDecoder3
{
	/// <summary>
	/// positions is changed in place. A count of 0 adds one offset, a count of 1 leaves the stack
	/// as it was, and a count of n ≥ 2 shrinks it by n - 1.
	/// </summary>
	private void DecodeFormulaTokens(byte[] data, int offset, ArrayList positions)
	{
		int position = 0;
		int key = 3;
		// Reads the two bytes after the count byte; BitConverter throws when data has no byte at
		// offset + 2.
		ushort code = BitConverter.ToUInt16(data, offset + 1);
		// Code 255 takes a separate path, and none of the comma, offset or text steps below run
		// for it.
		if (code == 255)
		{
			AppendUserFunction(data, offset, positions);
			return;
		}

		// Puts a comma before each argument but the first, working from the newest offset back.
		// Inserting at a later index first leaves earlier offsets pointing at the same characters,
		// provided the stored offsets ascend. With a count of 3 and positions ending 5, 9, 14,
		// commas go in at 14 and then at 9; a count of 0 or 1 inserts none.
		for (int i = 1; i < data[offset]; i++)
		{
			// With fewer stored offsets than count - 1, this index goes negative and the ArrayList
			// indexer throws.
			position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}

		// Index of the first argument's offset; for a count of 3 and 5 stored offsets it is 2.
		int start = positions.Count - data[offset];
		// Only a count of 0 reaches here, since start then equals positions.Count. The call begins
		// at the current end of the text and gets a new offset of its own.
		if (start >= positions.Count)
		{
			position = formulaText.Length;
			positions.Add(position);
		}
		else
		{
			// The commas above went in at later offsets, so this entry still marks where the first
			// argument starts.
			position = (int)positions[start];
		}

		// Each listed code inserts the text that RecordTableEnumerator.b returns for the same
		// arguments; key is passed unchanged to every b call in this method.
		switch (code)
		{
			case 0:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 1:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 4:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 5:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 6:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 7:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 8:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 9:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 11:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 12:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 13:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 14:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 28:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 29:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 36:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 37:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 46:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 49:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 50:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 51:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 52:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 56:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 57:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 58:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 59:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 62:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 64:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 70:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 78:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 82:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 100:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 101:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 102:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 109:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 115:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 116:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 120:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 124:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 125:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 144:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 148:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 167:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 168:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 169:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 183:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 193:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 194:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 197:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 204:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 216:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 219:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 220:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 227:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 228:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 269:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 270:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 272:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 317:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 318:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 319:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 320:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 321:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 322:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 323:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 324:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 329:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 330:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 336:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 344:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 345:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 354:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 358:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 359:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 361:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 363:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 364:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 366:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			case 367:
				formulaText.Insert(position, RecordTableEnumerator.b("", key));
				break;
			default:
				// Codes without their own case are looked up in RecordDefinition, and the record's
				// Name goes in front of the text from b.
				RecordDefinition record = RecordDefinition.FindRecordByCode(code);
				// An unknown code returns at once, leaving the inserted commas and the stored
				// offsets as they are, with nothing appended.
				if (record == null)
				{
					return;
				}
				formulaText.Insert(position, record.Name + RecordTableEnumerator.b("", key));
				break;
		}

		// Only counts of 2 or more have argument offsets to drop.
		if (data[offset] - 1 > 0)
		{
			// Drops the offsets of the second through last arguments, so the first one now stands
			// for the whole call. With 5 offsets and a count of 3, this removes indexes 3 and 4,
			// leaving 3 entries with index 2 kept.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// Text from b goes at the very end of formulaText, after the last argument, for every code
		// that passed the lookup.
		formulaText.Append(RecordTableEnumerator.b("", key));
	}
}
