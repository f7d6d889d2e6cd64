/*
 * Rebuilds a formula's text in formulaBuilder from a 16-bit token code read at offset, using
 * positions as a stack of start indices, one per operand already written. Each case either wraps
 * the newest operand, pushes a new operand, or merges the top argCount operands into one call. The
 * call's arguments are separated with ';' and preceded by a name and the text from
 * RecordTableEnumerator.b. Callers must keep positions in step with formulaBuilder, since every
 * index is an offset into that text.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaPrinter2
{
    private void RenderTokens(byte[] data, int offset, ArrayList positions)
    {
        int key = 9;
        // The code is read from two bytes in the machine's byte order, and the call throws if
        // fewer than two bytes follow offset.
        ushort code = BitConverter.ToUInt16(data, offset);
        // The fixed-count function groups below keep this empty, so only the text from
        // RecordTableEnumerator.b goes before their first argument.
        string functionName = string.Empty;
        int argCount;
        int position;

        switch (code)
        {
            // operators applied to the last operand
            case 2: case 3: case 15: case 16: case 17: case 18: case 20: case 21:
            case 22: case 23: case 24: case 25: case 26: case 32: case 33: case 38:
            case 67: case 68: case 69: case 71: case 72: case 73: case 75: case 76:
            case 77: case 83: case 98: case 99: case 105: case 111: case 112: case 113:
            case 114: case 118: case 121: case 127: case 128: case 129: case 130: case 131:
            case 140: case 141: case 163: case 164: case 184: case 190: case 198: case 214:
            case 215: case 229: case 230: case 231: case 232: case 233: case 234: case 279:
            case 283: case 284: case 294: case 296: case 298: case 342: case 343: case 347:
                {
                    // This wraps the newest operand in place, leaving the stack size unchanged
                    // because the operand still starts at the same index.
                    position = (int)positions[positions.Count - 1];
                    formulaBuilder.Insert(position, RecordTableEnumerator.b("", key));
                    formulaBuilder.Append(RecordTableEnumerator.b("", key));
                    return;
                }

            // new operands pushed onto the stack
            case 10: case 19: case 34: case 35: case 63: case 74: case 221:
                {
                    // The new operand's start is recorded before its text is appended, so the
                    // index points at its first character.
                    positions.Add(formulaBuilder.Length);
                    formulaBuilder.Append(RecordTableEnumerator.b("", key));
                    formulaBuilder.Append(RecordTableEnumerator.b("", key));
                    return;
                }

            // functions with two arguments
            case 27: case 30: case 39: case 48: case 97: case 117: case 165: case 212:
            case 213: case 252: case 274: case 275: case 276: case 285: case 288: case 299:
            case 303: case 304: case 305: case 306: case 307: case 308: case 310: case 311:
            case 312: case 313: case 314: case 315: case 325: case 326: case 327: case 328:
            case 331: case 332: case 337: case 346:
                argCount = 2;
                break;

            // functions with three arguments
            case 31: case 40: case 41: case 42: case 43: case 44: case 45: case 47:
            case 65: case 66: case 142: case 189: case 195: case 196: case 199: case 235:
            case 277: case 278: case 280: case 281: case 282: case 287: case 290: case 291:
            case 292: case 295: case 297: case 300: case 301: case 309:
                argCount = 3;
                break;

            // functions with four arguments
            case 119: case 143: case 273: case 286: case 289: case 293: case 302: case 316:
                argCount = 4;
                break;

            default:
                {
                    // For a code the lookup doesn't know, the method returns with both the builder
                    // and the stack unchanged.
                    RecordDefinition definition = RecordDefinition.FindRecordByCode(code);
                    if (definition == null)
                        return;
                    functionName = definition.Name;
                    argCount = definition.MaxArgs;
                    break;
                }
        }

        // If there are too few operands for the call, the method returns without changing
        // anything.
        if (positions.Count < argCount)
            return;

        // Separators are inserted from the newest operand back to older ones, so each insert lands
        // after every index still to be used. For example, with starts 5, 9 and 14, ';' goes in at
        // 14 and then at 9, and index 5 stays valid.
        for (int index = 1; index < argCount; index++)
        {
            position = (int)positions[positions.Count - index];
            formulaBuilder.Insert(position, ';');
        }

        // The oldest of the call's operands marks where the whole call begins.
        position = (int)positions[positions.Count - argCount];
        formulaBuilder.Insert(position, functionName + RecordTableEnumerator.b("", key));

        // The call's operands other than the first are dropped from the stack, so the call becomes
        // a single operand.
        if (argCount > 1)
            positions.RemoveRange(positions.Count - argCount + 1, argCount - 1);

        // The top entry now holds the call's start, which for argCount 3 above is 5.
        if (positions.Count > 0)
            positions[positions.Count - 1] = position;

        formulaBuilder.Append(RecordTableEnumerator.b("", key));
    }
}
