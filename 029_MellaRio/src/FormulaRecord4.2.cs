/*
 * Builds a record body for a cell condition, taking one of two routes. Formulas with more than
 * plain text get a fixed 24-byte block followed by an expression written by ExpressionWriter.
 * Data, encoding and plain-text formulas instead get operator and operand slots filled from a
 * MessageFrame. Load(CellElement) must run before WriteTo, because it picks the route, fills data
 * and clears or creates the expression writer. WriteTo then emits the base bytes followed by any
 * expression.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class FormulaRecord4 : PacketBase {
    /// <summary>
    /// Set only on the formula route; while it is null, WriteTo emits the byte block alone.
    /// </summary>
    private ExpressionWriter expressionWriter;

    internal FormulaRecord4() {
        Tag(158);
        Size(24);
    }

    internal override void WriteTo(BinaryStreamWriter writer) {
        base.Write(writer);
        if (expressionWriter != null) expressionWriter.WriteTo(writer);
    }

    internal void Load(CellElement element) {
        // Cleared first so a writer left by an earlier Load is not written after a frame-based
        // body.
        expressionWriter = null;
        ValueKind5 type = element.qru();
        switch (type) {
            case ValueKind5.ENCODING:
            case ValueKind5.DATA:
                Load(new MessageFrame(element));
                return;

            case ValueKind5.FORMULA:
                PieceCollection formula = (PieceCollection)element.qrt();
                // An empty formula has no expression to write, so it takes the frame route.
                if (formula.Count < 1) {
                    Load(new MessageFrame(element));
                    return;
                }
                int formulaLength = formula.Count;
                bool plainText = false;
                // One or two unfiltered string pieces count as plain text and are written as frame
                // operands; a formula of three or more pieces always uses the expression writer.
                if (formulaLength == 1) {
                    plainText = !formula.Filtered && formula.ascb(0) is string;
                } else if (formulaLength == 2) {
                    plainText = !formula.Filtered && formula.ascb(0) is string && formula.ascb(1) is string;
                }
                if (plainText) {
                    Load(new MessageFrame(element));
                    return;
                }
                expressionWriter = new ExpressionWriter();
                expressionWriter.aiwl(element);
                break;
        }
        // Reached by the formula route and by any other value kind, both of which leave the
        // 24-byte size unchanged.
        data = new byte[Size()];
        data[0] = (byte)element.qrv();
        data[2] = 0x01;
        data[5] = 0x02;
        data[12] = 0x28;
        data[13] = 0x40;
    }

    /// <summary>
    /// Adds the size needed for operand texts first, then allocates data and fills the key, the
    /// flags and up to two 10-byte operand slots at offsets 4 and 14.
    /// </summary>
    private void Load(MessageFrame frame) {
        const int v = 9;

        int dataColor = -1;
        int valueColor = -1;
        string dataText = null;
        string valueText = null;
        if (!frame.HasPayload) {
            if (frame.ValueKind != AnchorType.None && frame.Data is string) {
                dataText = (string)frame.Data;
                // Text starting with '#' is looked up in a shared table built on first use; on a
                // match it is stored as a color code instead of as text.
                if (dataText.Length > 0 && dataText[0] == '#') {
                    if (ColorIndexTable.baik == null) {
                        Dictionary<string, int> dictionary4 = new Dictionary<string, int>(7);
                        dictionary4.Add(CellsColor.b("", v), 0);
                        dictionary4.Add(CellsColor.b("", v), 1);
                        dictionary4.Add(CellsColor.b("", v), 2);
                        dictionary4.Add(CellsColor.b("", v), 3);
                        dictionary4.Add(CellsColor.b("", v), 4);
                        dictionary4.Add(CellsColor.b("", v), 5);
                        dictionary4.Add(CellsColor.b("", v), 6);
                        ColorIndexTable.baik = dictionary4;
                    }
                    int index;
                    if (ColorIndexTable.baik.TryGetValue(dataText, out index)) {
                        dataColor = ToColorCode(index);
                    }
                }
                // Unmatched text is appended after the fixed part as one marker byte plus two
                // bytes per UTF-16 code unit, so "abc" adds 7 bytes.
                if (dataColor == -1) {
                    Size((short)(Size() + 2 * dataText.Length + 1));
                }
            }
            if (frame.ExtraKind != AnchorType.None && frame.Value is string) {
                valueText = (string)frame.Value;
                if (valueText.Length > 0 && valueText[0] == '#') {
                    if (ColorIndexTable.bail == null) {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                        dictionary.Add(CellsColor.b("", v), 0);
                        dictionary.Add(CellsColor.b("", v), 1);
                        dictionary.Add(CellsColor.b("", v), 2);
                        dictionary.Add(CellsColor.b("", v), 3);
                        dictionary.Add(CellsColor.b("", v), 4);
                        dictionary.Add(CellsColor.b("", v), 5);
                        dictionary.Add(CellsColor.b("", v), 6);
                        ColorIndexTable.bail = dictionary;
                    }
                    int index;
                    if (ColorIndexTable.bail.TryGetValue(valueText, out index)) {
                        valueColor = ToColorCode(index);
                    }
                }
                if (valueColor == -1) {
                    Size((short)(Size() + 2 * valueText.Length + 1));
                }
            }
        }

        data = new byte[Size()];
        data[0] = (byte)frame.Key;
        Array.Copy(BitConverter.GetBytes(frame.Flags), 0, data, 2, 2);

        // With no first operand, a frame with payload keeps only the key and flags. Otherwise byte
        // 2, just filled from the flags, is overwritten with 0x04, and byte 4 is set only for
        // Equal and NotEqual.
        if (frame.Data == null) {
            if (frame.HasPayload) {
                return;
            }
            data[2] = 0x04;
            switch (frame.ValueKind) {
                case AnchorType.Equal:
                    data[4] = 0x0C;
                    break;
                case AnchorType.NotEqual:
                    data[4] = 0x0E;
                    break;
            }
            data[5] = 0x02;
            return;
        }

        if (frame.ValueKind != AnchorType.None) {
            WriteValue(4, frame.ValueKind, frame.Data, dataColor);
        }
        if (frame.ExtraKind != AnchorType.None) {
            WriteValue(14, frame.ExtraKind, frame.Value, valueColor);
        }

        // Texts follow the fixed part in the order their sizes were added, each as marker byte 1
        // followed by its UTF-16 bytes; the second starts right after the first.
        int offset = 24;
        if (dataColor == -1 && dataText != null) {
            data[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(dataText), 0, data, offset + 1, dataText.Length * 2);
            offset += 1 + dataText.Length * 2;
        }
        if (valueColor == -1 && valueText != null) {
            data[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(valueText), 0, data, offset + 1, valueText.Length * 2);
        }
    }

    /// <summary>
    /// Maps table positions 0 to 6 to the byte stored for a color operand; any other position gives
    /// -1, which callers read as no color.
    /// </summary>
    private static int ToColorCode(int index) {
        switch (index) {
            case 0:
                return 7;
            case 1:
                return 42;
            case 2:
                return 29;
            case 3:
                return 0;
            case 4:
                return 36;
            case 5:
                return 23;
            case 6:
                return 15;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Each slot holds a type byte at offset, an operator byte at offset+1 (left zero for operators
    /// not listed) and the value from offset+2.
    /// </summary>
    private void WriteValue(int offset, AnchorType type, object value, int colorIndex) {
        switch (type) {
            case AnchorType.LessOrEqual:
                data[offset + 1] = 0x03;
                break;

            case AnchorType.Less:
                data[offset + 1] = 0x01;
                break;

            case AnchorType.Equal:
                data[offset + 1] = 0x02;
                break;

            case AnchorType.Greater:
                data[offset + 1] = 0x04;
                break;

            case AnchorType.NotEqual:
                data[offset + 1] = 0x05;
                break;

            case AnchorType.GreaterOrEqual:
                data[offset + 1] = 0x06;
                break;
        }

        // A matched color uses the Boolean type byte, with the code at offset+2 and 1 at offset+3.
        if (colorIndex != -1) {
            data[offset] = 0x08;
            data[offset + 2] = (byte)colorIndex;
            data[offset + 3] = 0x01;
            return;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode) {
            case TypeCode.Boolean:
                data[offset] = 0x08;
                data[offset + 2] = (byte)(((bool)value) ? 1 : 0);
                return;

            case TypeCode.Int32:
                data[offset] = 0x04;
                // Integers are widened to double, so both numeric kinds share the same 8-byte
                // form.
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, data, offset + 2, 8);
                return;

            case TypeCode.Double:
                data[offset] = 0x04;
                Array.Copy(BitConverter.GetBytes((double)value), 0, data, offset + 2, 8);
                return;

            case TypeCode.String:
                data[offset] = 0x06;
                // Only the length goes here, cast to a byte so just its low 8 bits remain (300
                // becomes 44); the characters follow the fixed part.
                data[offset + 6] = (byte)((string)value).Length;
                return;
        }
    }
}
