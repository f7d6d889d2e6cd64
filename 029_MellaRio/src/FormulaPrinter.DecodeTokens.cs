internal partial class FormulaPrinter {
	/// <summary>
	/// Prints one function-call token into the shared buffer, using the argument texts already
	/// printed there; data[offset] is the argument count, the next two bytes are the function code,
	/// and positions holds the buffer index where each pending operand's text starts, newest last,
	/// so it needs at least data[offset] entries and data needs at least three bytes from offset.
	/// </summary>
	private void DecodeTokens(byte[] data, int offset, System.Collections.ArrayList positions) {
		// Every call to the string decoder in this method passes this same key.
		const int key = 3;
		int insertPos;
		// BitConverter reads the two bytes after the count in the machine's byte order, so on
		// little-endian hosts data[offset + 1] is the low byte.
		ushort code = System.BitConverter.ToUInt16(data, offset + 1);
		// Code 255 is handed off to CollapseArguments and gets none of the comma, name or
		// closing-text handling below.
		if (code == 255) {
			CollapseArguments(data, offset, positions);
			return;
		}
		// For n arguments this inserts n - 1 commas, each at the start of one argument after the
		// first, working from the newest argument back. Going right to left means each insert only
		// shifts text at higher indices, so the positions still to be used stay correct. Example:
		// n = 3 and five positions inserts at positions[4] and then positions[3].
		for (int argument = 1; argument < data[offset]; argument++) {
			insertPos = (int)positions[positions.Count - argument];
			buffer.Insert(insertPos, ',');
		}
		// Index of the first of the n arguments in positions; with n = 3 and Count = 5 it is 2.
		int firstArgument = positions.Count - data[offset];
		// Only true when the count is zero: the call has no arguments, so its text starts at the
		// current end of the buffer and that start is pushed as a new operand entry.
		if (firstArgument >= positions.Count) {
			insertPos = buffer.Length;
			positions.Add(insertPos);
		}
		else {
			// With arguments, the name goes in front of the first argument, and that entry then
			// marks the start of the whole call's text.
			insertPos = (int)positions[firstArgument];
		}
		string name;
		// Each listed code gets its name text from the decoder with the shared key; any other code
		// falls to the default branch.
		switch (code) {
		case 0:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 1:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 4:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 5:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 6:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 7:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 8:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 9:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 11:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 12:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 13:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 14:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 28:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 29:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 36:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 37:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 46:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 49:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 50:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 51:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 52:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 56:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 57:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 58:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 59:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 62:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 64:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 70:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 78:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 82:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 100:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 101:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 102:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 109:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 115:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 116:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 120:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 124:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 125:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 144:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 148:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 167:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 168:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 169:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 183:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 193:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 194:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 197:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 204:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 216:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 219:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 220:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 227:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 228:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 269:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 270:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 272:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 317:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 318:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 319:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 320:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 321:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 322:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 323:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 324:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 329:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 330:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 336:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 344:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 345:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 354:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 358:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 359:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 361:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 363:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 364:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 366:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		case 367:
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		default:
			// Codes not listed above are looked up as records; an unknown code returns here after
			// any commas have been inserted, and positions is left untouched.
			RecordDefinition record = RecordDefinition.FindRecordByCode(code);
			if (record == null) {
				return;
			}
			// A record's name is followed by a decoded suffix.
			name = record.Name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			break;
		}
		// Inserting at insertPos shifts all argument text, including the commas, to the right by
		// the name's length.
		buffer.Insert(insertPos, name);
		// Collapses the n argument entries into one so the finished call counts as a single
		// operand for later tokens. Counts of 0 and 1 remove nothing: zero already pushed one
		// entry, and one keeps its own entry.
		if (data[offset] - 1 > 0) {
			// Removes the n - 1 entries after firstArgument; with Count = 5 and n = 3 this is
			// RemoveRange(3, 2), leaving three entries whose last is the call's start.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// Decoded text is appended after the last argument, so it ends the call's text; this runs
		// for every count, including zero.
		buffer.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}
}
