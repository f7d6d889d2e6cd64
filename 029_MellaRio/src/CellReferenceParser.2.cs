/*
 * Turns one parsed formula node into encoded bytes. The bytes are stored on the node through
 * Payload, and inline arrays also append a data block to Chunks and add its length to PayloadSize.
 * Array, Literal and UserFunction nodes are encoded in the first switch. Every other node is
 * looked up by label in a function table: the index either picks a fixed RecordTokens payload or,
 * after an argument-count check, a numeric id passed to EncodeCellRecord, EncodeIndexedRecord or
 * EncodeTypeHeader. Both name tables are static dictionaries built on first use and reused
 * afterwards. Rejected input ends in FormulaException3, and names found in neither table fall back
 * to WriteFormula or ParseTokens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class CellReferenceParser
{
    /// <summary>
    /// Name-to-index table for Literal nodes. It is static, so it is built once on first use and
    /// then shared by every instance. Lookups pass the uppercased label, so a key only matches
    /// input whose uppercase form equals that key as stored.
    /// </summary>
    private static Dictionary<string, int> literalCodes;
    /// <summary>
    /// Name-to-index table for function nodes, mapping 263 keys to the indices 0 to 262. It is
    /// lazily built and static like literalCodes, but it is looked up with the label exactly as
    /// given, with no case conversion.
    /// </summary>
    private static Dictionary<string, int> functionCodes;

    /// <summary>
    /// Encodes node for the requested valueKind and returns a ValueKind2 array. That array is
    /// either a shared FunctionDef array, a new one-element array holding valueKind, or whatever
    /// the called encoder returns. flags is never read here; it is only forwarded to the encoder
    /// helpers and ParseTokens. Many paths replace node's payload as a side effect.
    /// </summary>
    private ValueKind2[] EncodeCellRecords(SpreadsheetNode node, ValueKind2 valueKind, ParseFlags flags)
    {
        // Second argument given to every CellsColor.b call below, both for table keys and for the
        // label of the synthetic child added for indices 197 to 199; all those calls share this
        // one value.
        int stringKey = 2;
        string label = node.Label();
        // A node without a label returns before its kind is examined. This matters because both
        // later lookups need a non-null label: ToUpper on null throws NullReferenceException, and
        // Dictionary.TryGetValue with a null key throws ArgumentNullException.
        if (label == null)
        {
            // The unlabeled case always gets the fixed awcq payload and RefParams, whatever
            // valueKind or node kind was passed in.
            node.Payload(RecordTokens.awcq);
            return FunctionDef.RefParams;
        }

        // Every branch of this switch returns or throws, so any node kind other than these three
        // continues to the function-name lookup after the switch.
        switch (node.NodeKind())
        {
            case NodeKind3.Array:
            {
                // An array node must carry at least one child. A null or empty child list throws
                // the same FormulaException3 that a function with an unaccepted argument count
                // throws further down.
                if (node.Children() == null || node.Children().Count == 0)
                {
                    throw new FormulaException3(ErrorCode.lpb, DefaultPrefix);
                }
                // Only the first child is examined; it is expected to hold the whole grid as a
                // jagged SpreadsheetNode array indexed as rows[row][column].
                object first = node.Children()[0];
                // A null first child still produces an array record instead of an error. This case
                // always writes 96 into byte 0 of the 15-byte payload, even when valueKind is
                // Value.
                if (first == null)
                {
                    node.Payload(new byte[15]);
                    node.Payload()[0] = 96;
                    // PayloadSize is advanced by the same 8 bytes that are appended to Chunks on
                    // the next line, so the counter keeps matching the total length of the chunks
                    // this method adds.
                    PayloadSize += 8;
                    // The appended block is 8 zeroed bytes, the same length as the two-count
                    // header written for a real grid below.
                    Chunks.Add(new byte[8]);
                    return FunctionDef.ArrayParams;
                }
                SpreadsheetNode[][] rows = first as SpreadsheetNode[][];
                // A first child of any other type returns ArrayParams without setting a payload or
                // adding a chunk, so the node keeps whatever payload it had before.
                if (rows == null)
                {
                    return FunctionDef.ArrayParams;
                }
                // The payload is 15 bytes long and only byte 0 is set here; the other 14 stay
                // zero.
                node.Payload(new byte[15]);
                // Byte 0 depends on the requested kind: 64 when Value is requested and 96 for
                // every other ValueKind2, including Reference and Array.
                if (valueKind != ValueKind2.Value)
                {
                    node.Payload()[0] = 96;
                }
                else
                {
                    node.Payload()[0] = 64;
                }
                // Collects each element's encoded bytes in row-major order, so they can be copied
                // into a single buffer once the total size is known.
                ArrayList parts = new ArrayList();
                // Starts at 8 to reserve room for the two 4-byte counts written at the front of
                // the block.
                int size = 8;
                for (int row = 0; row < rows.Length; row++)
                {
                    // Every element of every row is encoded, but only rows[0].Length is written as
                    // the column count below, so the header reflects the first row's length even
                    // when rows differ in length.
                    for (int column = 0; column < rows[row].Length; column++)
                    {
                        SpreadsheetNode item = rows[row][column];
                        // Each element goes through WriteConstant before its Payload() is read and
                        // measured, so the bytes collected and counted are the ones present after
                        // that call; reversing the two steps would copy the earlier payload.
                        WriteConstant(item);
                        parts.Add(item.Payload());
                        // Payload() is read twice per element, once here and once when added to
                        // parts; both reads happen after WriteConstant, so the counted length and
                        // the stored bytes agree.
                        size += item.Payload().Length;
                    }
                }
                // Worked example: a grid of 2 rows by 3 columns, where each element ends up with a
                // 9-byte payload, gives size = 8 + 6 × 9 = 62. A 62-byte block is added to Chunks,
                // and PayloadSize grows by 62.
                byte[] buffer = new byte[size];
                // The buffer is added to Chunks before it is filled. The copies below write into
                // the same array object, so the stored chunk ends up holding the finished bytes.
                Chunks.Add(buffer);
                PayloadSize += size;
                // Bytes 0 to 3 take the column count and bytes 4 to 7 the row count, each as a
                // 4-byte int in the machine's byte order from BitConverter. With an empty rows
                // array, rows[0] throws IndexOutOfRangeException here, after the 8-byte buffer has
                // already been added to Chunks and counted in PayloadSize.
                Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
                Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
                // Element bytes follow the header back to back. In the example above they start at
                // offsets 8, 17, 26, 35, 44 and 53, and the last one ends exactly at 62.
                int offset = 8;
                for (int index = 0; index < parts.Count; index++)
                {
                    // parts is an untyped ArrayList, so each entry is cast back to byte[] before
                    // copying; it only ever holds the Payload() arrays added above.
                    byte[] part = (byte[])parts[index];
                    Array.Copy(part, 0, buffer, offset, part.Length);
                    offset += part.Length;
                }
                return FunctionDef.ArrayParams;
            }
            case NodeKind3.Literal:
            {
                // The uppercase conversion uses the current culture's rules, because ToUpper is
                // called without a culture argument.
                string upper = label.ToUpper();
                // The table is filled only on the first Literal lookup. The local map is assigned
                // to the field only after every Add succeeds, so if an Add throws, the field stays
                // null and the next call builds the table again.
                if (literalCodes == null)
                {
                    // The capacity of 12 matches the twelve entries added. Their indices, 0 to 11,
                    // are exactly the case numbers of the switch below.
                    Dictionary<string, int> map = new Dictionary<string, int>(12);
                    map.Add("", 0);
                    // All later keys come from CellsColor.b with stringKey. Only the index values
                    // matter to the code below, since they select the payload.
                    map.Add(CellsColor.b("", stringKey), 1);
                    map.Add(CellsColor.b("", stringKey), 2);
                    map.Add(CellsColor.b("", stringKey), 3);
                    map.Add(CellsColor.b("", stringKey), 4);
                    map.Add(CellsColor.b("", stringKey), 5);
                    map.Add(CellsColor.b("", stringKey), 6);
                    map.Add(CellsColor.b("", stringKey), 7);
                    map.Add(CellsColor.b("", stringKey), 8);
                    map.Add(CellsColor.b("", stringKey), 9);
                    map.Add(CellsColor.b("", stringKey), 10);
                    map.Add(CellsColor.b("", stringKey), 11);
                    literalCodes = map;
                }
                int literalIndex;
                // A hit selects one of the fixed payloads below. A miss, or an index with no case,
                // falls through to WriteFormula after the switch.
                if (literalCodes.TryGetValue(upper, out literalIndex))
                {
                    switch (literalIndex)
                    {
                        // Indices 0 and 1 share one encoding: a 3-byte payload with 23 in byte 0
                        // and zeros after it.
                        case 0:
                        case 1:
                            node.Payload(new byte[3]);
                            node.Payload()[0] = 23;
                            return FunctionDef.ValueParams;
                        // Indices 2 to 8 all use first byte 28 and differ only in the second byte
                        // (0, 7, 15, 23, 29, 36 or 42). Every one of them returns ValueParams.
                        case 2:
                            node.Payload(new byte[] { 28, 0 });
                            return FunctionDef.ValueParams;
                        case 3:
                            node.Payload(new byte[] { 28, 7 });
                            return FunctionDef.ValueParams;
                        case 4:
                            node.Payload(new byte[] { 28, 15 });
                            return FunctionDef.ValueParams;
                        case 5:
                            node.Payload(new byte[] { 28, 23 });
                            return FunctionDef.ValueParams;
                        case 6:
                            node.Payload(new byte[] { 28, 29 });
                            return FunctionDef.ValueParams;
                        case 7:
                            node.Payload(new byte[] { 28, 36 });
                            return FunctionDef.ValueParams;
                        case 8:
                            node.Payload(new byte[] { 28, 42 });
                            return FunctionDef.ValueParams;
                        // Indices 9 and 10 use first byte 29 with a second byte of 0 or 1. Unlike
                        // the group with first byte 28, they return RefParams.
                        case 9:
                            node.Payload(new byte[] { 29, 0 });
                            return FunctionDef.RefParams;
                        case 10:
                            node.Payload(new byte[] { 29, 1 });
                            return FunctionDef.RefParams;
                        // Index 11 is the single byte 21. It returns a new array holding the
                        // caller's valueKind instead of a shared FunctionDef array, so the
                        // requested kind passes through unchanged.
                        case 11:
                            node.Payload(new byte[] { 21 });
                            return new ValueKind2[] { valueKind };
                    }
                }
                // A label missing from the literal table is handed to WriteFormula with the
                // requested kind. This path returns RefParams in every case, whatever WriteFormula
                // does.
                WriteFormula(node, valueKind);
                return FunctionDef.RefParams;
            }
            case NodeKind3.UserFunction:
            {
                // A missing child list counts as zero arguments here. This differs from the
                // function lookup below, where a missing list gives -1.
                int argumentCount = node.Children() == null ? 0 : node.Children().Count;
                // At most 254 arguments are allowed because the stored count is argumentCount + 1
                // and must fit in one byte: 254 arguments store 255, while 255 arguments would
                // wrap to 0.
                if (argumentCount > 254)
                {
                    throw new FormulaException3(ErrorCode.lpb, DefaultPrefix);
                }
                // Layout of the 4-byte payload: byte 0 depends on valueKind, byte 1 holds the
                // adjusted count, byte 2 is 255, and byte 3 stays zero.
                node.Payload(new byte[4]);
                // Reference, Value and Array select 34, 66 and 98. Any other ValueKind2 has no
                // case here and leaves byte 0 at zero.
                switch (valueKind)
                {
                    case ValueKind2.Reference:
                        node.Payload()[0] = 34;
                        break;
                    case ValueKind2.Value:
                        node.Payload()[0] = 66;
                        break;
                    case ValueKind2.Array:
                        node.Payload()[0] = 98;
                        break;
                }
                // Example: a call with 3 arguments stores 4 here. A node with no child list or an
                // empty one stores 1.
                node.Payload()[1] = (byte)(argumentCount + 1);
                node.Payload()[2] = 255;
                // Returns RefParams whatever valueKind was requested; the requested kind only
                // affects byte 0.
                return FunctionDef.RefParams;
            }
        }

        // Built on the first lookup of a node that is not an Array, Literal or UserFunction, then
        // reused. As with literalCodes, the field is set only after all 263 entries are added, so
        // a failed Add leaves it null. The capacity equals the entry count, and the switch below
        // has a case label for each index from 0 to 262.
        if (functionCodes == null)
        {
            Dictionary<string, int> map = new Dictionary<string, int>(263);
            // Every key comes from CellsColor.b with stringKey. The int value is used only to pick
            // a case in the switch below and is never written into any payload.
            map.Add(CellsColor.b("", stringKey), 0);
            map.Add(CellsColor.b("", stringKey), 1);
            map.Add(CellsColor.b("", stringKey), 2);
            map.Add(CellsColor.b("", stringKey), 3);
            map.Add(CellsColor.b("", stringKey), 4);
            map.Add(CellsColor.b("", stringKey), 5);
            map.Add(CellsColor.b("", stringKey), 6);
            map.Add(CellsColor.b("", stringKey), 7);
            map.Add(CellsColor.b("", stringKey), 8);
            map.Add(CellsColor.b("", stringKey), 9);
            map.Add(CellsColor.b("", stringKey), 10);
            map.Add(CellsColor.b("", stringKey), 11);
            map.Add(CellsColor.b("", stringKey), 12);
            map.Add(CellsColor.b("", stringKey), 13);
            map.Add(CellsColor.b("", stringKey), 14);
            map.Add(CellsColor.b("", stringKey), 15);
            map.Add(CellsColor.b("", stringKey), 16);
            map.Add(CellsColor.b("", stringKey), 17);
            map.Add(CellsColor.b("", stringKey), 18);
            map.Add(CellsColor.b("", stringKey), 19);
            map.Add(CellsColor.b("", stringKey), 20);
            map.Add(CellsColor.b("", stringKey), 21);
            map.Add(CellsColor.b("", stringKey), 22);
            map.Add(CellsColor.b("", stringKey), 23);
            map.Add(CellsColor.b("", stringKey), 24);
            map.Add(CellsColor.b("", stringKey), 25);
            map.Add(CellsColor.b("", stringKey), 26);
            map.Add(CellsColor.b("", stringKey), 27);
            map.Add(CellsColor.b("", stringKey), 28);
            map.Add(CellsColor.b("", stringKey), 29);
            map.Add(CellsColor.b("", stringKey), 30);
            map.Add(CellsColor.b("", stringKey), 31);
            map.Add(CellsColor.b("", stringKey), 32);
            map.Add(CellsColor.b("", stringKey), 33);
            map.Add(CellsColor.b("", stringKey), 34);
            map.Add(CellsColor.b("", stringKey), 35);
            map.Add(CellsColor.b("", stringKey), 36);
            map.Add(CellsColor.b("", stringKey), 37);
            map.Add(CellsColor.b("", stringKey), 38);
            map.Add(CellsColor.b("", stringKey), 39);
            map.Add(CellsColor.b("", stringKey), 40);
            map.Add(CellsColor.b("", stringKey), 41);
            map.Add(CellsColor.b("", stringKey), 42);
            map.Add(CellsColor.b("", stringKey), 43);
            map.Add(CellsColor.b("", stringKey), 44);
            map.Add(CellsColor.b("", stringKey), 45);
            map.Add(CellsColor.b("", stringKey), 46);
            map.Add(CellsColor.b("", stringKey), 47);
            map.Add(CellsColor.b("", stringKey), 48);
            map.Add(CellsColor.b("", stringKey), 49);
            map.Add(CellsColor.b("", stringKey), 50);
            map.Add(CellsColor.b("", stringKey), 51);
            map.Add(CellsColor.b("", stringKey), 52);
            map.Add(CellsColor.b("", stringKey), 53);
            map.Add(CellsColor.b("", stringKey), 54);
            map.Add(CellsColor.b("", stringKey), 55);
            map.Add(CellsColor.b("", stringKey), 56);
            map.Add(CellsColor.b("", stringKey), 57);
            map.Add(CellsColor.b("", stringKey), 58);
            map.Add(CellsColor.b("", stringKey), 59);
            map.Add(CellsColor.b("", stringKey), 60);
            map.Add(CellsColor.b("", stringKey), 61);
            map.Add(CellsColor.b("", stringKey), 62);
            map.Add(CellsColor.b("", stringKey), 63);
            map.Add(CellsColor.b("", stringKey), 64);
            map.Add(CellsColor.b("", stringKey), 65);
            map.Add(CellsColor.b("", stringKey), 66);
            map.Add(CellsColor.b("", stringKey), 67);
            map.Add(CellsColor.b("", stringKey), 68);
            map.Add(CellsColor.b("", stringKey), 69);
            map.Add(CellsColor.b("", stringKey), 70);
            map.Add(CellsColor.b("", stringKey), 71);
            map.Add(CellsColor.b("", stringKey), 72);
            map.Add(CellsColor.b("", stringKey), 73);
            map.Add(CellsColor.b("", stringKey), 74);
            map.Add(CellsColor.b("", stringKey), 75);
            map.Add(CellsColor.b("", stringKey), 76);
            map.Add(CellsColor.b("", stringKey), 77);
            map.Add(CellsColor.b("", stringKey), 78);
            map.Add(CellsColor.b("", stringKey), 79);
            map.Add(CellsColor.b("", stringKey), 80);
            map.Add(CellsColor.b("", stringKey), 81);
            map.Add(CellsColor.b("", stringKey), 82);
            map.Add(CellsColor.b("", stringKey), 83);
            map.Add(CellsColor.b("", stringKey), 84);
            map.Add(CellsColor.b("", stringKey), 85);
            map.Add(CellsColor.b("", stringKey), 86);
            map.Add(CellsColor.b("", stringKey), 87);
            map.Add(CellsColor.b("", stringKey), 88);
            map.Add(CellsColor.b("", stringKey), 89);
            map.Add(CellsColor.b("", stringKey), 90);
            map.Add(CellsColor.b("", stringKey), 91);
            map.Add(CellsColor.b("", stringKey), 92);
            map.Add(CellsColor.b("", stringKey), 93);
            map.Add(CellsColor.b("", stringKey), 94);
            map.Add(CellsColor.b("", stringKey), 95);
            map.Add(CellsColor.b("", stringKey), 96);
            map.Add(CellsColor.b("", stringKey), 97);
            map.Add(CellsColor.b("", stringKey), 98);
            map.Add(CellsColor.b("", stringKey), 99);
            map.Add(CellsColor.b("", stringKey), 100);
            map.Add(CellsColor.b("", stringKey), 101);
            map.Add(CellsColor.b("", stringKey), 102);
            map.Add(CellsColor.b("", stringKey), 103);
            map.Add(CellsColor.b("", stringKey), 104);
            map.Add(CellsColor.b("", stringKey), 105);
            map.Add(CellsColor.b("", stringKey), 106);
            map.Add(CellsColor.b("", stringKey), 107);
            map.Add(CellsColor.b("", stringKey), 108);
            map.Add(CellsColor.b("", stringKey), 109);
            map.Add(CellsColor.b("", stringKey), 110);
            map.Add(CellsColor.b("", stringKey), 111);
            map.Add(CellsColor.b("", stringKey), 112);
            map.Add(CellsColor.b("", stringKey), 113);
            map.Add(CellsColor.b("", stringKey), 114);
            map.Add(CellsColor.b("", stringKey), 115);
            map.Add(CellsColor.b("", stringKey), 116);
            map.Add(CellsColor.b("", stringKey), 117);
            map.Add(CellsColor.b("", stringKey), 118);
            map.Add(CellsColor.b("", stringKey), 119);
            map.Add(CellsColor.b("", stringKey), 120);
            map.Add(CellsColor.b("", stringKey), 121);
            map.Add(CellsColor.b("", stringKey), 122);
            map.Add(CellsColor.b("", stringKey), 123);
            map.Add(CellsColor.b("", stringKey), 124);
            map.Add(CellsColor.b("", stringKey), 125);
            map.Add(CellsColor.b("", stringKey), 126);
            map.Add(CellsColor.b("", stringKey), 127);
            map.Add(CellsColor.b("", stringKey), 128);
            map.Add(CellsColor.b("", stringKey), 129);
            map.Add(CellsColor.b("", stringKey), 130);
            map.Add(CellsColor.b("", stringKey), 131);
            map.Add(CellsColor.b("", stringKey), 132);
            map.Add(CellsColor.b("", stringKey), 133);
            map.Add(CellsColor.b("", stringKey), 134);
            map.Add(CellsColor.b("", stringKey), 135);
            map.Add(CellsColor.b("", stringKey), 136);
            map.Add(CellsColor.b("", stringKey), 137);
            map.Add(CellsColor.b("", stringKey), 138);
            map.Add(CellsColor.b("", stringKey), 139);
            map.Add(CellsColor.b("", stringKey), 140);
            map.Add(CellsColor.b("", stringKey), 141);
            map.Add(CellsColor.b("", stringKey), 142);
            map.Add(CellsColor.b("", stringKey), 143);
            map.Add(CellsColor.b("", stringKey), 144);
            map.Add(CellsColor.b("", stringKey), 145);
            map.Add(CellsColor.b("", stringKey), 146);
            map.Add(CellsColor.b("", stringKey), 147);
            map.Add(CellsColor.b("", stringKey), 148);
            map.Add(CellsColor.b("", stringKey), 149);
            map.Add(CellsColor.b("", stringKey), 150);
            map.Add(CellsColor.b("", stringKey), 151);
            map.Add(CellsColor.b("", stringKey), 152);
            map.Add(CellsColor.b("", stringKey), 153);
            map.Add(CellsColor.b("", stringKey), 154);
            map.Add(CellsColor.b("", stringKey), 155);
            map.Add(CellsColor.b("", stringKey), 156);
            map.Add(CellsColor.b("", stringKey), 157);
            map.Add(CellsColor.b("", stringKey), 158);
            map.Add(CellsColor.b("", stringKey), 159);
            map.Add(CellsColor.b("", stringKey), 160);
            map.Add(CellsColor.b("", stringKey), 161);
            map.Add(CellsColor.b("", stringKey), 162);
            map.Add(CellsColor.b("", stringKey), 163);
            map.Add(CellsColor.b("", stringKey), 164);
            map.Add(CellsColor.b("", stringKey), 165);
            map.Add(CellsColor.b("", stringKey), 166);
            map.Add(CellsColor.b("", stringKey), 167);
            map.Add(CellsColor.b("", stringKey), 168);
            map.Add(CellsColor.b("", stringKey), 169);
            map.Add(CellsColor.b("", stringKey), 170);
            map.Add(CellsColor.b("", stringKey), 171);
            map.Add(CellsColor.b("", stringKey), 172);
            map.Add(CellsColor.b("", stringKey), 173);
            map.Add(CellsColor.b("", stringKey), 174);
            map.Add(CellsColor.b("", stringKey), 175);
            map.Add(CellsColor.b("", stringKey), 176);
            map.Add(CellsColor.b("", stringKey), 177);
            map.Add(CellsColor.b("", stringKey), 178);
            map.Add(CellsColor.b("", stringKey), 179);
            map.Add(CellsColor.b("", stringKey), 180);
            map.Add(CellsColor.b("", stringKey), 181);
            map.Add(CellsColor.b("", stringKey), 182);
            map.Add(CellsColor.b("", stringKey), 183);
            map.Add(CellsColor.b("", stringKey), 184);
            map.Add(CellsColor.b("", stringKey), 185);
            map.Add(CellsColor.b("", stringKey), 186);
            map.Add(CellsColor.b("", stringKey), 187);
            map.Add(CellsColor.b("", stringKey), 188);
            map.Add(CellsColor.b("", stringKey), 189);
            map.Add(CellsColor.b("", stringKey), 190);
            map.Add(CellsColor.b("", stringKey), 191);
            map.Add(CellsColor.b("", stringKey), 192);
            map.Add(CellsColor.b("", stringKey), 193);
            map.Add(CellsColor.b("", stringKey), 194);
            map.Add(CellsColor.b("", stringKey), 195);
            map.Add(CellsColor.b("", stringKey), 196);
            map.Add(CellsColor.b("", stringKey), 197);
            map.Add(CellsColor.b("", stringKey), 198);
            map.Add(CellsColor.b("", stringKey), 199);
            map.Add(CellsColor.b("", stringKey), 200);
            map.Add(CellsColor.b("", stringKey), 201);
            map.Add(CellsColor.b("", stringKey), 202);
            map.Add(CellsColor.b("", stringKey), 203);
            map.Add(CellsColor.b("", stringKey), 204);
            map.Add(CellsColor.b("", stringKey), 205);
            map.Add(CellsColor.b("", stringKey), 206);
            map.Add(CellsColor.b("", stringKey), 207);
            map.Add(CellsColor.b("", stringKey), 208);
            map.Add(CellsColor.b("", stringKey), 209);
            map.Add(CellsColor.b("", stringKey), 210);
            map.Add(CellsColor.b("", stringKey), 211);
            map.Add(CellsColor.b("", stringKey), 212);
            map.Add(CellsColor.b("", stringKey), 213);
            map.Add(CellsColor.b("", stringKey), 214);
            map.Add(CellsColor.b("", stringKey), 215);
            map.Add(CellsColor.b("", stringKey), 216);
            map.Add(CellsColor.b("", stringKey), 217);
            map.Add(CellsColor.b("", stringKey), 218);
            map.Add(CellsColor.b("", stringKey), 219);
            map.Add(CellsColor.b("", stringKey), 220);
            map.Add(CellsColor.b("", stringKey), 221);
            map.Add(CellsColor.b("", stringKey), 222);
            map.Add(CellsColor.b("", stringKey), 223);
            map.Add(CellsColor.b("", stringKey), 224);
            map.Add(CellsColor.b("", stringKey), 225);
            map.Add(CellsColor.b("", stringKey), 226);
            map.Add(CellsColor.b("", stringKey), 227);
            map.Add(CellsColor.b("", stringKey), 228);
            map.Add(CellsColor.b("", stringKey), 229);
            map.Add(CellsColor.b("", stringKey), 230);
            map.Add(CellsColor.b("", stringKey), 231);
            map.Add(CellsColor.b("", stringKey), 232);
            map.Add(CellsColor.b("", stringKey), 233);
            map.Add(CellsColor.b("", stringKey), 234);
            map.Add(CellsColor.b("", stringKey), 235);
            map.Add(CellsColor.b("", stringKey), 236);
            map.Add(CellsColor.b("", stringKey), 237);
            map.Add(CellsColor.b("", stringKey), 238);
            map.Add(CellsColor.b("", stringKey), 239);
            map.Add(CellsColor.b("", stringKey), 240);
            map.Add(CellsColor.b("", stringKey), 241);
            map.Add(CellsColor.b("", stringKey), 242);
            map.Add(CellsColor.b("", stringKey), 243);
            map.Add(CellsColor.b("", stringKey), 244);
            map.Add(CellsColor.b("", stringKey), 245);
            map.Add(CellsColor.b("", stringKey), 246);
            map.Add(CellsColor.b("", stringKey), 247);
            map.Add(CellsColor.b("", stringKey), 248);
            map.Add(CellsColor.b("", stringKey), 249);
            map.Add(CellsColor.b("", stringKey), 250);
            map.Add(CellsColor.b("", stringKey), 251);
            map.Add(CellsColor.b("", stringKey), 252);
            map.Add(CellsColor.b("", stringKey), 253);
            map.Add(CellsColor.b("", stringKey), 254);
            map.Add(CellsColor.b("", stringKey), 255);
            map.Add(CellsColor.b("", stringKey), 256);
            map.Add(CellsColor.b("", stringKey), 257);
            map.Add(CellsColor.b("", stringKey), 258);
            map.Add(CellsColor.b("", stringKey), 259);
            map.Add(CellsColor.b("", stringKey), 260);
            map.Add(CellsColor.b("", stringKey), 261);
            map.Add(CellsColor.b("", stringKey), 262);
            functionCodes = map;
        }

        int functionIndex;
        // Unlike the literal lookup, this lookup uses label exactly as given, so keys match only
        // input with the same case.
        if (functionCodes.TryGetValue(label, out functionIndex))
        {
            // -1 when the node carries no argument list
            int count = node.Children() != null ? node.Children().Count : -1;
            // Holds an encoder's return value in the two cases, 110 and 170, that must set
            // NeedsHeader between encoding and returning.
            ValueKind2[] result;
            // The argument checks below rely on count having three kinds of value: -1 for a
            // missing list, 0 for an empty list, and n for n children. Thus count > 0 and count >=
            // 1 reject both -1 and 0, count >= 0 accepts an empty list but not a missing one, and
            // count <= 0 accepts only those two.
            switch (functionIndex)
            {
                // Indices 0 to 16 store a ready-made RecordTokens payload directly instead of
                // calling an encoder. Some of them check count first, and a mismatch breaks out of
                // the switch to the exception after it.
                case 0:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awdd);
                        return FunctionDef.RefParams;
                    }
                    break;
                // Indices 1 and 2 choose between two payloads by argument count: one argument
                // gives awcm or awcn, and two arguments give awcr or awcs. Any other count,
                // including -1 and 0, throws.
                case 1:
                    if (count == 1)
                    {
                        node.Payload(RecordTokens.awcm);
                        return FunctionDef.ValueParams;
                    }
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awcr);
                        return FunctionDef.ValueParams;
                    }
                    break;
                case 2:
                    if (count == 1)
                    {
                        node.Payload(RecordTokens.awcn);
                        return FunctionDef.ValueParams;
                    }
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awcs);
                        return FunctionDef.ValueParams;
                    }
                    break;
                // Indices 3 to 6 each require exactly two arguments, store one fixed payload each,
                // and return ValueParams.
                case 3:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awct);
                        return FunctionDef.ValueParams;
                    }
                    break;
                case 4:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awcu);
                        return FunctionDef.ValueParams;
                    }
                    break;
                case 5:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awcv);
                        return FunctionDef.ValueParams;
                    }
                    break;
                case 6:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awcw);
                        return FunctionDef.ValueParams;
                    }
                    break;
                // Index 7, like indices 9 to 16, skips the count check entirely, so it encodes the
                // same way with a missing, empty or filled argument list.
                case 7:
                    node.Payload(RecordTokens.awde);
                    return FunctionDef.RefParams;
                // Index 8, like index 0, requires exactly two arguments and returns RefParams
                // instead of ValueParams.
                case 8:
                    if (count == 2)
                    {
                        node.Payload(RecordTokens.awdf);
                        return FunctionDef.RefParams;
                    }
                    break;
                case 9:
                    node.Payload(RecordTokens.awco);
                    return FunctionDef.ValueParams;
                // Like literal index 11, index 10 returns a new array holding the caller's
                // valueKind instead of a fixed FunctionDef array.
                case 10:
                    node.Payload(RecordTokens.awcp);
                    return new ValueKind2[] { valueKind };
                case 11:
                    node.Payload(RecordTokens.awcx);
                    return FunctionDef.ValueParams;
                case 12:
                    node.Payload(RecordTokens.awcz);
                    return FunctionDef.ValueParams;
                case 13:
                    node.Payload(RecordTokens.awcy);
                    return FunctionDef.ValueParams;
                case 14:
                    node.Payload(RecordTokens.awda);
                    return FunctionDef.ValueParams;
                case 15:
                    node.Payload(RecordTokens.awdb);
                    return FunctionDef.ValueParams;
                case 16:
                    node.Payload(RecordTokens.awdc);
                    return FunctionDef.ValueParams;
                // From index 17 on, each case hands a numeric id to an encoder once count is
                // accepted. A case with one exact count usually calls EncodeCellRecord and a case
                // with a range usually calls EncodeIndexedRecord. The exceptions are indices 25,
                // 111, 146, 147 and 259, which use EncodeIndexedRecord for one exact count, and
                // 87, 165, 174, 177, 184, 188, 241 and 246, which send more than one count to
                // EncodeCellRecord.
                case 17:
                    if (count == 1) return EncodeCellRecord(node, 24, valueKind, flags);
                    break;
                case 18:
                    if (count == 1) return EncodeCellRecord(node, 99, valueKind, flags);
                    break;
                case 19:
                    if (count == 1) return EncodeCellRecord(node, 233, valueKind, flags);
                    break;
                // Index 20 calls EncodeIndexedRecord with no count check, so even a node with no
                // argument list (-1) is encoded.
                case 20:
                    return EncodeIndexedRecord(node, 219, valueKind, flags);
                case 21:
                    if (count == 1) return EncodeCellRecord(node, 214, valueKind, flags);
                    break;
                case 22:
                    if (count == 1) return EncodeCellRecord(node, 98, valueKind, flags);
                    break;
                case 23:
                    if (count == 1) return EncodeCellRecord(node, 232, valueKind, flags);
                    break;
                // Example: under index 24, a node with three children has count 3, passes count >
                // 0 and is encoded with id 36. The same name with an empty list (0) or no list
                // (-1) breaks out and throws.
                case 24:
                    if (count > 0) return EncodeIndexedRecord(node, 36, valueKind, flags);
                    break;
                // Indices 25 and 26 both require one argument and both pass id 18. What separates
                // their output is the encoder each one calls, not the id.
                case 25:
                    if (count == 1) return EncodeIndexedRecord(node, 18, valueKind, flags);
                    break;
                case 26:
                    if (count == 1) return EncodeCellRecord(node, 18, valueKind, flags);
                    break;
                case 27:
                    if (count == 2) return EncodeCellRecord(node, 97, valueKind, flags);
                    break;
                case 28:
                    if (count == 1) return EncodeCellRecord(node, 234, valueKind, flags);
                    break;
                case 29:
                    if (count > 0) return EncodeIndexedRecord(node, 269, valueKind, flags);
                    break;
                case 30:
                    if (count > 0) return EncodeIndexedRecord(node, 5, valueKind, flags);
                    break;
                case 31:
                    if (count > 0) return EncodeIndexedRecord(node, 361, valueKind, flags);
                    break;
                // Range checks are inclusive: indices 32 and 33 accept 3, 4 or 5 arguments, while
                // 2 or 6 break out to the exception.
                case 32:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 270, valueKind, flags);
                    break;
                case 33:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 272, valueKind, flags);
                    break;
                case 34:
                    if (count == 4) return EncodeCellRecord(node, 273, valueKind, flags);
                    break;
                case 35:
                    // Index 35 accepts one or two arguments, and both counts use the same encoder
                    // and id.
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 125, valueKind, flags);
                    break;
                case 36:
                    if (count == 2) return EncodeCellRecord(node, 288, valueKind, flags);
                    break;
                case 37:
                    if (count == 1) return EncodeCellRecord(node, 111, valueKind, flags);
                    break;
                case 38:
                    if (count == 2) return EncodeCellRecord(node, 274, valueKind, flags);
                    break;
                case 39:
                    if (count == 2) return EncodeCellRecord(node, 275, valueKind, flags);
                    break;
                case 40:
                    if (count == 2) return EncodeCellRecord(node, 306, valueKind, flags);
                    break;
                case 41:
                    // count >= 1 behaves exactly like the count > 0 checks elsewhere; it rejects
                    // both a missing list and an empty one.
                    if (count >= 1) return EncodeIndexedRecord(node, 100, valueKind, flags);
                    break;
                case 42:
                    if (count == 1) return EncodeCellRecord(node, 162, valueKind, flags);
                    break;
                case 43:
                    if (count == 1) return EncodeCellRecord(node, 121, valueKind, flags);
                    break;
                case 44:
                    // count <= 1 admits -1, 0 and 1, so a missing list, an empty list and a single
                    // argument are all encoded with id 9.
                    if (count <= 1) return EncodeIndexedRecord(node, 9, valueKind, flags);
                    break;
                case 45:
                    if (count == 1) return EncodeCellRecord(node, 77, valueKind, flags);
                    break;
                case 46:
                    if (count == 2) return EncodeCellRecord(node, 276, valueKind, flags);
                    break;
                case 47:
                    if (count >= 1) return EncodeIndexedRecord(node, 336, valueKind, flags);
                    break;
                case 48:
                    if (count == 3) return EncodeCellRecord(node, 277, valueKind, flags);
                    break;
                case 49:
                    if (count == 2) return EncodeCellRecord(node, 307, valueKind, flags);
                    break;
                case 50:
                    if (count == 1) return EncodeCellRecord(node, 16, valueKind, flags);
                    break;
                case 51:
                    if (count == 1) return EncodeCellRecord(node, 230, valueKind, flags);
                    break;
                case 52:
                    if (count > 0) return EncodeIndexedRecord(node, 0, valueKind, flags);
                    break;
                case 53:
                    if (count > 0) return EncodeIndexedRecord(node, 169, valueKind, flags);
                    break;
                case 54:
                    if (count == 1) return EncodeCellRecord(node, 347, valueKind, flags);
                    break;
                case 55:
                    if (count == 2) return EncodeCellRecord(node, 346, valueKind, flags);
                    break;
                case 56:
                    if (count == 2) return EncodeCellRecord(node, 308, valueKind, flags);
                    break;
                case 57:
                    if (count == 3) return EncodeCellRecord(node, 278, valueKind, flags);
                    break;
                case 58:
                    if (count == 3) return EncodeCellRecord(node, 65, valueKind, flags);
                    break;
                case 59:
                    if (count == 3) return EncodeCellRecord(node, 351, valueKind, flags);
                    break;
                case 60:
                    if (count == 1) return EncodeCellRecord(node, 352, valueKind, flags);
                    break;
                case 61:
                    if (count == 1) return EncodeCellRecord(node, 140, valueKind, flags);
                    break;
                case 62:
                    if (count == 3) return EncodeCellRecord(node, 42, valueKind, flags);
                    break;
                case 63:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 220, valueKind, flags);
                    break;
                case 64:
                    if (count == 3) return EncodeCellRecord(node, 40, valueKind, flags);
                    break;
                case 65:
                    if (count == 3) return EncodeCellRecord(node, 199, valueKind, flags);
                    break;
                case 66:
                    if (count == 1) return EncodeCellRecord(node, 67, valueKind, flags);
                    break;
                case 67:
                    // Indices 67 and 68 share the rule of four or five arguments and differ only
                    // in the id passed.
                    if (count == 4 || count == 5) return EncodeIndexedRecord(node, 247, valueKind, flags);
                    break;
                case 68:
                    if (count == 4 || count == 5) return EncodeIndexedRecord(node, 144, valueKind, flags);
                    break;
                case 69:
                    if (count == 3) return EncodeCellRecord(node, 235, valueKind, flags);
                    break;
                case 70:
                    if (count == 1) return EncodeCellRecord(node, 343, valueKind, flags);
                    break;
                case 71:
                    // count >= 0 accepts an empty argument list but still rejects a node with no
                    // list (-1). Indices 101, 103, 126, 156 and 209 follow the same rule.
                    if (count >= 0) return EncodeIndexedRecord(node, 318, valueKind, flags);
                    break;
                case 72:
                    if (count == 3) return EncodeCellRecord(node, 44, valueKind, flags);
                    break;
                case 73:
                    if (count == 3) return EncodeCellRecord(node, 43, valueKind, flags);
                    break;
                case 74:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 204, valueKind, flags);
                    break;
                case 75:
                    if (count == 3) return EncodeCellRecord(node, 189, valueKind, flags);
                    break;
                case 76:
                    if (count == 3) return EncodeCellRecord(node, 45, valueKind, flags);
                    break;
                case 77:
                    if (count == 3) return EncodeCellRecord(node, 195, valueKind, flags);
                    break;
                case 78:
                    if (count == 3) return EncodeCellRecord(node, 41, valueKind, flags);
                    break;
                case 79:
                    if (count == 3) return EncodeCellRecord(node, 47, valueKind, flags);
                    break;
                case 80:
                    if (count == 3) return EncodeCellRecord(node, 196, valueKind, flags);
                    break;
                case 81:
                    if (count == 1) return EncodeCellRecord(node, 261, valueKind, flags);
                    break;
                case 82:
                    if (count == 1) return EncodeCellRecord(node, 279, valueKind, flags);
                    break;
                case 83:
                    if (count == 2) return EncodeCellRecord(node, 117, valueKind, flags);
                    break;
                case 84:
                    if (count == 1) return EncodeCellRecord(node, 21, valueKind, flags);
                    break;
                case 85:
                    if (count == 3) return EncodeCellRecord(node, 280, valueKind, flags);
                    break;
                case 86:
                    if (count == 1) return EncodeCellRecord(node, 184, valueKind, flags);
                    break;
                case 87:
                    // count <= 0 accepts a missing list (-1) or an empty list (0) and rejects any
                    // node with arguments. Indices 165, 177, 188, 241 and 246 follow the same
                    // rule.
                    if (count <= 0) return EncodeCellRecord(node, 35, valueKind, flags);
                    break;
                case 88:
                    if (count == 3) return EncodeCellRecord(node, 281, valueKind, flags);
                    break;
                case 89:
                    if (count == 3) return EncodeCellRecord(node, 282, valueKind, flags);
                    break;
                case 90:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 124, valueKind, flags);
                    break;
                case 91:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 205, valueKind, flags);
                    break;
                case 92:
                    if (count >= 1 && count <= 3) return EncodeIndexedRecord(node, 14, valueKind, flags);
                    break;
                case 93:
                    if (count == 2) return EncodeCellRecord(node, 285, valueKind, flags);
                    break;
                case 94:
                    if (count == 3) return EncodeCellRecord(node, 309, valueKind, flags);
                    break;
                case 95:
                    if (count == 2) return EncodeCellRecord(node, 252, valueKind, flags);
                    break;
                case 96:
                    if (count == 2) return EncodeCellRecord(node, 310, valueKind, flags);
                    break;
                case 97:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 57, valueKind, flags);
                    break;
                case 98:
                    if (count == 4) return EncodeCellRecord(node, 286, valueKind, flags);
                    break;
                case 99:
                    if (count == 3) return EncodeCellRecord(node, 287, valueKind, flags);
                    break;
                case 100:
                    if (count == 1) return EncodeCellRecord(node, 271, valueKind, flags);
                    break;
                case 101:
                    if (count >= 0) return EncodeIndexedRecord(node, 319, valueKind, flags);
                    break;
                case 102:
                    // Index 102 requires at least two arguments; no upper limit is checked in this
                    // method.
                    if (count >= 2) return EncodeIndexedRecord(node, 358, valueKind, flags);
                    break;
                case 103:
                    if (count >= 0) return EncodeIndexedRecord(node, 320, valueKind, flags);
                    break;
                case 104:
                    if (count == 3 || count == 4) return EncodeIndexedRecord(node, 101, valueKind, flags);
                    break;
                case 105:
                    if (count == 1) return EncodeCellRecord(node, 71, valueKind, flags);
                    break;
                case 106:
                    if (count == 2 || count == 1) return EncodeIndexedRecord(node, 359, valueKind, flags);
                    break;
                case 107:
                    if (count == 4) return EncodeCellRecord(node, 289, valueKind, flags);
                    break;
                case 108:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 1, valueKind, flags);
                    break;
                case 109:
                    if (count >= 2 && count <= 4) return EncodeIndexedRecord(node, 29, valueKind, flags);
                    break;
                // NeedsHeader is set to true only after EncodeIndexedRecord returns, so it stays
                // unchanged if the encoder throws. This method never sets it back to false.
                case 110:
                    if (count == 1 || count == 2)
                    {
                        result = EncodeIndexedRecord(node, 148, valueKind, flags);
                        NeedsHeader = true;
                        return result;
                    }
                    break;
                case 111:
                    if (count == 1) return EncodeIndexedRecord(node, 244, valueKind, flags);
                    break;
                case 112:
                    if (count == 1) return EncodeCellRecord(node, 25, valueKind, flags);
                    break;
                case 113:
                    if (count == 2) return EncodeCellRecord(node, 311, valueKind, flags);
                    break;
                case 114:
                    // Indices 114 and 181 accept four to six arguments, and indices 190 accepts
                    // three to six; each bound is inclusive.
                    if (count >= 4 && count <= 6) return EncodeIndexedRecord(node, 167, valueKind, flags);
                    break;
                case 115:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 62, valueKind, flags);
                    break;
                case 116:
                    if (count == 1) return EncodeCellRecord(node, 129, valueKind, flags);
                    break;
                case 117:
                    if (count == 1) return EncodeCellRecord(node, 126, valueKind, flags);
                    break;
                case 118:
                    if (count == 1) return EncodeCellRecord(node, 198, valueKind, flags);
                    break;
                case 119:
                    if (count == 1) return EncodeCellRecord(node, 3, valueKind, flags);
                    break;
                case 120:
                    if (count == 1) return EncodeCellRecord(node, 2, valueKind, flags);
                    break;
                case 121:
                    if (count == 1) return EncodeCellRecord(node, 190, valueKind, flags);
                    break;
                case 122:
                    if (count == 1) return EncodeCellRecord(node, 128, valueKind, flags);
                    break;
                case 123:
                    if (count == 4) return EncodeCellRecord(node, 350, valueKind, flags);
                    break;
                case 124:
                    if (count == 1) return EncodeCellRecord(node, 105, valueKind, flags);
                    break;
                case 125:
                    if (count == 1) return EncodeCellRecord(node, 127, valueKind, flags);
                    break;
                case 126:
                    if (count >= 0) return EncodeIndexedRecord(node, 322, valueKind, flags);
                    break;
                case 127:
                    if (count == 2) return EncodeCellRecord(node, 325, valueKind, flags);
                    break;
                case 128:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 115, valueKind, flags);
                    break;
                case 129:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 208, valueKind, flags);
                    break;
                case 130:
                    if (count == 1) return EncodeCellRecord(node, 32, valueKind, flags);
                    break;
                case 131:
                    if (count == 1) return EncodeCellRecord(node, 211, valueKind, flags);
                    break;
                case 132:
                    if (count >= 1 && count <= 4) return EncodeIndexedRecord(node, 49, valueKind, flags);
                    break;
                // Indices 133, 158 and 159 call EncodeCellRecord with no count check at all, so
                // every argument shape is encoded.
                case 133:
                    return EncodeCellRecord(node, 22, valueKind, flags);
                case 134:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 109, valueKind, flags);
                    break;
                case 135:
                    if (count == 1) return EncodeCellRecord(node, 23, valueKind, flags);
                    break;
                case 136:
                    if (count == 3) return EncodeCellRecord(node, 290, valueKind, flags);
                    break;
                case 137:
                    if (count == 3) return EncodeCellRecord(node, 291, valueKind, flags);
                    break;
                case 138:
                    if (count >= 1 && count <= 4) return EncodeIndexedRecord(node, 51, valueKind, flags);
                    break;
                case 139:
                    if (count == 3) return EncodeCellRecord(node, 292, valueKind, flags);
                    break;
                case 140:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 28, valueKind, flags);
                    break;
                case 141:
                    if (count == 1) return EncodeCellRecord(node, 112, valueKind, flags);
                    break;
                case 142:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 64, valueKind, flags);
                    break;
                case 143:
                    if (count > 0) return EncodeIndexedRecord(node, 7, valueKind, flags);
                    break;
                case 144:
                    if (count > 0) return EncodeIndexedRecord(node, 362, valueKind, flags);
                    break;
                case 145:
                    if (count > 0) return EncodeIndexedRecord(node, 227, valueKind, flags);
                    break;
                case 146:
                    if (count == 1) return EncodeIndexedRecord(node, 163, valueKind, flags);
                    break;
                case 147:
                    if (count == 1) return EncodeIndexedRecord(node, 164, valueKind, flags);
                    break;
                case 148:
                    if (count == 3) return EncodeCellRecord(node, 31, valueKind, flags);
                    break;
                case 149:
                    if (count == 3) return EncodeCellRecord(node, 210, valueKind, flags);
                    break;
                case 150:
                    if (count > 0) return EncodeIndexedRecord(node, 6, valueKind, flags);
                    break;
                case 151:
                    if (count > 0) return EncodeIndexedRecord(node, 363, valueKind, flags);
                    break;
                case 152:
                    if (count == 1) return EncodeCellRecord(node, 72, valueKind, flags);
                    break;
                case 153:
                    if (count == 3) return EncodeCellRecord(node, 61, valueKind, flags);
                    break;
                case 154:
                    if (count == 2) return EncodeCellRecord(node, 165, valueKind, flags);
                    break;
                case 155:
                    if (count == 2) return EncodeCellRecord(node, 39, valueKind, flags);
                    break;
                case 156:
                    if (count >= 0) return EncodeIndexedRecord(node, 330, valueKind, flags);
                    break;
                case 157:
                    if (count == 1) return EncodeCellRecord(node, 68, valueKind, flags);
                    break;
                case 158:
                    return EncodeCellRecord(node, 131, valueKind, flags);
                case 159:
                    return EncodeCellRecord(node, 10, valueKind, flags);
                case 160:
                    if (count == 4) return EncodeCellRecord(node, 293, valueKind, flags);
                    break;
                case 161:
                    if (count == 1) return EncodeCellRecord(node, 294, valueKind, flags);
                    break;
                case 162:
                    if (count == 3) return EncodeCellRecord(node, 295, valueKind, flags);
                    break;
                case 163:
                    if (count == 1) return EncodeCellRecord(node, 296, valueKind, flags);
                    break;
                case 164:
                    if (count == 1) return EncodeCellRecord(node, 38, valueKind, flags);
                    break;
                case 165:
                    if (count <= 0) return EncodeCellRecord(node, 74, valueKind, flags);
                    break;
                case 166:
                    if (count == 2) return EncodeCellRecord(node, 353, valueKind, flags);
                    break;
                case 167:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 58, valueKind, flags);
                    break;
                case 168:
                    if (count >= 2) return EncodeIndexedRecord(node, 11, valueKind, flags);
                    break;
                case 169:
                    if (count == 1) return EncodeCellRecord(node, 298, valueKind, flags);
                    break;
                // Same pattern as index 110: NeedsHeader is raised only when three to five
                // arguments are encoded successfully.
                case 170:
                    if (count >= 3 && count <= 5)
                    {
                        result = EncodeIndexedRecord(node, 78, valueKind, flags);
                        NeedsHeader = true;
                        return result;
                    }
                    break;
                case 171:
                    if (count > 0) return EncodeIndexedRecord(node, 37, valueKind, flags);
                    break;
                case 172:
                    if (count == 2) return EncodeCellRecord(node, 312, valueKind, flags);
                    break;
                case 173:
                    if (count == 2) return EncodeCellRecord(node, 328, valueKind, flags);
                    break;
                case 174:
                    // Here two different counts, 2 and 3, share EncodeCellRecord with id 329.
                    if (count == 2 || count == 3) return EncodeCellRecord(node, 329, valueKind, flags);
                    break;
                case 175:
                    if (count == 2) return EncodeCellRecord(node, 299, valueKind, flags);
                    break;
                case 176:
                    if (count == 1) return EncodeCellRecord(node, 360, valueKind, flags);
                    break;
                case 177:
                    if (count <= 0) return EncodeCellRecord(node, 19, valueKind, flags);
                    break;
                case 178:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 59, valueKind, flags);
                    break;
                case 179:
                    if (count == 3) return EncodeCellRecord(node, 300, valueKind, flags);
                    break;
                case 180:
                    if (count == 2) return EncodeCellRecord(node, 337, valueKind, flags);
                    break;
                case 181:
                    if (count >= 4 && count <= 6) return EncodeIndexedRecord(node, 168, valueKind, flags);
                    break;
                case 182:
                    if (count == 3 || count == 4) return EncodeIndexedRecord(node, 317, valueKind, flags);
                    break;
                case 183:
                    // Index 183 passes id 183; its count >= 1 check rejects both a missing and an
                    // empty argument list.
                    if (count >= 1) return EncodeIndexedRecord(node, 183, valueKind, flags);
                    break;
                case 184:
                    // Index 184 accepts a missing list (-1) or exactly one argument, but not an
                    // empty list (0), which breaks out to the exception.
                    if (count == -1 || count == 1) return EncodeCellRecord(node, 114, valueKind, flags);
                    break;
                case 185:
                    if (count >= 3 && count <= 5) return EncodeIndexedRecord(node, 56, valueKind, flags);
                    break;
                case 186:
                    if (count == 2) return EncodeCellRecord(node, 327, valueKind, flags);
                    break;
                case 187:
                    if (count == 1) return EncodeCellRecord(node, 342, valueKind, flags);
                    break;
                case 188:
                    if (count <= 0) return EncodeCellRecord(node, 63, valueKind, flags);
                    break;
                case 189:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 216, valueKind, flags);
                    break;
                case 190:
                    if (count >= 3 && count <= 6) return EncodeIndexedRecord(node, 60, valueKind, flags);
                    break;
                case 191:
                    if (count == 4) return EncodeCellRecord(node, 119, valueKind, flags);
                    break;
                case 192:
                    if (count == 4) return EncodeCellRecord(node, 207, valueKind, flags);
                    break;
                case 193:
                    if (count == 2) return EncodeCellRecord(node, 30, valueKind, flags);
                    break;
                case 194:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 116, valueKind, flags);
                    break;
                case 195:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 209, valueKind, flags);
                    break;
                case 196:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 354, valueKind, flags);
                    break;
                case 197:
                    // Indices 197 to 199 need two arguments but also accept one. A missing list
                    // (-1) breaks straight out to the exception before node.Children() would be
                    // read as null.
                    if (count == -1) break;
                    if (count == 1)
                    {
                        // The appended node is a new Literal-kind SpreadsheetNode labeled through
                        // CellsColor.b. It is added to node itself, so the caller's tree keeps
                        // this extra child after the method returns.
                        SpreadsheetNode missing = new SpreadsheetNode();
                        missing.Label(CellsColor.b("", stringKey));
                        missing.NodeKind(NodeKind3.Literal);
                        node.AddChild(missing);
                    }
                    // This reads node.Children().Count again instead of count, so the child
                    // appended above is counted. Example: with one argument, count is 1, a child
                    // is added, the list holds two and id 27 is used. Two arguments are encoded
                    // directly. With 0 or 3 arguments the test fails and the method throws.
                    if (node.Children().Count == 2) return EncodeCellRecord(node, 27, valueKind, flags);
                    break;
                case 198:
                    if (count == -1) break;
                    if (count == 1)
                    {
                        SpreadsheetNode missing = new SpreadsheetNode();
                        missing.Label(CellsColor.b("", stringKey));
                        missing.NodeKind(NodeKind3.Literal);
                        node.AddChild(missing);
                    }
                    // Same padding rule as index 197; once two children are present the node is
                    // encoded with id 213.
                    if (node.Children().Count == 2) return EncodeCellRecord(node, 213, valueKind, flags);
                    break;
                case 199:
                    if (count == -1) break;
                    if (count == 1)
                    {
                        SpreadsheetNode missing = new SpreadsheetNode();
                        missing.Label(CellsColor.b("", stringKey));
                        missing.NodeKind(NodeKind3.Literal);
                        node.AddChild(missing);
                    }
                    // Same padding rule again, ending in EncodeCellRecord with id 212.
                    if (node.Children().Count == 2) return EncodeCellRecord(node, 212, valueKind, flags);
                    break;
                case 200:
                    // count <= 1 admits a missing list, an empty list or one argument, matching
                    // index 44 except for the id.
                    if (count <= 1) return EncodeIndexedRecord(node, 8, valueKind, flags);
                    break;
                case 201:
                    if (count == 1) return EncodeCellRecord(node, 76, valueKind, flags);
                    break;
                case 202:
                    if (count == 2) return EncodeCellRecord(node, 313, valueKind, flags);
                    break;
                case 203:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 82, valueKind, flags);
                    break;
                case 204:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 206, valueKind, flags);
                    break;
                case 205:
                    if (count == 1) return EncodeCellRecord(node, 73, valueKind, flags);
                    break;
                case 206:
                    if (count == 1) return EncodeCellRecord(node, 26, valueKind, flags);
                    break;
                case 207:
                    if (count == 1) return EncodeCellRecord(node, 15, valueKind, flags);
                    break;
                case 208:
                    if (count == 1) return EncodeCellRecord(node, 229, valueKind, flags);
                    break;
                case 209:
                    if (count >= 0) return EncodeIndexedRecord(node, 323, valueKind, flags);
                    break;
                case 210:
                    if (count == 3) return EncodeCellRecord(node, 142, valueKind, flags);
                    break;
                case 211:
                    if (count == 2) return EncodeCellRecord(node, 326, valueKind, flags);
                    break;
                case 212:
                    if (count == 1) return EncodeCellRecord(node, 20, valueKind, flags);
                    break;
                case 213:
                    if (count == 3) return EncodeCellRecord(node, 297, valueKind, flags);
                    break;
                // Indices 214, 215 and 216 share one body and all encode with id 12, so the three
                // names give identical output for the same arguments.
                case 214:
                case 215:
                case 216:
                    if (count > 0) return EncodeIndexedRecord(node, 12, valueKind, flags);
                    break;
                case 217:
                    if (count > 0) return EncodeIndexedRecord(node, 366, valueKind, flags);
                    break;
                // Indices 218, 219 and 220 likewise share id 193 under the same count > 0 rule.
                case 218:
                case 219:
                case 220:
                    if (count > 0) return EncodeIndexedRecord(node, 193, valueKind, flags);
                    break;
                case 221:
                    if (count > 0) return EncodeIndexedRecord(node, 364, valueKind, flags);
                    break;
                case 222:
                    if (count == 2) return EncodeCellRecord(node, 314, valueKind, flags);
                    break;
                case 223:
                    if (count == 3 || count == 4) return EncodeIndexedRecord(node, 120, valueKind, flags);
                    break;
                case 224:
                    // Index 224 needs at least two arguments and, like index 102, has no upper
                    // limit checked here.
                    if (count >= 2) return EncodeIndexedRecord(node, 344, valueKind, flags);
                    break;
                case 225:
                    // Index 225 is encoded by EncodeTypeHeader, which receives only node and
                    // valueKind, with no id and no flags.
                    if (count > 0) return EncodeTypeHeader(node, valueKind);
                    break;
                case 226:
                    if (count > 0) return EncodeIndexedRecord(node, 228, valueKind, flags);
                    break;
                case 227:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 345, valueKind, flags);
                    break;
                case 228:
                    // count <= 30 admits a missing list (-1), an empty list (0), and up to 30
                    // arguments inclusive.
                    if (count <= 30) return EncodeIndexedRecord(node, 321, valueKind, flags);
                    break;
                case 229:
                    if (count == 2) return EncodeCellRecord(node, 304, valueKind, flags);
                    break;
                case 230:
                    if (count == 2) return EncodeCellRecord(node, 305, valueKind, flags);
                    break;
                case 231:
                    if (count == 2) return EncodeCellRecord(node, 303, valueKind, flags);
                    break;
                case 232:
                    if (count == 4) return EncodeCellRecord(node, 143, valueKind, flags);
                    break;
                case 233:
                    if (count == 1) return EncodeCellRecord(node, 130, valueKind, flags);
                    break;
                case 234:
                    if (count == 1) return EncodeCellRecord(node, 17, valueKind, flags);
                    break;
                case 235:
                    if (count == 1) return EncodeCellRecord(node, 231, valueKind, flags);
                    break;
                case 236:
                    if (count == 3) return EncodeCellRecord(node, 301, valueKind, flags);
                    break;
                case 237:
                    if (count == 2) return EncodeCellRecord(node, 48, valueKind, flags);
                    break;
                case 238:
                    if (count == 3) return EncodeCellRecord(node, 66, valueKind, flags);
                    break;
                case 239:
                    if (count == 1) return EncodeCellRecord(node, 141, valueKind, flags);
                    break;
                case 240:
                    if (count == 2) return EncodeCellRecord(node, 332, valueKind, flags);
                    break;
                case 241:
                    if (count <= 0) return EncodeCellRecord(node, 221, valueKind, flags);
                    break;
                case 242:
                    if (count == 1) return EncodeCellRecord(node, 83, valueKind, flags);
                    break;
                case 243:
                    if (count >= 1 && count <= 4) return EncodeIndexedRecord(node, 50, valueKind, flags);
                    break;
                case 244:
                    if (count == 1) return EncodeCellRecord(node, 118, valueKind, flags);
                    break;
                case 245:
                    if (count == 2) return EncodeCellRecord(node, 331, valueKind, flags);
                    break;
                case 246:
                    if (count <= 0) return EncodeCellRecord(node, 34, valueKind, flags);
                    break;
                case 247:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 197, valueKind, flags);
                    break;
                case 248:
                    if (count == 4) return EncodeCellRecord(node, 316, valueKind, flags);
                    break;
                case 249:
                    if (count == 1) return EncodeCellRecord(node, 86, valueKind, flags);
                    break;
                case 250:
                    if (count == 1) return EncodeCellRecord(node, 113, valueKind, flags);
                    break;
                case 251:
                    if (count == 1) return EncodeCellRecord(node, 33, valueKind, flags);
                    break;
                case 252:
                    if (count > 0) return EncodeIndexedRecord(node, 46, valueKind, flags);
                    break;
                case 253:
                    if (count > 0) return EncodeIndexedRecord(node, 367, valueKind, flags);
                    break;
                case 254:
                    if (count > 0) return EncodeIndexedRecord(node, 194, valueKind, flags);
                    break;
                case 255:
                    if (count > 0) return EncodeIndexedRecord(node, 365, valueKind, flags);
                    break;
                case 256:
                    if (count > 0) return EncodeIndexedRecord(node, 222, valueKind, flags);
                    break;
                case 257:
                    if (count == 3 || count == 4) return EncodeIndexedRecord(node, 102, valueKind, flags);
                    break;
                case 258:
                    if (count == 1 || count == 2) return EncodeIndexedRecord(node, 70, valueKind, flags);
                    break;
                case 259:
                    // Index 259 sends an exact count of 4 to EncodeIndexedRecord, whereas every
                    // other exact-four case in this switch uses EncodeCellRecord.
                    if (count == 4) return EncodeIndexedRecord(node, 302, valueKind, flags);
                    break;
                case 260:
                    if (count == 1) return EncodeCellRecord(node, 215, valueKind, flags);
                    break;
                case 261:
                    if (count == 1) return EncodeCellRecord(node, 69, valueKind, flags);
                    break;
                case 262:
                    if (count == 2 || count == 3) return EncodeIndexedRecord(node, 324, valueKind, flags);
                    break;
            }
            // Reached by every case whose count check fails, since each such case breaks out of
            // the switch. A known function name with an unaccepted argument count therefore always
            // throws, with ErrorCode.lpb and DefaultPrefix, and never falls back to ParseTokens or
            // WriteFormula.
            throw new FormulaException3(ErrorCode.lpb, DefaultPrefix);
        }

        // Only labels found in neither table reach this point. Reference and UserFunction kinds go
        // to ParseTokens with the caller's flags, and every other kind goes to WriteFormula.
        if (node.NodeKind == NodeKind3.Reference || node.NodeKind == NodeKind3.UserFunction)
        {
            return ParseTokens(node, valueKind, flags);
        }
        // This path returns ValueParams, unlike the literal miss path, which returns RefParams
        // after calling the same WriteFormula.
        WriteFormula(node, valueKind);
        return FunctionDef.ValueParams;
    }
}
