/*
 * Builds formula text in the shared buffer field by treating an ArrayList of int start offsets as
 * an operand stack, where each entry marks the buffer index at which one operand's text begins.
 * ParseFormula reads one 16-bit token code and either pushes a new operand, inserts text in front
 * of the top operand, or folds the top N operands into a single one joined by commas. Codes not
 * listed in the switch fall back to a RecordDefinition lookup. The same list and buffer must be
 * passed through every call in token order, because each step relies on the offsets left by the
 * earlier ones.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaPrinter
{
	/// <summary>
	/// Turns the token whose code starts at offset A_1 of A_0 into buffer text and updates the
	/// operand offsets in A_2. A_1 is not advanced here, so the caller must step past the token
	/// itself. When ApplyFunction finds too few operands, or the fallback lookup finds no
	/// definition, the method returns early. In those cases the buffer and list are left as they
	/// were, and the trailing text at the end is not appended.
	/// </summary>
	private void ParseFormula(byte[] A_0, int A_1, ArrayList A_2)
	{
		// The same key is passed to every RecordTableEnumerator.decrypt call in this method.
		int key = 11;
		// Reads two bytes in the machine's byte order. A_1 must leave at least two bytes in A_0,
		// or BitConverter throws before anything is written.
		ushort code = BitConverter.ToUInt16(A_0, A_1);
		// The cases use three kinds of handler. PushText starts a new operand, PrefixOperand
		// extends the top operand without changing the stack depth, and ApplyFunction consumes a
		// fixed number of operands and leaves one. The argument count passed to ApplyFunction must
		// match the number of operands the code's arguments actually pushed, or the commas land
		// between the wrong pieces of text.
		switch (code)
		{
			// PrefixOperand needs at least one operand already on the stack. With an empty list it
			// indexes position -1 and ArrayList throws ArgumentOutOfRangeException.
			case 2: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 3: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			// This case adds an operand, so the stack grows by one entry pointing at the current
			// end of the buffer.
			case 10: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 15: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 16: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 17: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 18: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 19: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 20: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 21: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 22: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 23: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 24: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 25: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 26: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			// A false result means fewer operands than the count are present. Returning here
			// leaves the buffer untouched and skips the trailing append.
			case 27: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 30: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 31: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 32: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 33: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 34: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 35: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 38: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 39: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 40: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 41: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 42: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 43: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 44: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 45: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 47: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 48: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 63: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 65: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 66: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 67: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 68: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 69: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 71: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 72: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 73: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 74: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 75: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 76: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 77: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 83: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 97: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 98: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 99: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 105: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 111: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 112: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 113: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 114: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 117: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 118: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 119: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 121: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 126: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 127: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 128: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 129: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 130: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 131: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 140: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 141: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 142: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 143: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 163: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 164: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 165: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 184: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 189: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 190: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 195: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 196: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 198: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 199: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 212: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 213: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 214: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 215: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 221: PushText(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 229: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 230: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 231: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 232: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 233: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 234: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 235: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 252: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 273: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 274: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 275: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 276: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 277: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 278: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 279: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 280: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 281: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 282: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 283: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 284: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 285: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 286: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 287: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 288: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 289: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 290: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 291: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 292: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 293: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 294: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 295: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 296: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 297: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 298: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 299: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 300: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 301: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 302: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 303: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 304: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 305: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 306: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 307: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 308: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 309: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 3, A_2)) { return; } break;
			case 310: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 311: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 312: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 313: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 314: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 315: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 316: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 4, A_2)) { return; } break;
			case 325: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 326: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 327: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 328: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 331: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 332: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 337: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 342: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 343: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			case 346: if (!ApplyFunction(RecordTableEnumerator.decrypt("", key), 2, A_2)) { return; } break;
			case 347: PrefixOperand(RecordTableEnumerator.decrypt("", key), A_2); break;
			// These two codes pass counts 3 and 1 to InsertSeparators. Unlike the ApplyFunction
			// cases, no result is checked, so the trailing text is always appended after them.
			case 351: this.InsertSeparators(RecordTableEnumerator.decrypt("", key), 3, A_2); break;
			case 352: this.InsertSeparators(RecordTableEnumerator.decrypt("", key), 1, A_2); break;
			default:
			{
				// An unlisted code is resolved through RecordDefinition. Its Name with a suffix
				// becomes the inserted text, and its MaxArgs becomes the operand count.
				RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
				// An unknown code leaves the buffer and stack unchanged and appends nothing.
				if (definition == null)
				{
					return;
				}
				// MaxArgs must be at least 1 when operands are present. With 0, ApplyFunction
				// would read the entry at index Count, which is out of range.
				if (!ApplyFunction(definition.Name + RecordTableEnumerator.decrypt("", key), definition.MaxArgs, A_2))
				{
					return;
				}
				break;
			}
		}
		// Only reached after a handled token. The text goes at the very end of the buffer, which
		// lies inside the top operand, so that operand's start offset stays valid.
		buffer.Append(RecordTableEnumerator.decrypt("", key));
	}

	/// <summary>
	/// Starts a new operand whose offset is the buffer length before the append. Because text is
	/// only ever appended at the end or inserted at or after a recorded start, offsets pushed this
	/// way stay in ascending order.
	/// </summary>
	private void PushText(string text, ArrayList operands)
	{
		operands.Add(buffer.Length);
		buffer.Append(text);
	}

	/// <summary>
	/// Grows the top operand leftward in place: the text becomes part of it because it is inserted
	/// exactly at its recorded start. Earlier entries lie at or before that point, so none of them
	/// move.
	/// </summary>
	private void PrefixOperand(string text, ArrayList operands)
	{
		int position = (int)operands[operands.Count - 1];
		buffer.Insert(position, text);
	}

	/// <summary>
	/// Joins the top argCount operands into one by putting a comma before each operand except the
	/// first and inserting text before the first. Example: buffer "aabbbcc" with offsets [0,2,5]
	/// and argCount 3. Commas go in at 5, giving "aabbb,cc", then at 2, giving "aa,bbb,cc". The
	/// text is then inserted at 0 and the offsets shrink to [0]. Returns false without changing
	/// anything when the stack is too shallow.
	/// </summary>
	private bool ApplyFunction(string text, int argCount, ArrayList operands)
	{
		// Checked first so that a failed call makes no partial edits to the buffer.
		if (operands.Count < argCount)
		{
			return false;
		}
		// Inserts run from the last operand backward. Each insert shifts only text after its own
		// position, so the earlier offsets still in use remain correct. Going forward instead
		// would insert at 2 first, and the next insert at the stale offset 5 would give
		// "aa,bb,bcc".
		for (int i = 1; i < argCount; i++)
		{
			int separator = (int)operands[operands.Count - i];
			buffer.Insert(separator, ',');
		}
		// The first argument's offset is the lowest of the group. Inserting there comes last so
		// that it does not shift any comma position still to be used.
		int start = (int)operands[operands.Count - argCount];
		buffer.Insert(start, text);
		// Drops the offsets of the second through last arguments and keeps the first argument's
		// entry. For argCount 1 there is nothing to drop, and the lone operand is simply prefixed.
		if (argCount > 1)
		{
			operands.RemoveRange(operands.Count - argCount + 1, argCount - 1);
		}
		// The entry now on top is the first argument's, so the combined operand is recorded as
		// beginning at start, where the inserted text begins.
		if (operands.Count > 0)
		{
			operands[operands.Count - 1] = start;
		}
		return true;
	}
}
