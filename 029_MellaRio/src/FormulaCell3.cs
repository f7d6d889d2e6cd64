/*
 * Keeps a rule's two expressions, a formula and a value, each as display text and as encoded
 * bytes, and converts between the two forms lazily, relative to the host's top-left cell. Setting
 * one form of an expression clears the other. Text is encoded once the host has ranges, and bytes
 * are decoded when the text is first read. Other members copy a rule into another workbook
 * context, parse one from a binary record, build a formula string that depends on the rule type,
 * and shift encoded references when rows or columns are inserted or removed.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaCell3
{
    /// <summary>
    /// Supplies the ranges, the top-left anchor cell and the workbook contexts. Copies reach the
    /// context through Book.Owner, and GetContext reaches it through Counter.
    /// </summary>
    internal RecordTable Host;
    internal PhaseKind kind = 0;
    internal RecordKind valueType = 0;
    /// <summary>
    /// Encoded first expression, prefixed with its length. FormulaSource caches its decoded text,
    /// and either of the two may be null.
    /// </summary>
    private byte[] formulaBytes;
    private byte[] valueBytes;
    /// <summary>
    /// Built from a fresh GUID for each instance, and never copied by either copy method.
    /// </summary>
    private string uniqueKey = "spr" + Guid.NewGuid().ToString() + "spr";
    internal string FormulaSource;
    internal string ValueSource;
    internal CellFormat7 encoder;
    private bool isShared;
    private int position;
    /// <summary>
    /// Starts at -1 and is changed only through Revision.
    /// </summary>
    private int revision = -1;
    private ColorScaleFormat rules;
    private DataBarFormat criteria;
    private CellStyle4 ranges;
    private ToolOptions layout;
    private AboveAverageOptions options;
    private ValueKind2 comparison;

    internal byte[] FormulaBytes
    {
        get
        {
            return this.formulaBytes;
        }
        set
        {
            // Dropping the cached text makes the next FormulaText read decode these bytes again.
            this.formulaBytes = value;
            this.FormulaSource = null;
        }
    }

    internal string UniqueKey
    {
        get
        {
            return this.uniqueKey;
        }
        set
        {
            this.uniqueKey = value;
        }
    }

    internal byte[] ValueBytes
    {
        get
        {
            return this.valueBytes;
        }
        set
        {
            // Dropping the cached text makes the next ValueText read decode these bytes again.
            this.valueBytes = value;
            this.ValueSource = null;
        }
    }

    internal FormulaCell3(RecordTable host)
    {
        this.Host = host;
    }

    /// <summary>
    /// Behaves like CopyFrom, but also hands settings to the sub-object copies. When settings is
    /// attached and has a Registry, it registers each converted byte form with that registry.
    /// </summary>
    internal void CopyFromWithOptions(FormulaCell3 source, PropertyBag settings)
    {
        int row = 0;
        int column = 0;
        // The two contexts can differ, so the byte forms below are converted from the source
        // context to the target context rather than shared.
        WorkbookContext sourceContext = source.Host.Book.Owner.jvf();
        WorkbookContext targetContext = this.Host.Book.Owner.jvf();
        // The source top-left cell anchors relative references during conversion. Without one,
        // conversion uses row 0 and column 0.
        int[] topLeft = source.Host.GetTopLeft();
        if (topLeft != null)
        {
            row = topLeft[0];
            column = topLeft[1];
        }
        // For each expression only one form is copied: the converted bytes when the source has
        // them, otherwise its text.
        if (source.formulaBytes != null)
        {
            this.formulaBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.formulaBytes, -1, row, column);
            // Registration is skipped when settings is null, detached or has no registry.
            if (settings != null && !settings.IsDetached && settings.Registry != null)
            {
                SerializerDispatch.WriteItems(this.formulaBytes, -1, this.formulaBytes.Length, settings.Registry, targetContext);
            }
        }
        else if (source.FormulaSource != null)
        {
            this.FormulaSource = source.FormulaSource;
        }
        if (source.valueBytes != null)
        {
            this.valueBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.valueBytes, -1, row, column);
            if (settings != null && !settings.IsDetached && settings.Registry != null)
            {
                SerializerDispatch.WriteItems(this.valueBytes, -1, this.valueBytes.Length, settings.Registry, targetContext);
            }
        }
        else if (source.ValueSource != null)
        {
            this.ValueSource = source.ValueSource;
        }
        // The encoder is rebuilt against the target context and then filled from the source, not
        // shared with it.
        if (source.encoder != null)
        {
            this.encoder = new CellFormat7(this.Host.Book.Owner.jvf());
            this.encoder.CopyFrom(source.Encoder);
        }
        // Plain fields are assigned directly. Sub-objects below are rebuilt with this instance
        // passed to their constructors, then filled from the source's.
        this.valueType = source.valueType;
        this.kind = source.kind;
        this.position = source.position;
        this.isShared = source.isShared;
        if (source.options != null)
        {
            this.options = new AboveAverageOptions();
            this.options.CopyFrom(source.options);
        }
        if (source.ranges != null)
        {
            this.ranges = new CellStyle4(this.Host.Book.Owner.jvf().rgl(), this);
            this.ranges.CopyFrom(source.ranges, settings, row, column);
        }
        if (source.criteria != null)
        {
            this.criteria = new DataBarFormat(this.Host.Book.Owner.jvf().rgl(), this);
            this.criteria.CopyFrom(source.criteria, settings, row, column);
        }
        if (source.rules != null)
        {
            this.rules = new ColorScaleFormat(this);
            this.rules.CopyFrom(source.rules, settings, row, column);
        }
        this.comparison = source.comparison;
        if (source.layout != null)
        {
            this.layout = new ToolOptions();
            this.layout.CopyFrom(source.layout);
        }
    }

    /// <summary>
    /// Same copy as CopyFromWithOptions without any registry step, passing null settings to the
    /// sub-object copies.
    /// </summary>
    internal void CopyFrom(FormulaCell3 source)
    {
        int row = 0;
        int column = 0;
        WorkbookContext sourceContext = source.Host.Book.Owner.jvf();
        WorkbookContext targetContext = this.Host.Book.Owner.jvf();
        int[] topLeft = source.Host.GetTopLeft();
        if (topLeft != null)
        {
            row = topLeft[0];
            column = topLeft[1];
        }
        if (source.formulaBytes != null)
        {
            this.formulaBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.formulaBytes, -1, row, column);
        }
        else if (source.FormulaSource != null)
        {
            this.FormulaSource = source.FormulaSource;
        }
        if (source.valueBytes != null)
        {
            this.valueBytes = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.valueBytes, -1, row, column);
        }
        else if (source.ValueSource != null)
        {
            this.ValueSource = source.ValueSource;
        }
        if (source.encoder != null)
        {
            this.encoder = new CellFormat7(this.Host.Book.Owner.jvf());
            this.encoder.CopyFrom(source.Encoder);
        }
        this.valueType = source.valueType;
        this.kind = source.kind;
        this.position = source.position;
        this.isShared = source.isShared;
        if (source.options != null)
        {
            this.options = new AboveAverageOptions();
            this.options.CopyFrom(source.options);
        }
        if (source.ranges != null)
        {
            this.ranges = new CellStyle4(this.Host.Book.Owner.jvf().rgl(), this);
            this.ranges.CopyFrom(source.ranges, null, row, column);
        }
        if (source.criteria != null)
        {
            this.criteria = new DataBarFormat(this.Host.Book.Owner.jvf().rgl(), this);
            this.criteria.CopyFrom(source.criteria, null, row, column);
        }
        if (source.rules != null)
        {
            this.rules = new ColorScaleFormat(this);
            this.rules.CopyFrom(source.rules, null, row, column);
        }
        this.comparison = source.comparison;
        if (source.layout != null)
        {
            this.layout = new ToolOptions();
            this.layout.CopyFrom(source.layout);
        }
    }

    public string FormulaText
    {
        get
        {
            // Decodes at most once and caches the result. If the host has no top-left cell,
            // nothing is decoded and null comes back.
            if (this.FormulaSource == null && this.formulaBytes != null)
            {
                int[] topLeft = this.Host.GetTopLeft();
                if (topLeft != null)
                {
                    this.FormulaSource = this.DecodeText(this.formulaBytes, -1, topLeft[0], topLeft[1]);
                }
            }
            return this.FormulaSource;
        }
        set
        {
            // Null, empty and one marker string clear both forms, which leaves the expression
            // absent.
            if (value == null || value == "" || value == RecordTableEnumerator.b("", 10))
            {
                this.FormulaSource = null;
                this.formulaBytes = null;
                return;
            }
            this.FormulaSource = value;
            this.formulaBytes = null;
            // With no host ranges, only the text is kept. RefreshEncodedForms encodes it later.
            if (this.Host.Ranges.Count == 0)
            {
                return;
            }
            this.formulaBytes = this.EncodeFormula(value);
            // When ReadFlag returns true for the new bytes, the text is dropped, so the next read
            // yields the decoded form instead of the raw input.
            if (SerializerDispatch.ReadFlag(this.Host.Counter.jvf(), this.formulaBytes, -1, false))
            {
                this.FormulaSource = null;
            }
        }
    }

    /// <summary>
    /// Decodes the formula relative to the given cell, but only if that cell lies inside a host
    /// range. Rows are checked against FirstX..LastX and columns against FirstY..LastY, inclusive.
    /// Example: with range rows 2..5 and columns 0..1, the cell (3,1) decodes and the cell (6,1)
    /// returns null.
    /// </summary>
    public string LookupFormulaRef(int row, int column)
    {
        bool found = false;
        int i = 0;
        while (i < this.Host.Ranges.Count)
        {
            RangeBounds bounds = (RangeBounds)this.Host.Ranges[i];
            if (row >= bounds.FirstX && row <= bounds.LastX && column >= bounds.FirstY && column <= bounds.LastY)
            {
                found = true;
                break;
            }
            i++;
        }
        if (!found)
        {
            return null;
        }
        // If only text is held and no bytes, DecodeText returns null here.
        return this.DecodeText(this.formulaBytes, -1, row, column);
    }

    public string ValueText
    {
        get
        {
            // Same lazy, cached decode as FormulaText, using the value bytes.
            if (this.ValueSource == null && this.valueBytes != null)
            {
                int[] topLeft = this.Host.GetTopLeft();
                if (topLeft != null)
                {
                    this.ValueSource = this.DecodeText(this.valueBytes, -1, topLeft[0], topLeft[1]);
                }
            }
            return this.ValueSource;
        }
        set
        {
            // Clears both value forms for null, empty or a marker string.
            if (value == null || value == "" || value == RecordTableEnumerator.b("", 3))
            {
                this.ValueSource = null;
                this.valueBytes = null;
                return;
            }
            this.ValueSource = value;
            this.valueBytes = null;
            // Keeps only the text until the host has ranges.
            if (this.Host.Ranges.Count == 0)
            {
                return;
            }
            this.valueBytes = this.EncodeFormula(value);
            if (SerializerDispatch.ReadFlag(this.Host.Counter.jvf(), this.valueBytes, -1, false))
            {
                this.ValueSource = null;
            }
        }
    }

    /// <summary>
    /// Value counterpart of LookupFormulaRef, with the same inclusive range test.
    /// </summary>
    public string LookupValueRef(int row, int column)
    {
        bool found = false;
        int i = 0;
        while (i < this.Host.Ranges.Count)
        {
            RangeBounds bounds = (RangeBounds)this.Host.Ranges[i];
            if (row >= bounds.FirstX && row <= bounds.LastX && column >= bounds.FirstY && column <= bounds.LastY)
            {
                found = true;
                break;
            }
            i++;
        }
        if (!found)
        {
            return null;
        }
        return this.DecodeText(this.valueBytes, -1, row, column);
    }

    public PhaseKind Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }

    public bool IsShared
    {
        get
        {
            return this.isShared;
        }
        set
        {
            this.isShared = value;
        }
    }

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    internal int Revision
    {
        get
        {
            return this.revision;
        }
        set
        {
            this.revision = value;
        }
    }

    internal WorkbookContext GetContext()
    {
        // Comes from Host.Counter, while the copy methods take their context from Host.Book.Owner.
        return this.Host.Counter.jvf();
    }

    public CellFormat7 Encoder
    {
        get
        {
            // Created on first read with Flags(0). LoadFromBytes reads through this getter, so
            // parsing always has an encoder to fill.
            if (this.encoder == null)
            {
                this.encoder = new CellFormat7(this.GetContext());
                this.encoder.Flags(0);
            }
            return this.encoder;
        }
        set
        {
            this.encoder = value;
        }
    }

    public RecordKind ValueType
    {
        get
        {
            return this.valueType;
        }
        set
        {
            this.valueType = value;
        }
    }

    /// <summary>
    /// Checks that the slice [start, start+length) fits in data. The comparison is written as
    /// length &gt; data.Length - start so that start+length cannot overflow. Example: data.Length
    /// 20, start 10, length 11 throws, because 11 &gt; 10.
    /// </summary>
    private static void CheckRecordRange(byte[] data, int start, int length)
    {
        if (length < 0 || start < 0 || start > data.Length || length > data.Length - start)
        {
            throw new ArgumentException("Invalid record length.", "data");
        }
    }

    /// <summary>
    /// Record layout: byte 0 selects ValueType, byte 1 the kind, bytes 2-3 the formula length and
    /// bytes 4-5 the value length. Encoder data starts at byte 6 and is parsed by
    /// RecordParser4.DecodeRecord, which returns where the formula bytes begin.
    /// </summary>
    internal void LoadFromBytes(byte[] data, int offset)
    {
        // The 6-byte minimum covers the fixed header read below.
        if (data == null || data.Length < 6)
        {
            throw new ArgumentException("Invalid record length.", "data");
        }
        // Only codes 1 and 2 set ValueType, and any other byte leaves the current value in place.
        if (data[0] == 1)
        {
            this.ValueType = 0;
        }
        else if (data[0] == 2)
        {
            this.ValueType = (RecordKind)1;
        }
        // Codes 0 to 8 each map to one kind, and any other code leaves kind unchanged.
        switch (data[1])
        {
            case 0:
                this.kind = (PhaseKind)6;
                break;
            case 1:
                this.kind = 0;
                break;
            case 2:
                this.kind = (PhaseKind)7;
                break;
            case 3:
                this.kind = (PhaseKind)1;
                break;
            case 4:
                this.kind = (PhaseKind)8;
                break;
            case 5:
                this.kind = (PhaseKind)2;
                break;
            case 6:
                this.kind = (PhaseKind)4;
                break;
            case 7:
                this.kind = (PhaseKind)3;
                break;
            case 8:
                this.kind = (PhaseKind)5;
                break;
        }
        // ToInt16 is signed, so a length field of 0x8000 or above turns negative and
        // CheckRecordRange rejects it.
        int length = BitConverter.ToInt16(data, 2);
        int start = RecordParser4.DecodeRecord(data, 6, this.Encoder);
        CheckRecordRange(data, start, length);
        // Stored bytes get a two-byte length prefix taken from the low bytes of BitConverter's
        // encoding. Example: on a little-endian machine, length 5 gives a 7-byte buffer starting
        // 5, 0.
        byte[] buffer = new byte[length + 2];
        Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 2);
        Array.Copy(data, start, buffer, 2, length);
        this.formulaBytes = buffer;
        // Only kinds 0 and 7 carry a second expression, which starts right after the first and
        // takes its length from bytes 4-5.
        if (this.kind == 0 || this.kind == (PhaseKind)7)
        {
            start += length;
            length = BitConverter.ToInt16(data, 4);
            CheckRecordRange(data, start, length);
            buffer = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 2);
            Array.Copy(data, start, buffer, 2, length);
            this.valueBytes = buffer;
        }
    }

    /// <summary>
    /// Encodes a constant. A whole number from 0 to 65535 becomes 3 bytes: tag 30 plus a ushort.
    /// Any other number becomes 9 bytes: tag 31 plus a double. Example: "12" gives [30,12,0], while
    /// "12.5", "-1" and "70000" each give 9 bytes.
    /// </summary>
    internal byte[] EncodeValue(string value)
    {
        // IsPending picks the text layout below: a one-byte count with a flag, or a two-byte count
        // with UTF-16.
        bool wideText = this.GetContext().rgl().IsPending;
        if (SpreadsheetUtilities.IsNumericLiteral(value))
        {
            double number = double.Parse(value);
            if (number == (int)number && number >= 0.0 && number <= 65535.0)
            {
                byte[] shortRecord = new byte[3];
                shortRecord[0] = 30;
                Array.Copy(BitConverter.GetBytes((ushort)number), 0, shortRecord, 1, 2);
                return shortRecord;
            }
            byte[] doubleRecord = new byte[9];
            doubleRecord[0] = 31;
            Array.Copy(BitConverter.GetBytes(number), 0, doubleRecord, 1, 8);
            return doubleRecord;
        }
        if (!wideText)
        {
            // Byte 1 holds the character count cut to a byte, and byte 2 is 0 when the encoding
            // kept one byte per character, otherwise 1. Example: "abc" gives [23,3,0,'a','b','c'].
            byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(value);
            byte[] textRecord = new byte[bytes.Length + 3];
            textRecord[0] = 23;
            textRecord[1] = (byte)value.Length;
            textRecord[2] = (byte)((bytes.Length == value.Length) ? 0 : 1);
            Array.Copy(bytes, 0, textRecord, 3, bytes.Length);
            return textRecord;
        }
        // UTF-16 layout with a two-byte character count. Example: "abc" gives 6 data bytes in a
        // 9-byte record.
        byte[] unicodeBytes = Encoding.Unicode.GetBytes(value);
        byte[] unicodeRecord = new byte[unicodeBytes.Length + 3];
        unicodeRecord[0] = 23;
        Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, unicodeRecord, 1, 2);
        Array.Copy(unicodeBytes, 0, unicodeRecord, 3, unicodeBytes.Length);
        return unicodeRecord;
    }

    /// <summary>
    /// Text without a leading '=' is encoded as a constant and given a length prefix. Text starting
    /// with '=' is parsed as a formula relative to the host's top-left cell. Empty or null text
    /// throws a CriteriaException.
    /// </summary>
    internal byte[] EncodeFormula(string text)
    {
        if (text == null || text.Equals(""))
        {
            throw new CriteriaException((StatusCode)3, RecordTableEnumerator.b("", 17));
        }
        if (text[0] != '=')
        {
            byte[] encoded = this.EncodeValue(text);
            byte[] result;
            // The prefix size follows IsPending. Example: "5" encodes to 3 bytes, so the result is
            // [3,0,30,5,0]. In the other layout it is 11 bytes: a 4-byte prefix, the 3 bytes, then
            // 4 bytes left zero.
            if (!this.GetContext().rgl().IsPending)
            {
                result = new byte[encoded.Length + 2];
                Array.Copy(BitConverter.GetBytes(encoded.Length), 0, result, 0, 2);
                Array.Copy(encoded, 0, result, 2, encoded.Length);
            }
            else
            {
                result = new byte[encoded.Length + 8];
                Array.Copy(BitConverter.GetBytes(encoded.Length), 0, result, 0, 4);
                Array.Copy(encoded, 0, result, 4, encoded.Length);
            }
            return result;
        }
        // A formula needs a range to anchor its references, so a formula with no range throws just
        // as empty text does.
        if (this.Host.RangeCount < 1)
        {
            throw new CriteriaException((StatusCode)3, RecordTableEnumerator.b("", 17));
        }
        int[] topLeft = this.Host.GetTopLeft();
        int row = topLeft[0];
        int column = topLeft[1];
        return this.GetContext().rhn().EncodeFormulaText(text, row, column, 0, (OperandKind)1, true, true);
    }

    /// <summary>
    /// Returns null for null data. Otherwise it renders the bytes at the given cell. When ReadFlag
    /// marks the bytes as a constant, it removes the first character and then any surrounding
    /// quotes. Example: a rendered =\"abc\" becomes \"abc\" and then abc.
    /// </summary>
    internal string DecodeText(byte[] data, int offset, int row, int column)
    {
        if (data == null)
        {
            return null;
        }
        bool isText = SerializerDispatch.ReadFlag(this.GetContext(), data, offset, true);
        string text = this.GetContext().rfp().EncodeBytes(offset, data, row, column, true);
        if (isText)
        {
            text = text.Substring(1);
            if (text.Length > 0 && text[0] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
        }
        return text;
    }

    /// <summary>
    /// Encodes any expression that still has text but no bytes, such as one set while the host had
    /// no ranges. This can throw if the text is a formula and the host still has none.
    /// </summary>
    internal void RefreshEncodedForms()
    {
        if (this.FormulaSource != null && this.formulaBytes == null)
        {
            this.formulaBytes = this.EncodeFormula(this.FormulaSource);
        }
        if (this.ValueSource != null && this.valueBytes == null)
        {
            this.valueBytes = this.EncodeFormula(this.ValueSource);
        }
    }

    /// <summary>
    /// Never returns null. A null Text gives an empty string, a formula gives its body without the
    /// leading '=', and any other text is wrapped after its double spaces are collapsed.
    /// </summary>
    private string BuildValueOperand()
    {
        string text = this.Text;
        if (text == null)
        {
            return string.Empty;
        }
        if (text.Length > 0 && text[0] == '=')
        {
            return text.Substring(1);
        }
        return RecordTableEnumerator.b("", 15) + this.NormalizeText(text) + RecordTableEnumerator.b("", 15);
    }

    /// <summary>
    /// Builds formula text for the current valueType, anchored at the host's top-left cell. It
    /// returns null when there is no top-left cell or nothing was appended: an unlisted type, type
    /// 5 without layout or with more than one range, or type 16 with an unlisted Comparison.
    /// </summary>
    internal string BuildFormulaText()
    {
        int[] topLeft = this.Host.GetTopLeft();
        if (topLeft == null)
        {
            return null;
        }
        int row = topLeft[0];
        int column = topLeft[1];
        string address = FormatDetector.FormatCellAddress(row, column);
        StringBuilder stringBuilder = new StringBuilder();
        switch (this.valueType)
        {
            case (RecordKind)5:
            {
                // PeekLayout is used so that building text does not create a ToolOptions as a side
                // effect.
                ToolOptions topOptions = this.PeekLayout();
                if (topOptions != null && this.Host.Ranges.Count == 1)
                {
                    // With a single range, FormatRanges adds no parentheses.
                    string rangeText = this.FormatRanges(this.Host.Ranges);
                    if (topOptions.Enabled)
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(')');
                        stringBuilder.Append('*');
                        // Limit is appended with the StringBuilder overload for its type.
                        stringBuilder.Append(topOptions.Limit);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Visible ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(',');
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(')');
                        stringBuilder.Append('*');
                        stringBuilder.Append(topOptions.Limit);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Visible ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Visible ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                    }
                    else
                    {
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Visible ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Limit);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(rangeText);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(topOptions.Visible ? RecordTableEnumerator.b("", 15) : RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                    }
                }
                break;
            }
            case (RecordKind)6:
                // Types 6 and 7 share one builder and differ only in the comparison character.
                return this.BuildComparisonFormula('=', address);
            case (RecordKind)7:
                return this.BuildComparisonFormula('>', address);
            case (RecordKind)8:
            {
                // The operand comes from BuildValueOperand, so a formula value is used without its
                // '=' and a constant is wrapped.
                string operand = this.BuildValueOperand();
                if (operand != null)
                {
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(address);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                }
                break;
            }
            case (RecordKind)9:
            {
                string operand = this.BuildValueOperand();
                if (operand != null)
                {
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(address);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                }
                break;
            }
            case (RecordKind)10:
            {
                string operand = this.BuildValueOperand();
                if (operand != null)
                {
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    // In types 10 and 11 the address comes before the operand, and the operand is
                    // appended twice.
                    stringBuilder.Append(address);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                }
                break;
            }
            case (RecordKind)11:
            {
                string operand = this.BuildValueOperand();
                if (operand != null)
                {
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(address);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                    stringBuilder.Append(RecordTableEnumerator.b("", 15));
                    stringBuilder.Append(operand);
                }
                break;
            }
            case (RecordKind)12:
                // Types 12 to 15 each wrap the address alone between fixed parts.
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                stringBuilder.Append(address);
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                break;
            case (RecordKind)13:
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                stringBuilder.Append(address);
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                break;
            case (RecordKind)14:
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                stringBuilder.Append(address);
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                break;
            case (RecordKind)15:
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                stringBuilder.Append(address);
                stringBuilder.Append(RecordTableEnumerator.b("", 15));
                break;
            case (RecordKind)16:
                // Depending on Comparison, the address appears once, twice or four times.
                // Comparison values outside these cases append nothing.
                switch (this.Comparison)
                {
                    case 0:
                    case (ValueKind2)1:
                    case (ValueKind2)2:
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        break;
                    case (ValueKind2)3:
                    case (ValueKind2)4:
                    case (ValueKind2)7:
                    case (ValueKind2)8:
                    case (ValueKind2)9:
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        break;
                    case (ValueKind2)5:
                    case (ValueKind2)6:
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        stringBuilder.Append(address);
                        stringBuilder.Append(RecordTableEnumerator.b("", 15));
                        break;
                }
                break;
        }
        if (stringBuilder.Length == 0)
        {
            return null;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Makes one non-overlapping pass. Example: three spaces become two, because the first pair
    /// becomes one space and the third is kept.
    /// </summary>
    private string NormalizeText(string text)
    {
        return text.Replace("  ", " ");
    }

    /// <summary>
    /// Appends one term per host range, each with the range, the address and ')', joined by '+',
    /// then the operator and the address. With no ranges, only the fixed parts are left.
    /// </summary>
    private string BuildComparisonFormula(char comparisonOperator, string address)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.b("", 3));
        for (int i = 0; i < this.Host.Ranges.Count; i++)
        {
            RangeBounds bounds = (RangeBounds)this.Host.Ranges[i];
            stringBuilder.Append(RecordTableEnumerator.b("", 3));
            this.AppendRange(bounds, stringBuilder);
            stringBuilder.Append(RecordTableEnumerator.b("", 3));
            stringBuilder.Append(address);
            stringBuilder.Append(')');
            if (i != this.Host.Ranges.Count - 1)
            {
                stringBuilder.Append('+');
            }
        }
        stringBuilder.Append(comparisonOperator);
        stringBuilder.Append(RecordTableEnumerator.b("", 3));
        stringBuilder.Append(address);
        stringBuilder.Append(RecordTableEnumerator.b("", 3));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Joins the ranges with commas and adds parentheses only for more than one range. An empty
    /// list gives an empty string.
    /// </summary>
    private string FormatRanges(ArrayList rangeList)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (rangeList.Count > 1)
        {
            stringBuilder.Append('(');
        }
        for (int i = 0; i < rangeList.Count; i++)
        {
            RangeBounds bounds = (RangeBounds)rangeList[i];
            this.AppendRange(bounds, stringBuilder);
            if (i != rangeList.Count - 1)
            {
                stringBuilder.Append(',');
            }
        }
        if (rangeList.Count > 1)
        {
            stringBuilder.Append(')');
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes an absolute range in which X is the zero-based row, printed plus one, and Y is the
    /// column, turned into letters. Example: FirstX 0 and LastX 9 give row numbers 1 and 10.
    /// </summary>
    private void AppendRange(RangeBounds bounds, StringBuilder builder)
    {
        builder.Append('$');
        builder.Append(FormatDetector.ColumnNumberToLetters(bounds.FirstY));
        builder.Append('$');
        builder.Append(bounds.FirstX + 1);
        builder.Append(':');
        builder.Append('$');
        builder.Append(FormatDetector.ColumnNumberToLetters(bounds.LastY));
        builder.Append('$');
        builder.Append(bounds.LastX + 1);
    }

    public ColorScaleFormat Rules
    {
        get
        {
            // Created on first read, so RequiresRecalc and ApplyChange create a ColorScaleFormat
            // when they read it.
            if (this.rules == null)
            {
                this.rules = ColorScaleFormat.Create(this);
            }
            return this.rules;
        }
        internal set
        {
            this.rules = value;
        }
    }

    public DataBarFormat Criteria
    {
        get
        {
            // Created on first read. ApplyChange for type 3 goes through this getter.
            if (this.criteria == null)
            {
                this.criteria = DataBarFormat.Create(this.GetContext().rgl(), this);
            }
            return this.criteria;
        }
        internal set
        {
            this.criteria = value;
        }
    }

    public CellStyle4 Ranges
    {
        get
        {
            // Created on first read. ApplyChange for type 2 goes through this getter.
            if (this.ranges == null)
            {
                this.ranges = CellStyle4.Create(this.GetContext().rgl(), this);
            }
            return this.ranges;
        }
        internal set
        {
            this.ranges = value;
        }
    }

    public ToolOptions Layout
    {
        get
        {
            if (this.layout == null)
            {
                // Created on first read. Use PeekLayout to test whether one exists.
                this.layout = new ToolOptions();
            }
            return this.layout;
        }
        internal set
        {
            this.layout = value;
        }
    }

    internal ToolOptions PeekLayout()
    {
        // Returns null when no layout was ever set, copied or created.
        return this.layout;
    }

    public AboveAverageOptions Options
    {
        get
        {
            // Created on first read. It has no setter, so it can only be changed through the
            // returned object.
            if (this.options == null)
            {
                this.options = new AboveAverageOptions();
            }
            return this.options;
        }
    }

    public string Text
    {
        get
        {
            string text = this.ValueText;
            // Unwraps a value of the form =\"...\" by dropping the first two characters and the
            // last one. Example: =\"abc\" gives abc. The last character is dropped without
            // checking that it is a quote.
            if (text != null && text != "" && text.Length > 2 && text[0] == '=' && text[1] == '"')
            {
                text = text.Substring(2, text.Length - 3);
            }
            return text;
        }
        set
        {
            this.ValueText = value;
        }
    }

    public ValueKind2 Comparison
    {
        get
        {
            return this.comparison;
        }
        set
        {
            this.comparison = value;
        }
    }

    internal bool RequiresRecalc()
    {
        // Only type 4 can need a recalc, and then only when the rule kind is 17, 18 or 19.
        if (this.ValueType != (RecordKind)4)
        {
            return false;
        }
        BorderKind ruleKind = this.Rules.ValueType();
        switch (ruleKind)
        {
            case (BorderKind)17:
            case (BorderKind)18:
            case (BorderKind)19:
                return true;
            default:
                return false;
        }
    }

    internal bool HasInlineValue()
    {
        // True only for valueType 3.
        return this.ValueType == (RecordKind)3;
    }

    /// <summary>
    /// Shifts the encoded references for count rows or columns at index. byRows picks the axis.
    /// </summary>
    internal void ApplyChange(bool byRows, int index, int count)
    {
        // Text that was never encoded is encoded first so that it shifts as well. The property
        // setters then drop the cached text, so the next read shows the shifted references.
        this.RefreshEncodedForms();
        if (this.FormulaBytes != null)
        {
            this.FormulaBytes = ByteProcessor.ProcessBytes(byRows, this.FormulaBytes, -1, index, count, true);
        }
        if (this.ValueBytes != null)
        {
            this.ValueBytes = ByteProcessor.ProcessBytes(byRows, this.ValueBytes, -1, index, count, true);
        }
        // Rule sub-objects that hold their own references are shifted by type: 2 shifts its
        // styles, 3 its minimum and maximum rules, and 4 each value. Any other type shifts only
        // the two expressions.
        switch (this.valueType)
        {
            case (RecordKind)2:
                if (this.Ranges.TotalStyleValue != null)
                {
                    this.Ranges.TotalStyleValue.ApplyStyle(byRows, index, count);
                }
                if (this.Ranges.HeaderStyleValue != null)
                {
                    this.Ranges.HeaderStyleValue.ApplyStyle(byRows, index, count);
                }
                if (this.Ranges.NormalStyleValue != null)
                {
                    this.Ranges.NormalStyleValue.ApplyStyle(byRows, index, count);
                }
                break;
            case (RecordKind)3:
                if (this.Criteria.MaximumRuleValue != null)
                {
                    this.Criteria.MaximumRuleValue.ApplyStyle(byRows, index, count);
                }
                if (this.Criteria.MinimumRuleValue != null)
                {
                    this.Criteria.MinimumRuleValue.ApplyStyle(byRows, index, count);
                }
                break;
            case (RecordKind)4:
                for (int i = 0; i < this.Rules.CfValues().Count; i++)
                {
                    CellValue3 cellValue = this.Rules.CfValues()[i];
                    cellValue.ApplyStyle(byRows, index, count);
                }
                break;
        }
    }
}
