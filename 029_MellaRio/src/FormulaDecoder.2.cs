using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

#region FormulaDecoder
internal partial class FormulaDecoder
{
    #region Fields
    // One field set: FormulaDecoder.ParseFormulaAt.cs's output/workbook/endPosition/position/isEnabled; this half's names
    // for them are forwarded in a FormulaDecoder partial among the written files.
#if FORMULADECODER_WORKBOOKCONTEXT_FIELDS
    System.Text.StringBuilder formulaBuilder;
    WorkbookContext nameTable;
    int position;
    int limit;
    internal bool Enabled;
#endif
    #endregion
    #region Methods
    internal string ParseFormulaAt(int offset, int length, byte[] data, int row, int column, bool relative)
    {
        int end;
        string text;
        bool isRefError;
        ArrayList operandStarts;
        byte[] buffer;
        int index;
        byte current;
        double number;
        int bookIndex;
        Hyperlink3 link;
        int nameIndex;
        string sheetName, areaSheetName;
        byte token;
        int start;
        byte charCount;
        ushort intValue;
        int refIndex;
        CellRecord cellRecord;
        CellRecord3 externName;
        int id = 2;
        if (length != -1)
        {
            endPosition = length;
            limit = offset + length;
        }
        else if (offset != -1)
        {
            endPosition = 0;
            limit = 0;
        }
        else
        {
            offset = 2;
            endPosition = BitConverter.ToUInt16(data, 0);
            limit = offset + endPosition;
        }
        end = limit;
        formulaBuilder.Remove(0, formulaBuilder.Length);
        isRefError = false;
        operandStarts = new ArrayList();
        while (offset < data.Length && (limit == 0 || offset < end))
        {
            token = data[offset];
            switch (token)
            {
                case 3:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '+');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 4:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '-');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 5:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '*');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 6:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '/');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 7:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '^');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 8:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '&');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 9:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '<');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 10:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 11:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '=');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 12:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 13:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, '>');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 14:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 15:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 16:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 17:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 18:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    offset++;
                    break;
                case 19:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    offset++;
                    break;
                case 20:
                    formulaBuilder.Append("(");
                    offset++;
                    break;
                case 21:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaBuilder.Insert(start, RecordTableEnumerator.b("", id));
                    formulaBuilder.Append(")");
                    offset++;
                    break;
                case 22:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    break;
                case 23:
                    try
                    {
                        offset++;
                        charCount = data[offset];
                        if (data[offset + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                            offset += 2 * charCount + 2;
                        }
                        else
                        {
                            buffer = new byte[2 * charCount];
                            index = 0;
                            while (index < 2 * charCount)
                            {
                                if (index % 2 == 0)
                                {
                                    current = data[index / 2 + offset + 2];
                                    if (current == 0)
                                        buffer[index] = (byte)',';
                                    else
                                        buffer[index] = current;
                                }
                                index++;
                            }
                            text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            offset += charCount + 2;
                        }
                        operandStarts.Add(formulaBuilder.Length);
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                        if (text != null && text != "")
                        {
                            text = text.Replace(RecordTableEnumerator.b("", id), RecordTableEnumerator.b("", id));
                            formulaBuilder.Append(text);
                        }
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    }
                    catch
                    {
                        throw new CriteriaException(StatusCode.InvalidFormula, RecordTableEnumerator.b("", id));
                    }
                    break;
                case 25:
                    offset++;
                    ParseAttribute(data, ref offset, operandStarts);
                    break;
                case 28:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    formulaBuilder.Append(CodeConverter.ByteToText(data[offset]));
                    offset++;
                    break;
                case 29:
                    offset++;
                    operandStarts.Add(formulaBuilder.Length);
                    if (data[offset] != 0)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    offset++;
                    break;
                case 30:
                    intValue = BitConverter.ToUInt16(data, offset + 1);
                    operandStarts.Add(formulaBuilder.Length);
                    formulaBuilder.Append(intValue.ToString(CultureInfo.InvariantCulture));
                    offset += 3;
                    break;
                case 31:
                    number = BitConverter.ToDouble(data, offset + 1);
                    operandStarts.Add(formulaBuilder.Length);
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                        formulaBuilder.Append(number.ToString());
                    else
                        formulaBuilder.Append(number.ToString(RecordTableEnumerator.b("", id), CultureInfo.InvariantCulture));
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    if (limit == 0)
                        limit = offset + 1;
                    ParseArrayConstant(data, operandStarts);
                    offset += 8;
                    break;
                case 33:
                case 65:
                case 97:
                    offset++;
                    FormatFixedFunction(data, offset, operandStarts);
                    offset += 2;
                    break;
                case 34:
                case 66:
                case 98:
                    offset++;
                    FormatFunctionCall(data, offset, operandStarts);
                    offset += 3;
                    break;
                case 35:
                case 67:
                case 99:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    AppendPoolString(data, offset);
                    offset += 4;
                    break;
                case 36:
                case 68:
                case 100:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id) + FormatCellReference(data, offset) + RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(FormatCellReference(data, offset));
                    offset += 4;
                    break;
                case 37:
                case 69:
                case 101:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id) + FormatAreaReference(data, offset, row, column, relative) + RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(FormatAreaReference(data, offset, row, column, relative));
                    offset += 8;
                    break;
                case 38:
                case 70:
                case 102:
                    offset += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    operandStarts.Add(formulaBuilder.Length);
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    offset += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    operandStarts.Add(formulaBuilder.Length);
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    offset += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id) + FormatRelativeCellReference(data, offset, row, column) + RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(FormatRelativeCellReference(data, offset, row, column));
                    offset += 4;
                    break;
                case 45:
                case 77:
                case 109:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id) + FormatAreaReference(data, offset, row, column, true) + RecordTableEnumerator.b("", id));
                    else
                        formulaBuilder.Append(FormatAreaReference(data, offset, row, column, true));
                    offset += 8;
                    break;
                case 57:
                case 89:
                case 121:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    refIndex = BitConverter.ToUInt16(data, offset);
                    bookIndex = nameTable.rgr().kmb(refIndex);
                    link = null;
                    if (nameTable.rgg() != null && bookIndex < nameTable.rgg().Count)
                    {
                        link = nameTable.rgg().ahio(bookIndex);
                        if (link.IsFileLink())
                            link = null;
                    }
                    offset += 2;
                    nameIndex = BitConverter.ToUInt16(data, offset);
                    if (link == null)
                    {
                        cellRecord = nameTable.rft().ouq(nameIndex - 1);
                        formulaBuilder.Append(cellRecord.Text());
                    }
                    else
                    {
                        if (!link.IsUrlLink())
                            return null;
                        externName = (CellRecord3)link.Entries()[nameIndex - 1];
                        formulaBuilder.Append(externName.Text().ToUpper());
                    }
                    offset += 4;
                    break;
                case 58:
                case 90:
                case 122:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    sheetName = GetSheetName(data, offset, out isRefError);
                    if (isRefError)
                    {
                        offset += 2;
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    }
                    else
                    {
                        formulaBuilder.Append(sheetName);
                        formulaBuilder.Append('.');
                        offset += 2;
                        formulaBuilder.Append(FormatCellReference(data, offset));
                    }
                    if (Enabled)
                        formulaBuilder.Append(']');
                    offset += 4;
                    break;
                case 59:
                case 91:
                case 123:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append('[');
                    areaSheetName = GetSheetName(data, offset, out isRefError);
                    if (isRefError)
                    {
                        offset += 2;
                        formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    }
                    else
                    {
                        formulaBuilder.Append(areaSheetName);
                        formulaBuilder.Append('.');
                        offset += 2;
                        formulaBuilder.Append(FormatAreaReference(data, offset, row, column, relative));
                    }
                    if (Enabled)
                        formulaBuilder.Append(']');
                    offset += 8;
                    break;
                case 60:
                case 92:
                case 124:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append('[');
                    formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    if (Enabled)
                        formulaBuilder.Append(']');
                    offset += 6;
                    break;
                case 61:
                case 93:
                case 125:
                    operandStarts.Add(formulaBuilder.Length);
                    offset++;
                    if (Enabled)
                        formulaBuilder.Append('[');
                    formulaBuilder.Append(RecordTableEnumerator.b("", id));
                    if (Enabled)
                        formulaBuilder.Append(']');
                    offset += 10;
                    break;
                default:
                    return null;
            }
        }
        formulaBuilder.Insert(0, '=');
        operandStarts = null;
        return formulaBuilder.ToString();
    }
    #endregion
}
#endregion
