/*
 * Serializes cell values and the workbook's shared-string table to XML through an XmlWriter.
 * GetCellType classifies a BIFF record by its type code and returns a CellType plus a name through
 * an out parameter. WriteCellValue writes a formula's cached result according to a CellType.
 * WriteSharedStrings walks the shared-string table in index order and sends each entry either
 * through EscapeControlChars or through WriteStringItem. WriteStringItem applies
 * EscapeEscapeSequences and then EscapeInvalidChars to plain text.
 */
using System;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlWriter5
{
    /// <summary>
    /// Writes one child element for the formula's cached result, chosen by cellType; a cellType
    /// outside the four handled cases writes nothing. The enumerator is read only for
    /// FormulaString, but it must be non-null in every case.
    /// </summary>
    private void WriteCellValue(XmlWriter writer, FormulaRecord formula, CellType cellType, RowStorageEnumerator enumerator)
    {
        double value;
        string boolText;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (formula == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (enumerator == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        switch (cellType)
        {
        case CellType.Boolean:
        {
            // The element text is one of two fixed strings, chosen by formula.HasErrorCode.
            boolText = formula.HasErrorCode ? RecordTableEnumerator.b("", 12) : RecordTableEnumerator.b("", 12);
            writer.WriteElementString(RecordTableEnumerator.b("", 12), boolText);
        }
        break;
        case CellType.Error:
        {
            // The error code is cast to int and used to index ErrorCodeToName, so a code outside
            // that table's range fails here instead of writing an element.
            writer.WriteElementString(RecordTableEnumerator.b("", 12), FormulaUtil.ErrorCodeToName[(int)formula.ErrorCode]);
        }
        break;
        case CellType.Number:
        {
            value = formula.Value;
            // Positive and negative infinity write the same fixed text; NaN matches neither
            // branch, so no element is written and the cell gets no value.
            if (double.IsInfinity(value))
            {
                writer.WriteElementString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
            }
            else if (!double.IsNaN(value))
            {
                // XmlConvert.ToString formats culture-invariantly, so 1234.5 is written as 1234.5
                // whatever the thread culture.
                writer.WriteElementString(RecordTableEnumerator.b("", 12), XmlConvert.ToString(value));
            }
        }
        break;
        case CellType.FormulaString:
        {
            // The string result is taken from the enumerator's current position, not from the
            // formula record.
            writer.WriteElementString(RecordTableEnumerator.b("", 12), enumerator.GetFormulaStringValue());
        }
        break;
        }
    }
    /// <summary>
    /// Maps a record's type code to a CellType and returns a name through typeName. Codes above
    /// RString and the rest each get their own switch, and any code neither switch handles reaches
    /// the NotImplementedException at the end.
    /// </summary>
    private CellType GetCellType(BiffRecordRaw record, out string typeName)
    {
        BoolErrRecord boolErr;
        FormulaRecord formula;
        TBIFFRecord code;
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        code = record.TypeCode;
        // This split depends on the numeric order of the TBIFFRecord values.
        if (code > TBIFFRecord.RString)
        {
            switch (code)
            {
            case TBIFFRecord.LabelSST:
            {
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.SharedString;
            }
            case TBIFFRecord.Number:
            case TBIFFRecord.RK:
            {
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.Number;
            }
            case TBIFFRecord.Label:
            {
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.FormulaString;
            }
            case TBIFFRecord.BoolErr:
            {
                // The cast assumes a BoolErr type code always comes with a BoolErrRecord instance;
                // any other record type throws InvalidCastException.
                boolErr = (BoolErrRecord)record;
                if (boolErr.IsError)
                {
                    typeName = RecordTableEnumerator.b("", 17);
                    return CellType.Error;
                }
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.Boolean;
            }
            }
        }
        else
        {
            switch (code)
            {
            case TBIFFRecord.Formula:
            {
                // The result flags are tested in a fixed order: error, then boolean, then numeric.
                // A record with none of them set falls through to the last return.
                formula = (FormulaRecord)record;
                if (formula.IsErrorResult)
                {
                    typeName = RecordTableEnumerator.b("", 17);
                    return CellType.Boolean;
                }
                if (formula.IsBooleanResult)
                {
                    typeName = RecordTableEnumerator.b("", 17);
                    return CellType.Error;
                }
                if (formula.IsNumericResult)
                {
                    typeName = RecordTableEnumerator.b("", 17);
                    return CellType.FormulaString;
                }
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.Number;
            }
            case TBIFFRecord.MulRK:
            {
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.Number;
            }
            case TBIFFRecord.RString:
            {
                typeName = RecordTableEnumerator.b("", 17);
                return CellType.SharedString;
            }
            }
        }
        throw new NotImplementedException(RecordTableEnumerator.b("", 17));
    }
    /// <summary>
    /// Writes the whole shared-string document: the document start, a root element with a count
    /// attribute, and then one item per table entry in index order.
    /// </summary>
    public void WriteSharedStrings(XmlWriter writer)
    {
        SSTDictionary sst;
        int count, index;
        object content;
        string marker1, marker2, marker3, marker4, text;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        sst = this.workbook.InnerSST;
        // Pruning runs before Count is read, so the count attribute matches the number of items
        // written.
        if (!this.workbook.IsCreated)
        {
            sst.RemoveUnnecessaryStrings();
        }
        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        count = sst.Count;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), count.ToString());
        for (index = 0; index < count; index++)
        {
            content = sst.GetSSTContentByIndex(index);
            marker1 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            marker2 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            marker3 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            marker4 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            // A null entry is still written, as an empty item, so the number of items equals count
            // and each later entry keeps its index.
            if (content == null)
            {
                content = "";
                this.WriteStringItem(writer, content);
                continue;
            }
            text = Convert.ToString(content);
            // Entries containing any of the four marker strings take a separate path that writes
            // two nested elements around the EscapeControlChars output. This path writes plain
            // text only, so rich-text runs are not serialized here.
            if (text.Contains(marker1) || text.Contains(marker2) || text.Contains(marker3) || text.Contains(marker4))
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                text = this.EscapeControlChars(content);
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                this.WriteStringItem(writer, content);
            }
        }
        writer.WriteEndElement();
    }
    private string EscapeControlChars(object value)
    {
        char[] chars = Convert.ToString(value).ToCharArray();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < chars.Length; i++)
        {
            switch (chars[i])
            {
            case '\u001C':
                builder.Append(RecordTableEnumerator.b("", 2));
                break;
            case '\u001D':
                builder.Append(RecordTableEnumerator.b("", 2));
                break;
            case '\u001E':
                builder.Append(RecordTableEnumerator.b("", 2));
                break;
            case '\u001F':
                builder.Append(RecordTableEnumerator.b("", 2));
                break;
            default:
                builder.Append(chars[i].ToString());
                break;
            }
        }
        return builder.ToString();
    }
    private void WriteStringItem(XmlWriter writer, object value)
    {
        RichTextString2 richText;
        string text;
        int length;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        richText = value as RichTextString2;
        // Rich text with at least one run is handed to SerializeRichString, and the method returns
        // early, skipping the replacement and escaping below. Rich text with zero runs is treated
        // as plain text through GetText.
        if (richText != null && richText.GetRunCount() > 0)
        {
            this.SerializeRichString(writer, richText);
            writer.WriteEndElement();
            return;
        }
        text = richText != null ? richText.GetText() : value.ToString();
        text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        length = text.Length;
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        // Only the first and last characters are checked: " a" and "a " get the extra attribute,
        // but "a  b" does not. An empty string skips it through the length test.
        if (length > 0 && (text[0] == ' ' || text[length - 1] == ' '))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        // Sequence escaping runs before invalid characters are rewritten, so it touches only
        // sequences already in the text, not the ones EscapeInvalidChars adds.
        text = this.EscapeEscapeSequences(text);
        text = this.EscapeInvalidChars(text);
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// Keeps tab, line feed, carriage return, U+0020–U+D7FF and U+E000–U+FFFD, which are the
    /// characters XML 1.0 allows within the BMP. Every other UTF-16 code unit is replaced by a
    /// formatted string built from its numeric code. Each half of a surrogate pair is checked on
    /// its own, so both halves are replaced separately; U+0001, for example, passes code 1 to the
    /// format.
    /// </summary>
    private string EscapeInvalidChars(string value)
    {
        StringBuilder builder = new StringBuilder();
        char[] chars = value.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];
            int code = ch;
            if (ch == '\t' || ch == '\n' || ch == '\r' || (ch >= ' ' && ch <= '\uD7FF') || (ch >= '\uE000' && ch <= '\uFFFD'))
            {
                builder.Append(ch);
            }
            else
            {
                builder.Append(string.Format(RecordTableEnumerator.b("", 17), code.ToString(RecordTableEnumerator.b("", 17))));
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Looks for pairs of a two-character delimiter that enclose exactly four hex characters, and
    /// inserts a prefix before the opening delimiter of each such pair. Search indexes come from
    /// the unmodified value, while the insertions go into builder.
    /// </summary>
    private string EscapeEscapeSequences(string value)
    {
        StringBuilder builder = new StringBuilder(value);
        int offset = 0;
        int position = 0;
        int start, end;
        while (position < value.Length)
        {
            start = value.IndexOf(RecordTableEnumerator.b("", 2), position);
            if (start == -1)
            {
                break;
            }
            start += 2;
            end = value.IndexOf(RecordTableEnumerator.b("", 2), start);
            if (end == -1)
            {
                break;
            }
            // Example: an opening delimiter at index 3 gives start 5. A closing delimiter at index
            // 9 then leaves a 4-character body, and the prefix is inserted at 3 + offset.
            if (end - start == 4 && IsHexValue(value.Substring(start, 4)))
            {
                builder.Insert(start - 2 + offset, RecordTableEnumerator.b("", 2));
                // offset counts all text inserted so far, which converts indexes in value into
                // indexes in builder after earlier insertions.
                offset += RecordTableEnumerator.b("", 2).Length;
            }
            // Resuming at end lets a closing delimiter also serve as the next opening one.
            position = end;
        }
        return builder.ToString();
    }
    private static bool IsHexValue(string value)
    {
        int result;
        // NumberStyles.HexNumber also allows leading and trailing white space, so a body such as "
        // 1A " parses as well; a "0x" prefix is not accepted.
        return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
    }
}
