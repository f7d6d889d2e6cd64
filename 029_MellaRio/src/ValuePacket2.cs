/*
 * Encodes a cell value into the payload of record 174. Byte 0 holds a type tag, byte 1 a kind
 * code, and the value starts at byte 2. One overload builds a 10-byte layout from an ArrayItem.
 * The other builds a 12-byte layout from an explicit value and kind: strings grow the buffer, and
 * text starting with '#' that matches a shared table becomes a fixed code. Each call replaces the
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Text;

class ValuePacket2 : BiffRecord
{
    internal ValuePacket2()
    {
        recordId = 174;
    }
    /// <summary>
    /// The value comes from cell.img() and the kind code from ByteCodec.ayln(cell.imf()); tags
    /// 0x04, 0x08 and 0x06 mark a number, a boolean and a string.
    /// </summary>
    internal void WriteValue(ArrayItem cell)
    {
        TypeCode typecode;
        int cellValuePos;
        byte ECS;
        {
            cellValuePos = 10;
            ECS = (byte)ByteCodec.ayln(cell.imf());
            object value = cell.img();
            // A null value returns ten zero bytes before the code is stored, so byte 1 stays zero
            // only on this path.
            if (value == null)
            {
                this.payload = new byte[cellValuePos];
                return;
            }
            typecode = Type.GetTypeCode(value.GetType());
            // Int32 and Double share tag 0x04 because both are widened to an 8-byte double in
            // bytes 2 to 9, so 5 and 5.0 encode the same.
            if (typecode == TypeCode.Int32 || typecode == TypeCode.Double)
            {
                this.payload = new byte[cellValuePos];
                this.payload[0] = 0x04;
                Array.Copy(BitConverter.GetBytes(Convert.ToDouble(value)), 0, this.payload, 2, 8);
                this.payload[1] = ECS;
                return;
            }
            if (typecode == TypeCode.Boolean)
            {
                this.payload = new byte[cellValuePos];
                this.payload[0] = 0x08;
                this.payload[2] = ((bool)value) ? ((byte)0x01) : ((byte)0);
                this.payload[1] = ECS;
                return;
            }
            if (typecode == TypeCode.String)
            {
                String str = ((String)value);
                // The string follows the 10-byte fixed part at two bytes per character plus four,
                // so "abc" needs 10 + 6 + 4 = 20 bytes.
                this.payload = new byte[cellValuePos + str.Length * 2 + 4];
                this.payload[0] = 0x06;
                cellValuePos = 10;
                BinarySerializer.WriteString(this.payload, ref cellValuePos, str);
                this.payload[1] = ECS;
                return;
            }
            // Any other type, such as DateTime or decimal, keeps tag 0 and stores only the code in
            // byte 1.
            this.payload = new byte[cellValuePos];
            this.payload[1] = ECS;
        }
    }

    internal void WriteValue(CellRangeStyle ss, ValueKind2 cellType, bool isFormulaDefaultFormat, Object cellValue)
    {
        String str;
        int cellValueStrLen = 12;
        // A null value returns before the kind switch runs. Blank gives bytes 12 and 2, Error
        // gives 14 and 5, and any other kind gives twelve zero bytes.
        if (cellValue == null)
        {
            this.payload = new byte[cellValueStrLen];
            if (cellType == ValueKind2.Blank)
            {
                payload[0] = 12;
                payload[1] = 2;
            }
            else if (cellType == ValueKind2.Error)
            {
                payload[0] = 14;
                payload[1] = 5;
            }
            return;
        }
        TypeCode typeCode = Type.GetTypeCode(cellValue.GetType());
        switch (typeCode)
        {
            case TypeCode.Int32:
                {
                    this.payload = new byte[cellValueStrLen];
                    payload[0] = 4;
                    // The unbox to int matches the type code already checked, and widening to
                    // double lets integers share tag 4 with doubles.
                    double d = (int)cellValue;
                    Array.Copy(BitConverter.GetBytes(d), 0, this.payload, 2, 8);
                    break;
                }
            case TypeCode.Double:
                {
                    this.payload = new byte[cellValueStrLen];
                    payload[0] = 4;
                    Array.Copy(BitConverter.GetBytes((double)cellValue), 0, this.payload, 2, 8);
                    break;
                }
            case TypeCode.Boolean:
                {
                    this.payload = new byte[cellValueStrLen];
                    // Booleans leave tag byte 0 at zero and store 1 or 0 in byte 2.
                    payload[2] = ((bool)cellValue) ? ((byte)1) : ((byte)0);
                    break;
                }

            case TypeCode.String:
                {
                    str = (String)cellValue;
                    bool isError = false;
                    int errorIndex;
                    // Only text beginning with '#' is checked against the table, so an empty
                    // string goes straight to the text layout.
                    if (str.Length > 0 && str[0] == '#')
                    {
                        // The table is built on first use and kept in the static
                        // FunctionTable.azeh, so later calls reuse it; its entries carry indexes 0
                        // to 6.
                        if (FunctionTable.azeh == null)
                        {
                            int key = 3;
                            Dictionary<string, int> errorNames = new Dictionary<string, int>(7);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
                            errorNames.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
                            FunctionTable.azeh = errorNames;
                        }
                        // A match gives a 12-byte payload whose tag stays 0 and whose byte 2 holds
                        // the code chosen for that index. Any other index resets isError and falls
                        // back to text.
                        if (FunctionTable.azeh.TryGetValue(str, out errorIndex))
                        {
                            isError = true;
                            this.payload = new byte[cellValueStrLen];
                            switch (errorIndex)
                            {
                                case 0:
                                    payload[2] = 7;
                                    break;
                                case 1:
                                    payload[2] = 42;
                                    break;
                                case 2:
                                    payload[2] = 29;
                                    break;
                                case 3:
                                    payload[2] = 0;
                                    break;
                                case 4:
                                    payload[2] = 36;
                                    break;
                                case 5:
                                    payload[2] = 23;
                                    break;
                                case 6:
                                    payload[2] = 15;
                                    break;
                                default:
                                    isError = false;
                                    break;
                            }
                        }
                    }
                    // Unmatched text adds four bytes plus two per character and is written from
                    // position 4, so "abc" needs 12 + 4 + 6 = 22 bytes. Byte 2 is 1 when
                    // isFormulaDefaultFormat is set.
                    if (!isError)
                    {
                        int strLen = str.Length;
                        cellValueStrLen += (4 + strLen * 2);
                        this.payload = new byte[cellValueStrLen];
                        payload[0] = 6;
                        if (isFormulaDefaultFormat)
                        {
                            payload[2] = 1;
                        }
                        int pos = 4;
                        BinarySerializer.WriteString(this.payload, ref pos, str);
                    }
                    break;
                }
            default:
                this.payload = new byte[cellValueStrLen];
                break;
        }
        // This step runs for every non-null value, including matched error codes, and kinds not
        // listed here leave byte 1 at zero.
        switch (cellType)
        {
            case ValueKind2.Default:
                payload[1] = 3;
                break;
            case ValueKind2.Number:
                payload[1] = 1;
                break;
            case ValueKind2.Blank:
                payload[1] = 2;
                break;
            case ValueKind2.Text:
                payload[1] = 4;
                break;
            case ValueKind2.Error:
                payload[1] = 5;
                break;
            case ValueKind2.Date:
                payload[1] = 6;
                break;
        }

    }

}
