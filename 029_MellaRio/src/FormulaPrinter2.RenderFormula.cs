/*
 * Rebuilds the text of a function call inside a formula that is being rendered into the shared
 * formulaBuilder. It works from a small binary record and a list of text offsets where earlier
 * operands begin. RenderFormula reads an argument count and a function index, separates the
 * operands already in the builder with ';', inserts a leading text at the start of the first
 * operand and appends a closing text at the end. It then collapses the operands' offsets into one,
 * so the whole call counts as a single operand for the next rendering step. Index 255 is handed to
 * JoinOperands instead.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaPrinter2
{
    /// <summary>
    /// Expects data[offset] to hold the argument count and the next two bytes to hold the function
    /// index. positions holds, in ascending order, the builder offset where each pending operand
    /// starts, with the latest operand last. On a normal return the call's operands are replaced by
    /// one entry marking where the call starts.
    /// </summary>
    private void RenderFormula(byte[] data, int offset, ArrayList positions)
    {
        // The same key is passed to every RecordTableEnumerator.b call in this method.
        int key = 12;
        // BitConverter reads the two bytes in the machine's byte order, so on a little-endian host
        // the bytes 0x05, 0x00 give index 5.
        ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
        // Index 255 is rendered entirely by JoinOperands, so none of the separator or offset
        // handling below applies to it.
        if (functionIndex == 255)
        {
            JoinOperands(data, offset, positions);
            return;
        }

        // The count is read from a single byte, so it ranges from 0 to 255.
        int argumentCount = data[offset];
        // Inserts argumentCount - 1 separators, walking from the last operand's start back toward
        // the second operand's start. Going backwards matters because inserting at a later offset
        // leaves every earlier stored offset correct, so each lookup still hits the right spot.
        for (int argument = 1; argument < argumentCount; argument++)
        {
            // For example, with positions [0, 4, 9] and three arguments, ';' goes in at 9 first
            // and then at 4, turning operand text "abc" laid out as a|b|c into "a;b;c".
            int separatorPosition = (int)positions[positions.Count - argument];
            formulaBuilder.Insert(separatorPosition, ';');
        }

        int position;
        // This is the index of the first operand's offset, and with no arguments it equals
        // positions.Count.
        int firstArgument = positions.Count - argumentCount;
        // A call with no arguments has no operand to attach to, so its text starts at the current
        // end of the builder. That offset is pushed as a new operand entry.
        if (firstArgument >= positions.Count)
        {
            position = formulaBuilder.Length;
            positions.Add(position);
        }
        else
        {
            // Otherwise the leading text goes in front of the first operand, ahead of all the
            // separators placed above.
            position = (int)positions[firstArgument];
        }

        // Each listed index inserts a text from RecordTableEnumerator.b, and every other index
        // takes its name from RecordDefinition.
        switch (functionIndex)
        {
            case 0: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 1: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 4: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 5: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 6: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 7: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 8: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 9: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 11: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 12: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 13: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 14: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 28: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 29: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 36: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 37: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 46: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 49: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 50: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 51: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 52: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 56: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 57: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 59: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 62: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 64: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 70: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 78: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 82: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 100: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 101: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 102: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 109: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 115: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 116: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 120: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 124: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 125: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 144: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 148: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 169: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 183: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 193: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 194: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 197: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 204: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 216: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 219: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 220: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 227: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 228: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 269: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 270: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 272: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 317: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 318: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 319: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 320: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 321: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 322: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 323: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 324: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 329: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 330: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 336: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 344: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 345: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 354: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 358: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 359: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 361: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 363: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 364: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 366: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            case 367: formulaBuilder.Insert(position, RecordTableEnumerator.b("", key)); break;
            default:
                // Looks up the function index as a record code.
                RecordDefinition definition = RecordDefinition.FindRecordByCode(functionIndex);
                // With no definition the method returns here. The separators already inserted stay
                // in the builder, no closing text is appended, and positions keeps one entry per
                // operand.
                if (definition == null)
                {
                    return;
                }
                // Inserts the definition's name followed by the same kind of text from b that the
                // listed cases insert on their own.
                formulaBuilder.Insert(position, definition.Name + RecordTableEnumerator.b("", key));
                break;
        }

        // With zero or one argument there are no extra offsets to collapse.
        if (argumentCount - 1 > 0)
        {
            // Drops every operand offset after the first, keeping the call's start. In the
            // example, [0, 4, 9] with three arguments calls RemoveRange(1, 2) and becomes [0].
            // That offset stays valid because all insertions happened at or after it.
            positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
        }
        // The closing text is appended at the very end, after the last operand. This step is
        // reached for every index except 255 and codes that have no definition.
        formulaBuilder.Append(RecordTableEnumerator.b("", key));
    }
}
