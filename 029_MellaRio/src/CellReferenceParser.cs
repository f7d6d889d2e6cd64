/*
 * Turns a tree of SpreadsheetNode items into one flat byte array in two passes. EncodeNode walks
 * the tree to total the bytes each node will need and picks the operand class handed down to each
 * child; EncodeValue then allocates the buffer and WriteNode fills it, writing children before
 * their parent for most node kinds. Chunks and PayloadSize hold extra data blocks that are
 * appended after the tokens when includeData is set, and NeedsHeader adds a four-byte lead-in;
 * EncodeValue clears both once written, so each call uses up the state gathered before it.
 * WriteConstant builds a node's payload from its label text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class CellReferenceParser
    {
        private static char[] Operators;
        private static string DefaultPrefix;
        /// <summary>
        /// Total byte count of the blocks in Chunks; EncodeValue reserves this plus 8 bytes when
        /// includeData is set.
        /// </summary>
        private int PayloadSize;
        private ArrayList Chunks;
        private EvaluationContext2 Sheet;
        private int FirstRow;
        private int LastRow;
        private Workbook2 Workbook;
        /// <summary>
        /// Bit 0x01 holds the merged flag and bit 0x10 the locked flag; Initialize casts its int
        /// argument to this byte, so any bits above 0xFF are dropped.
        /// </summary>
        private byte Options;
        /// <summary>
        /// When set, EncodeValue reserves and writes a four-byte lead-in ahead of the tokens and
        /// then clears the flag.
        /// </summary>
        private bool NeedsHeader;

        public EvaluationContext2 GetSheet()
        {
            return Sheet;
        }

        public void SetSheet(EvaluationContext2 value)
        {
            Sheet = value;
        }

        public int GetFirstRow()
        {
            return FirstRow;
        }

        public void SetFirstRow(int value)
        {
            FirstRow = value;
        }

        public int GetLastRow()
        {
            return LastRow;
        }

        public void SetLastRow(int value)
        {
            LastRow = value;
        }

        /// <summary>
        /// Resets the gathered payload state so a new encoding starts empty; Workbook and
        /// NeedsHeader are left as they were.
        /// </summary>
        internal void Initialize(EvaluationContext2 sheet, int firstRow, int lastRow, int options)
        {
            Sheet = sheet;
            FirstRow = firstRow;
            LastRow = lastRow;
            Options = (byte)options;
            PayloadSize = 0;
            Chunks = new ArrayList();
        }

        internal bool GetIsMerged()
        {
            return !((Options & 0x01) == 0);
        }

        internal void SetIsMerged(bool value)
        {
            // Setting ORs the bit in and clearing ANDs with its complement, so the other flag bit
            // is kept; unchecked is needed because ~0x01 is a negative int.
            if (value)
                Options |= 0x01;
            else
                Options &= unchecked((byte)~0x01);
        }

        internal bool GetIsLocked()
        {
            return !((Options & 0x10) == 0);
        }

        internal void SetIsLocked(bool value)
        {
            if (value)
                Options |= 0x10;
            else
                Options &= unchecked((byte)~0x10);
        }

        internal CellReferenceParser(Workbook2 workbook)
        {
            Workbook = workbook;
            PayloadSize = 0;
            Chunks = new ArrayList();
        }

        /// <summary>
        /// Layout is [token length][header][tokens][payload length][chunks]. Example: tokens sum to
        /// 10 with NeedsHeader set, so length is 14; with includeData and PayloadSize 6 the array
        /// has 28 bytes: 14 in bytes 0-3, header at 4-7, tokens at 8-17, 6 at 18-21 and chunks at
        /// 22-27.
        /// </summary>
        internal byte[] EncodeValue(SpreadsheetNode item, ValueKind2 operandClass, ParseFlags extClass, bool includeData)
        {
            byte[] retVal;
            int pos;
            int dataPos;

            // The root is sized with isArray false, so array handling only begins where a child's
            // class turns it on.
            int length = EncodeNode(item, operandClass, extClass, false);
            if (NeedsHeader)
                length += 4;

            // The 8 extra bytes are the two 4-byte length prefixes: token length at the front and
            // PayloadSize before the chunks.
            int extra = includeData ? 8 + PayloadSize : 0;
            retVal = new byte[length + extra];
            pos = 0;
            // dataPos starts just past the tokens and moves 4 further when the leading length
            // prefix is written.
            dataPos = length;

            //Write token array length
            if (includeData)
            {
                Array.Copy(BitConverter.GetBytes(length), 0, retVal, 0, 4);
                pos = 4;
                dataPos += 4;
            }

            if (NeedsHeader)
            {
                retVal[pos++] = 0x19;
                retVal[pos++] = 0x01;
                // The last two header bytes stay zero because a new byte array is zero-filled.
                pos += 2;
                // Clearing the flag here keeps a later call from adding the header again unless it
                // is set anew.
                NeedsHeader = false;
            }

            //Write tokens
            pos = WriteNode(item, retVal, pos);

            //Write any constants in array
            if (includeData && PayloadSize != 0)
            {
                Array.Copy(BitConverter.GetBytes(PayloadSize), 0, retVal, dataPos, 4);
                dataPos += 4;
                // Chunks are copied back to back in list order.
                foreach (byte[] arr in Chunks)
                {
                    Array.Copy(arr, 0, retVal, dataPos, arr.Length);
                    dataPos += arr.Length;
                }

                Chunks = null;
                PayloadSize = 0;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the byte size of the node plus its subtree and passes each child the operand
        /// class it should be encoded with. If EncodeCellRecords gives two classes and the node has
        /// three children, the third child reuses the last class; a null or empty result gives
        /// Reference to every child.
        /// </summary>
        private int EncodeNode(SpreadsheetNode item, ValueKind2 operandClass, ParseFlags extClass, bool isArray)
        {
            int retVal = 0;

            if (item.Payload() != null)
            {
                // Children of a node with a payload take Array inside an array context and Value
                // otherwise, without asking EncodeCellRecords.
                ValueKind2 childClass = isArray ? ValueKind2.Array : ValueKind2.Value;
                foreach (SpreadsheetNode subItem in item.Children())
                {
                    retVal += EncodeNode(subItem, childClass, extClass, isArray);
                }
            }
            else
            {
                // The returned array gives the expected class per argument position.
                ValueKind2[] operandClasses = EncodeCellRecords(item, operandClass, extClass);
                if (item.NodeKind != NodeKind3.Operand && item.Children() != null && item.Children().Count > 0)
                {
                    for (int j = 0; j < item.Children().Count; j++)
                    {
                        SpreadsheetNode subItem = (SpreadsheetNode)item.Children()[j];
                        ValueKind2 subClass;
                        if (operandClasses == null || operandClasses.Length == 0)
                            subClass = ValueKind2.Reference;
                        else if (j < operandClasses.Length)
                            subClass = operandClasses[j];
                        else
                            subClass = operandClasses[operandClasses.Length - 1];

                        // Inside an array context, Value arguments are promoted to Array and the
                        // context carries on. Outside it, extClass decides whether the child
                        // starts one: for Cell only Array does, for Name and Validation Reference
                        // does too, and any other extClass leaves it false.
                        bool subIsArray = isArray;
                        if (subIsArray)
                        {
                            if (subClass == ValueKind2.Value)
                                subClass = ValueKind2.Array;
                        }
                        else
                        {
                            switch (extClass)
                            {
                                case ParseFlags.Cell:
                                    subIsArray = subClass == ValueKind2.Array;
                                    break;
                                case ParseFlags.Name:
                                case ParseFlags.Validation:
                                    subIsArray = subClass == ValueKind2.Array || subClass == ValueKind2.Reference;
                                    break;
                            }
                        }

                        retVal += EncodeNode(subItem, subClass, extClass, subIsArray);
                    }
                }
            }

            // The node's own payload is added to its children's total; the cases below reserve
            // bytes that WriteNode adds beyond the payloads.
            int length = retVal + item.Payload().Length;
            switch (item.NodeKind())
            {
                case NodeKind3.Function:
                    string label = item.Label();
                    // A Function whose label equals the string CellsColor.b returns for 5 gets
                    // four extra bytes per child.
                    if (label != null && label == CellsColor.b("", 5))
                        length += item.Children().Count * 4;
                    break;
                case NodeKind3.CustomFunction:
                    // CustomFunction reserves four bytes for the trailer WriteNode appends after
                    // the arguments.
                    length += 4;
                    break;
                case NodeKind3.Union:
                    // One byte per child after the first, matching the 0x10 separators WriteNode
                    // writes between Union children.
                    length += item.Children().Count - 1;
                    break;
            }
            return length;
        }

        /// <summary>
        /// Writes the node into a buffer already sized by EncodeNode, starting at pos, and returns
        /// the position just past it. Operand, CustomFunction and Union return early; Function and
        /// the other kinds write their children first and then their own payload.
        /// </summary>
        internal int WriteNode(SpreadsheetNode item, byte[] array, int pos)
        {
            switch (item.NodeKind())
            {
                case NodeKind3.Operand:
                    Array.Copy(item.Payload(), 0, array, pos, item.Payload().Length);
                    pos += item.Payload().Length;
                    return pos;

                case NodeKind3.Function:
                    if (item.Children() != null && item.Children().Count > 0)
                    {
                        string label = item.Label();
                        // After each of the first three children, a four-byte marker is written
                        // and a 2-byte offset is patched into the two bytes just before position.
                        // Example: child one ends at 10, so the marker fills 10-13 and position is
                        // 14; child two ends at 20, marker 20-23, 24-14=10 goes into bytes 12-13
                        // and position becomes 24; child three ends at 30, marker 30-33,
                        // 34-24+3=13 goes into bytes 22-23. Children after the third get no
                        // marker.
                        if (label != null && label == CellsColor.b("", 13))
                        {
                            int position = 0;
                            for (int j = 0; j < item.Children().Count; j++)
                            {
                                pos = WriteNode((SpreadsheetNode)item.Children()[j], array, pos);
                                switch (j)
                                {
                                    case 0:
                                        array[pos] = 0x19;
                                        array[pos + 1] = 0x02;
                                        pos += 4;
                                        position = pos;
                                        break;
                                    case 1:
                                        array[pos] = 0x19;
                                        array[pos + 1] = 0x08;
                                        if (item.Children().Count > 2)
                                        {
                                            pos += 4;
                                            Array.Copy(BitConverter.GetBytes((ushort)(pos - position)), 0, array, position - 2, 2);
                                            position = pos;
                                        }
                                        else
                                        {
                                            // With only two children, the second marker ends in
                                            // 0x03 0x00 and position is not moved forward.
                                            array[pos + 2] = 0x03;
                                            array[pos + 3] = 0x00;
                                            pos += 4;
                                            Array.Copy(BitConverter.GetBytes((ushort)(pos - position)), 0, array, position - 2, 2);
                                        }
                                        break;
                                    case 2:
                                        array[pos] = 0x19;
                                        array[pos + 1] = 0x08;
                                        array[pos + 2] = 0x03;
                                        array[pos + 3] = 0x00;
                                        pos += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(pos - position + 3)), 0, array, position - 2, 2);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            foreach (SpreadsheetNode subItems in item.Children())
                            {
                                pos = WriteNode(subItems, array, pos);
                            }
                        }
                    }
                    break;

                case NodeKind3.CustomFunction:
                    Array.Copy(item.Payload(), 0, array, pos, item.Payload().Length);
                    pos += item.Payload().Length;
                    if (item.Children() != null && item.Children().Count > 0)
                    {
                        foreach (SpreadsheetNode subItems in item.Children())
                        {
                            pos = WriteNode(subItems, array, pos);
                        }
                    }

                    // The trailer's first byte depends on the payload's first byte, the second is
                    // the child count plus one, the third is 0xFF and the fourth stays zero.
                    if (item.Payload()[0] != 0x63)
                        array[pos] = 0x42;
                    else
                        array[pos] = 0x62;

                    if (item.Children() != null)
                        array[pos + 1] = (byte)(item.Children().Count + 1);
                    else
                        array[pos + 1] = 0x01;

                    array[pos + 2] = 0xFF;
                    pos += 4;
                    return pos;

                case NodeKind3.Union:
                    if (item.Children() != null && item.Children().Count > 0)
                    {
                        for (int j = 0; j < item.Children().Count; j++)
                        {
                            pos = WriteNode((SpreadsheetNode)item.Children()[j], array, pos);
                            // The separator follows every child except the first, so children A,
                            // B, C come out as A B 0x10 C 0x10 and then 0x15.
                            if (j != 0)
                                array[pos++] = 0x10;
                        }
                    }
                    array[pos++] = 0x15;
                    return pos;

                default:
                    if (item.Children() != null && item.Children().Count > 0)
                    {
                        foreach (SpreadsheetNode subItems in item.Children())
                        {
                            pos = WriteNode(subItems, array, pos);
                        }
                    }
                    break;
            }

            // Function and default kinds place their own payload after all their children.
            Array.Copy(item.Payload(), 0, array, pos, item.Payload().Length);
            pos += item.Payload().Length;
            return pos;
        }

        /// <summary>
        /// Chooses a payload form from the label; a null or empty label gets a 3-byte payload with
        /// tag 0x01 and a zero length.
        /// </summary>
        private void WriteConstant(SpreadsheetNode item)
        {
            double doubleValue;

            string strVal = item.Label();
            if (strVal == null || strVal.Length == 0)
            {
                item.Payload(new byte[3]);
                item.Payload()[0] = 0x01;
                return;
            }

            // A quoted label has its first and last characters removed and then skips the
            // remaining checks, ending in the string encoding at the bottom unless it is now
            // empty.
            if (strVal[0] == '"')
            {
                //Strip off quotes
                strVal = strVal.Substring(1, strVal.Length - 2);
                if (strVal.Length == 0)
                {
                    item.Payload(new byte[3]);
                    item.Payload()[0] = 0x01;
                    return;
                }
            }
            else if (AddressEncoder.aiut(strVal))
            {
                // Byte 1 takes the code of the first matching comparison; if none matches it stays
                // zero, and bytes 2-4 are always zero.
                item.Payload(new byte[5]);
                item.Payload()[0] = 0x04;
                if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x07;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x00;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x2A;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x1D;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x24;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x17;
                else if (strVal == CellsColor.b("", 16))
                    item.Payload()[1] = 0x0F;
                return;
            }
            else if (NameValidator.adjw(strVal))
            {
                // Parsing with the invariant culture makes '.' the decimal separator whatever the
                // thread culture; the payload is tag 0x00 followed by the 8-byte double.
                doubleValue = Double.Parse(strVal, CultureInfo.InvariantCulture);
                item.Payload(new byte[9]);
                item.Payload()[0] = 0x00;
                Array.Copy(BitConverter.GetBytes(doubleValue), 0, item.Payload(), 1, 8);
                return;
            }
            else if (strVal.ToUpper().Equals(CellsColor.b("", 16)))
            {
                // Two-byte payload with tag 0x02; this branch sets the second byte to 1, the next
                // one leaves it 0.
                item.Payload(new byte[2]);
                item.Payload()[0] = 0x02;
                item.Payload()[1] = 0x01;
                return;
            }
            else if (strVal.ToUpper().Equals(CellsColor.b("", 16)))
            {
                item.Payload(new byte[2]);
                item.Payload()[0] = 0x02;
                return;
            }

            // Payload is tag 0x01, a 2-byte character count taken from the int's low-order bytes
            // on little-endian platforms, then the text as UTF-16 little-endian; for example "AB"
            // becomes 01 02 00 41 00 42 00.
            item.Payload(new byte[3 + strVal.Length * 2]);
            item.Payload()[0] = 0x01;
            Array.Copy(BitConverter.GetBytes(strVal.Length), 0, item.Payload(), 1, 2);
            Array.Copy(Encoding.Unicode.GetBytes(strVal), 0, item.Payload(), 3, strVal.Length * 2);
        }
    }
