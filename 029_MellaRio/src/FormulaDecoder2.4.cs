/*
 * Renders one formula token into text by editing the shared aybr buffer and a positions list. The
 * list works as a stack that holds the start offset in aybr of each operand text built so far.
 * AppendTokenText reads a 16-bit code and picks one of three moves: push a new operand, put text
 * in front of the top operand, or fold several top operands into one. A fold inserts separator
 * commas and a leading text, either through CombineOperands or, for codes found through
 * RecordDefinition, through AppendFunction. UpdateStart then sets the start recorded for the
 * folded result. Every entry is an index into aybr, so callers must keep positions in step with
 * aybr across calls.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2
{
	/// <summary>
	/// Chooses how UpdateStart treats the top of positions after a fold. None leaves it alone.
	/// ReplaceLast overwrites the top entry with the folded result's start when an entry exists.
	/// ReplaceOrAdd does the same, and also pushes that start when the list is empty.
	/// </summary>
	private enum StartUpdate
	{
		None,
		ReplaceLast,
		ReplaceOrAdd
	}

	/// <summary>
	/// Needs at least two bytes from offset in tokenData, or BitConverter throws. When a fold
	/// fails, the method returns early, so neither aybr nor positions changes and the trailing
	/// append at the end is skipped. On success every branch falls through to that trailing append.
	/// </summary>
	private void AppendTokenText(byte[] tokenData, int offset, ArrayList positions)
	{
		// The same key goes unchanged to every RecordTableEnumerator.b call and to AppendFunction.
		int key = 12;
		// BitConverter reads the two bytes in the machine's byte order.
		ushort code = BitConverter.ToUInt16(tokenData, offset);
		switch (code)
		{
			// Prefix case: the text goes in front of the top operand and the stack is unchanged.
			// For example, with positions [0, 3] the text is inserted at index 3, and the top
			// entry 3 now marks the start of the prefixed operand.
			case 2:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 3:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 10:
				// Push case: a new entry records the current length of aybr before the text is
				// appended. For example, length 7 pushes 7, so the new operand spans from index 7
				// to the end.
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 15:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 16:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 17:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 18:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 19:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 20:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 21:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 22:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 23:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 24:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 25:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 26:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 27:
				// Arguments (2, 1, 1, ReplaceLast) need two operands. With positions [0, 5], one
				// comma goes at 5 and the text at 0. The top entry 5 is dropped, and the remaining
				// top is set to 0, leaving [0] for one merged operand.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 30:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 31:
				// Arguments (3, 2, 2, None) put commas at the starts of the top two operands and
				// the text at the third-from-top start. Positions [2, 6, 9] becomes [2]. None is
				// enough here because the surviving top already holds that start.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 32:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 33:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 34:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 35:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 38:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 39:
				// Arguments (2, 2, 1) remove the lower of the two entries instead of the top.
				// Positions [0, 5] drops 0 to give [5], then ReplaceLast rewrites it to 0, which
				// matches the result of the (2, 1, 1) form.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 2, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 40:
				// Arguments (3, 3, 3, ReplaceLast) remove all three operand entries. With [1, 4,
				// 8, 12] this leaves [1], which ReplaceLast overwrites with 4, so the folded text
				// joins the operand beneath it. With exactly three entries the list ends empty and
				// nothing is replaced.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 41:
				// Arguments (3, 3, 2) remove the two lower operand entries and keep the top one.
				// Positions [3, 6, 9] becomes [9], and ReplaceLast then sets it to 3.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 42:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 43:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 44:
				// ReplaceOrAdd acts like ReplaceLast here, because removing two entries from at
				// least three always leaves one. So the add branch of UpdateStart is not reached
				// from this call.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceOrAdd)) return;
				break;
			case 45:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 47:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 48:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 63:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 65:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceOrAdd)) return;
				break;
			case 66:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 67:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 68:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 69:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 71:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 72:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 73:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 74:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 75:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 76:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 77:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 83:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 97:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 98:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 99:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 105:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 111:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 112:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 113:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 114:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 117:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 118:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 119:
				// Arguments (4, 3, 3) fold four operands: three commas are inserted from the top
				// down, then the top three entries go. Positions [0, 2, 5, 7] becomes [0], which
				// already holds the start.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 121:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 127:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 128:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 129:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 130:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 131:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 140:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 141:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 142:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 143:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 163:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 164:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 165:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 184:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 189:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 190:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 195:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 196:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 198:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 199:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 212:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 213:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 214:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 215:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 221:
				PushOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 229:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 230:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 231:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 232:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 233:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 234:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 235:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 252:
				// With None, the outcome is the same as the ReplaceLast form of (2, 1, 1), because
				// the surviving entry already is the start.
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 273:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 274:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 275:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 276:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 277:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 278:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 279:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 280:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 281:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 282:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 283:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 284:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 285:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 286:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.None)) return;
				break;
			case 287:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 288:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 289:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.None)) return;
				break;
			case 290:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 291:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 292:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.None)) return;
				break;
			case 293:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.None)) return;
				break;
			case 294:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 295:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 296:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 297:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 298:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 299:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 300:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 301:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 302:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 303:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 304:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 305:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 306:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 307:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 308:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 309:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 3, 2, 2, StartUpdate.ReplaceLast)) return;
				break;
			case 310:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 311:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 312:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 313:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 314:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 315:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 316:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 4, 3, 3, StartUpdate.ReplaceLast)) return;
				break;
			case 325:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 326:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 327:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 328:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 331:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 332:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 337:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.None)) return;
				break;
			case 342:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 343:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			case 346:
				if (!CombineOperands(positions, RecordTableEnumerator.b("", key), 2, 1, 1, StartUpdate.ReplaceLast)) return;
				break;
			case 347:
				InsertAtLastOperand(positions, RecordTableEnumerator.b("", key));
				break;
			default:
				// Any other code is looked up by AppendFunction. An unknown code or too few
				// operands returns before anything changes, which also skips the trailing text.
				if (!AppendFunction(code, positions, key)) return;
				break;
		}
		// Runs only after a successful branch. The text goes at the very end of aybr, after the
		// top operand.
		aybr.Append(RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Makes the text a prefix of the top operand by inserting it at that operand's start, and
	/// leaves positions as it is. An empty positions list makes the indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	private void InsertAtLastOperand(ArrayList positions, string text)
	{
		int start = (int)positions[positions.Count - 1];
		aybr.Insert(start, text);
	}

	/// <summary>
	/// The start is recorded before the append, so the new entry marks where the text begins. Each
	/// call adds exactly one entry.
	/// </summary>
	private void PushOperand(ArrayList positions, string text)
	{
		positions.Add(aybr.Length);
		aybr.Append(text);
	}

	/// <summary>
	/// Folds the top operandCount operands into one. The count check comes before any edit, so a
	/// false return leaves aybr and positions untouched. removeFromEnd and removeCount choose which
	/// entries RemoveRange drops, counted from the end. update decides how UpdateStart restores the
	/// surviving top.
	/// </summary>
	private bool CombineOperands(ArrayList positions, string text, int operandCount, int removeFromEnd, int removeCount, StartUpdate update)
	{
		if (positions.Count < operandCount)
		{
			return false;
		}
		// Commas go in from the top operand downward, so each insertion lies above the offsets
		// still to be used. Going upward would shift them: with [0, 3, 6], inserting at 3 first
		// would move the character at 6 to 7. The commas leave the entries for the upper operands
		// off by the inserted characters. In every call here, the removal and UpdateStart below
		// drop or overwrite those entries.
		for (int i = 1; i < operandCount; i++)
		{
			aybr.Insert((int)positions[positions.Count - i], ',');
		}
		// When offsets increase up the list, this first operand's start lies below every comma
		// insertion point, so the commas do not move it.
		int start = (int)positions[positions.Count - operandCount];
		aybr.Insert(start, text);
		positions.RemoveRange(positions.Count - removeFromEnd, removeCount);
		UpdateStart(positions, start, update);
		return true;
	}

	/// <summary>
	/// Performs the same fold as CombineOperands. The operand count is MaxArgs from the
	/// RecordDefinition for code, and the leading text is its Name followed by the keyed text. A
	/// missing definition or too few entries returns false before any edit.
	/// </summary>
	private bool AppendFunction(ushort code, ArrayList positions, int key)
	{
		RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
		if (definition == null)
		{
			return false;
		}
		if (positions.Count < definition.MaxArgs)
		{
			return false;
		}
		for (int i = 1; i < definition.MaxArgs; i++)
		{
			aybr.Insert((int)positions[positions.Count - i], ',');
		}
		int start = (int)positions[positions.Count - definition.MaxArgs];
		aybr.Insert(start, definition.Name + RecordTableEnumerator.b("", key));
		// A single argument needs no removal. With MaxArgs 3 and positions [2, 5, 9],
		// RemoveRange(1, 2) leaves [2], which is the start.
		if (definition.MaxArgs > 1)
		{
			positions.RemoveRange(positions.Count - definition.MaxArgs + 1, definition.MaxArgs - 1);
		}
		// ReplaceLast here rewrites the top with start, which the removal has already left there,
		// including when MaxArgs is 1.
		UpdateStart(positions, start, StartUpdate.ReplaceLast);
		return true;
	}

	/// <summary>
	/// Changes only the top entry. With [4, 9] and start 2, ReplaceLast gives [4, 2]. With an empty
	/// list, ReplaceLast does nothing, while ReplaceOrAdd gives [2].
	/// </summary>
	private static void UpdateStart(ArrayList positions, int start, StartUpdate update)
	{
		if (update == StartUpdate.None)
		{
			return;
		}
		if (positions.Count > 0)
		{
			positions[positions.Count - 1] = start;
		}
		else if (update == StartUpdate.ReplaceOrAdd)
		{
			positions.Add(start);
		}
	}
}
