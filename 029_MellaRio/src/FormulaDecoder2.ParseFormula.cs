/*
 * Rebuilds formula text in the shared buffer aybr from one encoded token, using positions as a
 * stack of start offsets of the arguments already written there. The token's first byte gives the
 * argument count and the next two bytes give a code. Code 255 is handed to AppendReferenceList.
 * Any other code gets commas between its arguments and text placed before the first one, and the
 * stack is collapsed to a single entry for the result.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2 {
	/// <summary>
	/// Expects data[offset] and the two bytes after it to exist, and positions to hold only boxed
	/// ints that are valid indexes into aybr.
	/// </summary>
	private void ParseFormula(byte[] data, int offset, ArrayList positions) {
		int l = 5;
		// BitConverter reads these two bytes in the machine's byte order.
		ushort code = BitConverter.ToUInt16(data, offset + 1);
		// The 255 case returns before the stack is touched, so AppendReferenceList alone decides
		// what happens to positions.
		if (code == 255) {
			AppendReferenceList(data, offset, positions);
			return;
		}

		int a;
		// Commas are inserted from the rightmost argument leftward, so each insert shifts only
		// text after offsets still to be used. With positions [0, 4, 9] and a count of 3, a comma
		// goes in at 9 and then at 4, while 0 is left alone.
		for (int c = 1; c < data[offset]; c++) {
			a = (int)positions[positions.Count - c];
			aybr.Insert(a, ',');
		}

		// d indexes the first of the last data[offset] entries, which is the start of the first
		// argument. In the example above, d is 0.
		int d = positions.Count - data[offset];
		// This happens only when the count byte is 0: there are no arguments, so the current end
		// of aybr becomes a new stack entry.
		if (d >= positions.Count) {
			a = aybr.Length;
			positions.Add(a);
		} else {
			a = (int)positions[d];
		}

		// Each listed code inserts the same RecordTableEnumerator.b text at a, with no name
		// lookup. Any other code takes its name from RecordDefinition.
		switch (code) {
		case 0: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 1: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 4: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 5: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 6: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 7: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 8: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 9: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 11: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 12: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 13: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 14: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 28: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 29: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 36: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 37: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 46: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 49: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 50: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 51: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 52: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 56: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 57: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 59: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 62: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 64: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 70: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 78: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 82: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 100: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 101: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 102: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 109: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 115: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 116: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 120: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 124: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 125: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 144: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 148: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 169: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 183: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 193: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 194: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 197: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 204: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 216: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 219: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 220: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 227: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 228: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 269: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 270: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 272: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 317: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 318: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 319: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 320: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 321: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 322: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 323: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 324: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 329: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 330: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 336: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 344: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 345: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 354: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 358: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 359: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 361: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 363: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 364: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 366: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		case 367: aybr.Insert(a, RecordTableEnumerator.b("", l)); break;
		default:
			RecordDefinition e = RecordDefinition.FindRecordByCode(code);
			// For an unknown code the method returns here. Commas already inserted stay in aybr,
			// the stack is not shrunk and nothing is appended.
			if (e == null) {
				return;
			}
			// The name goes at the first argument's start, so it ends up ahead of all the
			// arguments.
			aybr.Insert(a, e.Name + RecordTableEnumerator.b("", l));
			break;
		}

		// This keeps only the entry at d, so the whole call now counts as one argument for the
		// next token. In the example, RemoveRange(1, 2) leaves [0]. A count of 0 or 1 removes
		// nothing.
		if (data[offset] - 1 > 0) {
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// Closing text goes at the very end of aybr. That is after the last argument, because each
		// argument is written at the end of the buffer.
		aybr.Append(RecordTableEnumerator.b("", l));
	}
}
