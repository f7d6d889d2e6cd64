using System;
using System.Collections.Generic;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class FormulaRecord4 : PacketBase {
    private ExpressionWriter expressionWriter;

    internal FormulaRecord4() {
        ftx(158);
        ftt(24);
    }

    internal override void Write(RecordWriter5 writer) {
        base.Write(writer);
        if (expressionWriter != null) expressionWriter.__n5feceb66ffc86f38d952786c(writer);
    }

    internal void Load(CellElement element) {
        expressionWriter = null;
        ValueKind5 type = element.qru();
        switch (type) {
            case ValueKind5.ENCODING:
            case ValueKind5.DATA:
                Load(new MessageFrame(element));
                return;

            case ValueKind5.FORMULA:
                PieceCollection formula = (PieceCollection)element.qrt();
                if (formula.Count < 1) {
                    Load(new MessageFrame(element));
                    return;
                }
                int formulaLength = formula.Count;
                bool plainText = false;
                if (formulaLength == 1) {
                    plainText = !formula.Filtered() && formula.ascb(0) is string;
                } else if (formulaLength == 2) {
                    plainText = !formula.Filtered() && formula.ascb(0) is string && formula.ascb(1) is string;
                }
                if (plainText) {
                    Load(new MessageFrame(element));
                    return;
                }
                expressionWriter = new ExpressionWriter();
                expressionWriter.aiwl(element);
                break;
        }
        ftp = new byte[fts()];
        ftp[0] = (byte)element.qrv();
        ftp[2] = 0x01;
        ftp[5] = 0x02;
        ftp[12] = 0x28;
        ftp[13] = 0x40;
    }

    private void Load(MessageFrame frame) {
        const int v = 9;

        int dataColor = -1;
        int valueColor = -1;
        string dataText = null;
        string valueText = null;
        if (!frame.HasPayload()) {
            if (frame.ValueKind != FieldType.NULL && frame.Data is string) {
                dataText = (string)frame.Data;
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
                if (dataColor == -1) {
                    ftt((short)(fts() + 2 * dataText.Length + 1));
                }
            }
            if (frame.ExtraKind != FieldType.NULL && frame.Value is string) {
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
                    ftt((short)(fts() + 2 * valueText.Length + 1));
                }
            }
        }

        ftp = new byte[fts()];
        ftp[0] = (byte)frame.Key;
        Array.Copy(BitConverter.GetBytes(frame.Flags), 0, ftp, 2, 2);

        if (frame.Data == null) {
            if (frame.HasPayload()) {
                return;
            }
            ftp[2] = 0x04;
            switch (frame.ValueKind) {
                case FieldType.STRING:
                    ftp[4] = 0x0C;
                    break;
                case FieldType.TEXT:
                    ftp[4] = 0x0E;
                    break;
            }
            ftp[5] = 0x02;
            return;
        }

        if (frame.ValueKind != FieldType.NULL) {
            WriteValue(4, frame.ValueKind, frame.Data, dataColor);
        }
        if (frame.ExtraKind != FieldType.NULL) {
            WriteValue(14, frame.ExtraKind, frame.Value, valueColor);
        }

        int offset = 24;
        if (dataColor == -1 && dataText != null) {
            ftp[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(dataText), 0, ftp, offset + 1, dataText.Length * 2);
            offset += 1 + dataText.Length * 2;
        }
        if (valueColor == -1 && valueText != null) {
            ftp[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(valueText), 0, ftp, offset + 1, valueText.Length * 2);
        }
    }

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

    private void WriteValue(int offset, FieldType type, object value, int colorIndex) {
        switch (type) {
            case FieldType.FORMULA:
                ftp[offset + 1] = 0x03;
                break;

            case FieldType.BOOLEAN:
                ftp[offset + 1] = 0x01;
                break;

            case FieldType.STRING:
                ftp[offset + 1] = 0x02;
                break;

            case FieldType.NUMBER:
                ftp[offset + 1] = 0x04;
                break;

            case FieldType.TEXT:
                ftp[offset + 1] = 0x05;
                break;

            case FieldType.GENERATOR:
                ftp[offset + 1] = 0x06;
                break;
        }

        if (colorIndex != -1) {
            ftp[offset] = 0x08;
            ftp[offset + 2] = (byte)colorIndex;
            ftp[offset + 3] = 0x01;
            return;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode) {
            case TypeCode.Boolean:
                ftp[offset] = 0x08;
                ftp[offset + 2] = (byte)(((bool)value) ? 1 : 0);
                return;

            case TypeCode.Int32:
                ftp[offset] = 0x04;
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, ftp, offset + 2, 8);
                return;

            case TypeCode.Double:
                ftp[offset] = 0x04;
                Array.Copy(BitConverter.GetBytes((double)value), 0, ftp, offset + 2, 8);
                return;

            case TypeCode.String:
                ftp[offset] = 0x06;
                ftp[offset + 6] = (byte)((string)value).Length;
                return;
        }
    }
}
