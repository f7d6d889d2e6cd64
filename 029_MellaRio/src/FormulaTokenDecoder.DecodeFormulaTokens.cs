/*
 * Rebuilds formula text from a series of 16-bit token codes. It treats operandStarts as a stack of
 * positions, each marking where one operand's text begins in the shared formulaText buffer.
 * DecodeFormulaTokens reads one code and picks one of three edits. PushOperandText appends new
 * text and pushes its position, InsertBeforeLastOperand puts text in front of the top operand
 * without changing the stack, and JoinArguments merges the top several operands into one
 * comma-separated piece. Codes without their own case take their name and argument count from
 * RecordDefinition.FindRecordByCode. The stack and formulaText must be changed together, because
 * text inserted ahead of a recorded position leaves that entry pointing at the wrong character.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTokenDecoder
{
    /// <summary>
    /// Handles the token whose code sits at offset in data, editing formulaText and operandStarts
    /// in place. A case either succeeds and falls through to the append at the end of the method,
    /// or returns early. It returns early when JoinArguments finds too few operands or when the
    /// code has no RecordDefinition. Both early returns happen before any edit, so a failed token
    /// leaves no partial text behind and the closing append is skipped as well.
    /// </summary>
    private void DecodeFormulaTokens(byte[] data, int offset, ArrayList operandStarts)
    {
        // Passed unchanged to every b call below.
        int key = 2;
        // Reads two bytes starting at offset in the machine's byte order; BitConverter throws if
        // fewer than two bytes remain from offset. Only this code is read here; the rest of data
        // is not consulted.
        ushort code = BitConverter.ToUInt16(data, offset);
        // Each case takes one of three paths: prefix the top operand, push a new operand, or join
        // a fixed number of operands. The argument count and the dropAllArguments flag differ per
        // code, so moving a code to another case changes how many stack entries it consumes.
        switch (code)
        {
            // Prefix case: the b text goes in front of the top operand, so the stack keeps its
            // size and its top entry now points at the prefix. Example: buffer "12" with stack [0]
            // becomes the b text followed by "12", and the stack is still [0].
            case 2:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 3:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            // Zero-operand case: the b text is appended as a new operand, growing the stack by
            // one. With buffer "ab" and stack [0], the new entry is 2 and the stack becomes [0,2].
            case 10:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 15:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 16:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 17:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 18:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 19:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 20:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 21:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 22:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 23:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 24:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 25:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 26:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            // Two-argument join without dropping: the top two operands become one, leaving a
            // single entry at the start of the inserted text. With fewer than two entries the
            // method returns and nothing is appended.
            case 27:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 30:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 31:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 32:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 33:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 34:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 35:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 38:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 39:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            // dropAllArguments is true here, so all three operands are removed, and the entry
            // below them, if any, is overwritten with the joined text's start. The stack ends one
            // entry shorter than after a join with false.
            case 40:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 41:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 42:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 43:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 44:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 45:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 47:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 48:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 63:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 65:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 66:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 67:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 68:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 69:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 71:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 72:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 73:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 74:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 75:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 76:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 77:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 83:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 97:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 98:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 99:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 105:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 111:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 112:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 113:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 114:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 117:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 118:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 119:
                // Four operands are joined, so three commas are inserted; fewer than four entries
                // aborts the token.
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 121:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 127:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 128:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 129:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 130:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 131:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 140:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 141:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 142:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 143:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 163:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 164:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 165:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 184:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 189:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 190:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 195:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 196:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 198:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 199:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 212:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 213:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 214:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 215:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 221:
                PushOperandText(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 229:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 230:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 231:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 232:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 233:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 234:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 235:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 252:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 273:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 274:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 275:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 276:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 277:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 278:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 279:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 280:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 281:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 282:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 283:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 284:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 285:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 286:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 287:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 288:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 289:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 290:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 291:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 292:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 293:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 294:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 295:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 296:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 297:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 298:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 299:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 300:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 301:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 302:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 303:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 304:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 305:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 306:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 307:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 308:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 309:
                if (!JoinArguments(operandStarts, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 310:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 311:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 312:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 313:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 314:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 315:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 316:
                if (!JoinArguments(operandStarts, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 325:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 326:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            // Both codes share one body, so they join the same number of operands with the same b
            // text.
            case 327:
            case 337:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 328:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 331:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 332:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 342:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 343:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            case 346:
                if (!JoinArguments(operandStarts, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 347:
                InsertBeforeLastOperand(operandStarts, RecordTableEnumerator.b("", key));
                break;
            // Codes without an explicit case fall back to the record lookup, and the argument
            // count comes from definition.MaxArgs rather than a fixed number.
            default:
                {
                    RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
                    // An unknown code is ignored: no edit is made and the closing append below is
                    // skipped.
                    if (definition == null)
                        return;
                    // The prefix is the record name followed by the b text, inserted before the
                    // first of MaxArgs operands. Because dropAllArguments is false, those operands
                    // remain on the stack as one merged entry.
                    if (!JoinArguments(operandStarts, definition.MaxArgs, definition.Name + RecordTableEnumerator.b("", key), false))
                        return;
                    break;
                }
        }
        // Reached only when the chosen case succeeded. The b text is appended at the very end of
        // formulaText and no stack entry is added for it, so it becomes part of whichever operand
        // is on top.
        formulaText.Append(RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Puts text immediately before the top operand. Entries lower in the stack point at earlier
    /// positions and are unaffected. The top entry keeps its value, so it now covers the inserted
    /// text as well. Requires at least one entry, and the stack size does not change.
    /// </summary>
    private void InsertBeforeLastOperand(ArrayList operandStarts, string text)
    {
        int start = (int)operandStarts[operandStarts.Count - 1];
        // Inserting at the start keeps the operand's own text after the prefix. Example: buffer
        // "abcd", stack [0,2], text "X" gives "abXcd"; the stack stays [0,2] and its top now
        // covers "Xcd".
        formulaText.Insert(start, text);
    }

    /// <summary>
    /// Starts a new operand at the current end of formulaText, so the pushed entry points at the
    /// first character of text. Example: with a length of 5 and a three-character text, 5 is pushed
    /// and the buffer grows to 8.
    /// </summary>
    private void PushOperandText(ArrayList operandStarts, string text)
    {
        // Recording Length before Append is what makes the entry the operand's start; reversing
        // the two lines would point it past the text.
        operandStarts.Add(formulaText.Length);
        formulaText.Append(text);
    }

    /// <summary>
    /// Merges the top argumentCount operands into one. Commas go in front of every joined operand
    /// except the lowest, and then text goes in front of the lowest. Returns false without touching
    /// anything when the stack is too short. Otherwise the stack keeps one entry for the merged
    /// text, or, with dropAllArguments, loses every joined entry and moves the entry below to the
    /// merged text's start.
    /// </summary>
    private bool JoinArguments(ArrayList operandStarts, int argumentCount, string text, bool dropAllArguments)
    {
        // Checking before any edit means a false result leaves formulaText and operandStarts
        // exactly as they were, which is what lets the caller simply return.
        if (operandStarts.Count < argumentCount)
            return false;
        // Walks from the top operand downward, inserting at the highest position first. Each
        // insert only shifts text at or above positions already used, so the lower entries still
        // to be read stay correct. The used entries are not adjusted, which does not matter
        // because they are removed afterwards.
        for (int index = 1; index < argumentCount; index++)
        {
            // Trace with buffer "xyyzzz", stack [0,1,3] and argumentCount 3: index 1 inserts at 3,
            // giving "xyy,zzz", and index 2 inserts at 1, giving "x,yy,zzz".
            int position = (int)operandStarts[operandStarts.Count - index];
            formulaText.Insert(position, ',');
        }
        // The lowest joined operand's start is not shifted by the commas, which all landed above
        // it; in the trace it is 0.
        int start = (int)operandStarts[operandStarts.Count - argumentCount];
        // Putting text before the first argument yields text followed by "x,yy,zzz". Every entry
        // above start is now stale by the length of text plus the commas, which is why only start
        // is kept below.
        formulaText.Insert(start, text);
        // The two branches differ only in how many entries survive: false leaves Count -
        // argumentCount + 1 entries and true leaves Count - argumentCount.
        if (dropAllArguments)
        {
            // With stack [0,2,3,5] and argumentCount 3, this leaves [0]; the next line then sets
            // that entry to 2, the start of the joined text.
            operandStarts.RemoveRange(operandStarts.Count - argumentCount, argumentCount);
            // Skipped on an empty stack, so a join that consumed every operand leaves
            // operandStarts empty.
            if (operandStarts.Count > 0)
                operandStarts[operandStarts.Count - 1] = start;
        }
        else if (argumentCount > 1)
        {
            // Removes the entries of the second through last joined operands and keeps the lowest
            // one, whose start now begins the inserted text, so [0,1,3] becomes [0]. With
            // argumentCount 1 nothing is removed and only the prefix is added.
            operandStarts.RemoveRange(operandStarts.Count - argumentCount + 1, argumentCount - 1);
        }
        return true;
    }
}
