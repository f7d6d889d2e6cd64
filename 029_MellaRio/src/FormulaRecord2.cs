/*
 * Stores one conditional-format rule attached to a RecordTable. The rule holds a rule type, a
 * comparison operator and up to two formulas, and each formula is kept as compiled bytes, as text,
 * or as both. The text setters compile through EncodeFormula once the table has ranges, and the
 * text getters decode the bytes through DecodeText relative to the table's top-left cell, caching
 * the result. Load reads the binary record form, and the two copy methods clone a rule into
 * another table, translating formula bytes through FormulaCodec. ToFormulaString builds condition
 * text for rule types whose test follows from the type, and ApplyToRange shifts formulas and child
 * objects using the insert flag and row and column it is given.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
internal partial class FormulaRecord2
{
    // the rule's range group: RecordTable (the twin FormulaCell3's Host); RecordList is the built picture list
    internal RecordTable Sheet;
    /// <summary>
    /// Comparison operator; Load maps byte codes 0 to 8 onto it, and only Between and NotBetween
    /// make Load read a second formula.
    /// </summary>
    internal MellaRio.ComparisonOperatorType KindValue;
    /// <summary>
    /// Rule type; it selects the branch taken in ToFormulaString and ApplyToRange and the answers
    /// of NeedsReparse and IsLiteralTrue. The constructor sets it to CellValue.
    /// </summary>
    internal TokenKind Token;
    /// <summary>
    /// Compiled bytes of the first formula. When Load builds it, it starts with a two-byte length
    /// prefix. Storing it through ParsedFormula(byte[]) clears the cached text so FormulaText()
    /// decodes the new bytes.
    /// </summary>
    private byte[] parsedFormula;
    /// <summary>
    /// Compiled bytes of the second formula, which Load fills only for two-bound operators;
    /// UnwrapFormula and the text-test branches of ToFormulaString read its text form.
    /// </summary>
    private byte[] altParsedFormula;
    /// <summary>
    /// Set to a new Guid string by the constructor; neither copy method transfers it, so every
    /// record keeps its own.
    /// </summary>
    private string identifier;
    /// <summary>
    /// Cached or pending text of the first formula. When it is set but parsedFormula is null,
    /// RecomputeParsed compiles it.
    /// </summary>
    internal string FormulaTextValue;
    internal string AltFormulaTextValue;
    internal CellFormat7 Layout;
    /// <summary>
    /// isMarked and depth are plain values that both copy methods transfer.
    /// </summary>
    private bool isMarked;
    private int depth;
    /// <summary>
    /// Starts at -1 in the constructor and is not copied by either copy method.
    /// </summary>
    private int index;
    /// <summary>
    /// Child object used by IconSet rules; Nodes() creates it on demand, and NeedsReparse and
    /// ApplyToRange read its Kind and Items.
    /// </summary>
    private ColorLegend nodes;
    /// <summary>
    /// Child object used by ColorScale rules; ReferenceNode() creates it on demand.
    /// </summary>
    private ArrayToken referenceNode;
    /// <summary>
    /// Child object used by DataBar rules; FunctionNode() creates it on demand.
    /// </summary>
    private ChartElement functionNode;
    /// <summary>
    /// Settings read by the TopBottom branch of ToFormulaString through PeekOptions, which never
    /// creates them.
    /// </summary>
    private ViewSettings options;
    private OutlineState attributes;
    /// <summary>
    /// Period selector that the TimePeriod branch of ToFormulaString switches on.
    /// </summary>
    private ValueKind2 valueType;
    /// <summary>
    /// Returns the stored array itself, so a caller that edits it changes this record's formula.
    /// </summary>
    internal byte[] ParsedFormula()
    {
        return parsedFormula;
    }
    /// <summary>
    /// Clearing the text here keeps FormulaText() from returning text that belonged to the previous
    /// bytes.
    /// </summary>
    internal void ParsedFormula(byte[] value)
    {
        parsedFormula = value;
        FormulaTextValue = null;
    }
    internal string Identifier()
    {
        return identifier;
    }
    internal void Identifier(string value)
    {
        identifier = value;
    }
    internal byte[] AltParsedFormula()
    {
        return altParsedFormula;
    }
    /// <summary>
    /// As with the first formula, storing new bytes drops the cached second text so
    /// AltFormulaText() decodes again.
    /// </summary>
    internal void AltParsedFormula(byte[] value)
    {
        altParsedFormula = value;
        AltFormulaTextValue = null;
    }
    /// <summary>
    /// A new rule gets a fresh Guid identifier, index -1, rule type CellValue and operator Between;
    /// its formulas, layout and child objects all start null.
    /// </summary>
    internal FormulaRecord2(RecordTable sheet)
    {
        this.identifier = "" + Guid.NewGuid().ToString() + "";
        this.index = -1;
        this.Sheet = sheet;
        this.Token = global::TokenKind.CellValue;
        this.KindValue = MellaRio.ComparisonOperatorType.Between;
    }
    /// <summary>
    /// Copies a rule from a source that may belong to another workbook. Formula bytes are
    /// translated by FormulaCodec.ExtractRange relative to the source table's top-left cell. Text
    /// is copied only when the source has no bytes for that formula. Child objects and the layout
    /// become new instances owned by this record, so nothing is shared with the source.
    /// </summary>
    internal void CopyFromWithContext(FormulaRecord2 source, CopyOptions copyOptions)
    {
        Workbook2 sourceBook;
        Workbook2 targetBook;
        int[] position;
        int row;
        int column;
        sourceBook = source.Sheet.Book.Owner.Document();
        targetBook = this.Sheet.Book.Owner.Document();
        position = source.Sheet.GetTopLeft();
        // A source table with no top-left cell is treated as starting at row 0, column 0.
        if (position != null)
        {
            row = position[0];
            column = position[1];
        }
        else
        {
            row = 0;
            column = 0;
        }
        if (source.parsedFormula != null)
        {
            byte[] sourceFormula = source.parsedFormula;
            this.parsedFormula = FormulaCodec.ExtractRange(sourceBook, targetBook, sourceFormula, -1, row, column);
            // The extra WriteItems pass runs only when options are given, zpd is false and zpg is
            // set, and it uses the target workbook's adbc().
            if (copyOptions != null && !copyOptions.zpd && copyOptions.zpg != null)
                SerializerDispatch.WriteItems(this.parsedFormula, -1, this.parsedFormula.Length, copyOptions.zpg, targetBook.adbc());
        }
        else if (source.FormulaTextValue != null)
            this.FormulaTextValue = source.FormulaTextValue;
        if (source.altParsedFormula != null)
        {
            byte[] sourceAltFormula = source.altParsedFormula;
            this.altParsedFormula = FormulaCodec.ExtractRange(sourceBook, targetBook, sourceAltFormula, -1, row, column);
            if (copyOptions != null && !copyOptions.zpd && copyOptions.zpg != null)
                SerializerDispatch.WriteItems(this.altParsedFormula, -1, this.altParsedFormula.Length, copyOptions.zpg, targetBook.adbc());
        }
        else if (source.AltFormulaTextValue != null)
            this.AltFormulaTextValue = source.AltFormulaTextValue;
        // The source layout is cloned into a CellFormat7 created for the target workbook;
        // EnsureLayout on the source returns its existing layout here because Layout is non-null.
        if (source.Layout != null)
        {
            this.Layout = new CellFormat7(this.Sheet.Book.Owner.Document());
            this.Layout.CopyFrom(source.EnsureLayout());
        }
        // Scalar settings are copied directly; identifier and index stay as this record had them.
        this.Token = source.Token;
        this.KindValue = source.KindValue;
        this.depth = source.depth;
        this.isMarked = source.isMarked;
        if (source.attributes != null)
        {
            this.attributes = new OutlineState();
            this.attributes.CopyFrom(source.attributes);
        }
        // Each child object is rebuilt against this record and the target workbook, then filled
        // from the source with the copy options and the source origin.
        if (source.functionNode != null)
        {
            this.functionNode = new ChartElement(this.Sheet.Book.Owner.Document().rdq(), this);
            this.functionNode.avbi(source.functionNode, copyOptions, row, column);
        }
        if (source.referenceNode != null)
        {
            this.referenceNode = new ArrayToken(this.Sheet.Book.Owner.Document().rdq(), this);
            this.referenceNode.pif(source.referenceNode, copyOptions, row, column);
        }
        if (source.nodes != null)
        {
            this.nodes = new ColorLegend(this);
            this.nodes.CopyFrom(source.nodes, copyOptions, row, column);
        }
        // valueType is copied directly, so a TimePeriod rule keeps the same period.
        this.valueType = source.valueType;
        if (source.options != null)
        {
            this.options = new ViewSettings();
            this.options.CopyFrom(source.options);
        }
    }
    /// <summary>
    /// Same copy as CopyFromWithContext without copy options: it passes null to every child copy
    /// and never runs WriteItems. It indexes the GetTopLeft result directly, so the source table
    /// must report a top-left cell.
    /// </summary>
    internal void CopyFrom(FormulaRecord2 source)
    {
        Workbook2 sourceBook;
        Workbook2 targetBook;
        int[] position;
        int row;
        int column;
        sourceBook = source.Sheet.Book.Owner.Document();
        targetBook = this.Sheet.Book.Owner.Document();
        position = source.Sheet.GetTopLeft();
        row = position[0];
        column = position[1];
        if (source.parsedFormula != null)
        {
            byte[] sourceFormula = source.parsedFormula;
            this.parsedFormula = FormulaCodec.ExtractRange(sourceBook, targetBook, sourceFormula, -1, row, column);
        }
        else if (source.FormulaTextValue != null)
            this.FormulaTextValue = source.FormulaTextValue;
        if (source.altParsedFormula != null)
        {
            byte[] sourceAltFormula = source.altParsedFormula;
            this.altParsedFormula = FormulaCodec.ExtractRange(sourceBook, targetBook, sourceAltFormula, -1, row, column);
        }
        else if (source.AltFormulaTextValue != null)
            this.AltFormulaTextValue = source.AltFormulaTextValue;
        if (source.Layout != null)
        {
            this.Layout = new CellFormat7(this.Sheet.Book.Owner.Document());
            this.Layout.CopyFrom(source.EnsureLayout());
        }
        this.Token = source.Token;
        this.KindValue = source.KindValue;
        this.depth = source.depth;
        this.isMarked = source.isMarked;
        if (source.attributes != null)
        {
            this.attributes = new OutlineState();
            this.attributes.CopyFrom(source.attributes);
        }
        if (source.functionNode != null)
        {
            this.functionNode = new ChartElement(this.Sheet.Book.Owner.Document().rdq(), this);
            this.functionNode.avbi(source.functionNode, null, row, column);
        }
        if (source.referenceNode != null)
        {
            this.referenceNode = new ArrayToken(this.Sheet.Book.Owner.Document().rdq(), this);
            this.referenceNode.pif(source.referenceNode, null, row, column);
        }
        if (source.nodes != null)
        {
            this.nodes = new ColorLegend(this);
            this.nodes.CopyFrom(source.nodes, null, row, column);
        }
        this.valueType = source.valueType;
        if (source.options != null)
        {
            this.options = new ViewSettings();
            this.options.CopyFrom(source.options);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string FormulaText()
    {
        // Decodes the bytes once and caches the text. If the table has no top-left cell, nothing
        // is cached and the result is null.
        if (this.FormulaTextValue == null && this.parsedFormula != null)
        {
            int[] position = Sheet.GetTopLeft();
            if (position != null)
                this.FormulaTextValue = DecodeText(this.parsedFormula, -1, position[0], position[1]);
        }
        return this.FormulaTextValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void FormulaText(string value)
    {
        // Null or empty text removes the first formula entirely, clearing both the text and the
        // bytes.
        if (value == null || value == "" || value == "")
        {
            FormulaTextValue = null;
            parsedFormula = null;
            return;
        }
        // The text is stored first. When the table has no ranges it stays pending with null bytes
        // until RecomputeParsed compiles it.
        FormulaTextValue = value;
        parsedFormula = null;
        if (Sheet.Ranges.Count == 0)
            return;
        this.parsedFormula = EncodeFormula(value);
        // When ReadFlag reports true for the compiled bytes, the cached text is dropped, so
        // FormulaText() later rebuilds it from the bytes instead of echoing the input.
        if (SerializerDispatch.ReadFlag(Sheet.Counter.jvf(), parsedFormula, -1, false))
            FormulaTextValue = null;
    }
    /// <summary>
    /// Decodes the first formula relative to an arbitrary cell, but only when that cell lies inside
    /// one of the table's ranges; FirstX to LastX bounds the row and FirstY to LastY the column,
    /// both inclusive. For a range spanning rows 2 to 5 and columns 1 to 3, cell (4,1) decodes and
    /// (6,1) returns null. The result is not cached.
    /// </summary>
    public string RenderCell(int row, int column)
    {
        bool inRange = false;
        for (int i = 0; i < Sheet.Ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)Sheet.Ranges[i];
            if (row >= range.FirstX && row <= range.LastX && column >= range.FirstY && column <= range.LastY)
            {
                inRange = true;
                break;
            }
        }
        if (inRange == true)
            return DecodeText(parsedFormula, -1, row, column);
        else
            return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string AltFormulaText()
    {
        // Same lazy decode and caching as FormulaText(), applied to the second formula.
        if (this.AltFormulaTextValue == null && this.altParsedFormula != null)
        {
            int[] position = Sheet.GetTopLeft();
            if (position != null)
                this.AltFormulaTextValue = DecodeText(this.altParsedFormula, -1, position[0], position[1]);
        }
        return this.AltFormulaTextValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AltFormulaText(string value)
    {
        // Same rules as the first-formula setter: empty input clears both forms, and compilation
        // waits until the table has ranges.
        if (value == null || value == "" || value == "")
        {
            AltFormulaTextValue = null;
            altParsedFormula = null;
            return;
        }
        AltFormulaTextValue = value;
        altParsedFormula = null;
        if (Sheet.Ranges.Count == 0)
            return;
        this.altParsedFormula = EncodeFormula(value);
        if (SerializerDispatch.ReadFlag(Sheet.Counter.jvf(), altParsedFormula, -1, false))
            AltFormulaTextValue = null;
    }
    /// <summary>
    /// Same range test as RenderCell, decoding the second formula instead.
    /// </summary>
    public string RenderAltCell(int row, int column)
    {
        bool inRange = false;
        for (int i = 0; i < Sheet.Ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)Sheet.Ranges[i];
            if (row >= range.FirstX && row <= range.LastX && column >= range.FirstY && column <= range.LastY)
            {
                inRange = true;
                break;
            }
        }
        if (inRange == true)
            return DecodeText(altParsedFormula, -1, row, column);
        else
            return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MellaRio.ComparisonOperatorType Kind()
    {
        return KindValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Kind(MellaRio.ComparisonOperatorType value)
    {
        KindValue = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsMarked()
    {
        return isMarked;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsMarked(bool value)
    {
        isMarked = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Depth()
    {
        return depth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Depth(int value)
    {
        depth = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Index()
    {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Index(int value)
    {
        index = value;
    }
    /// <summary>
    /// Resolves the workbook through Sheet.Counter, while the copy methods reach it through
    /// Sheet.Book.Owner.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Workbook2 FormatContext()
    {
        return Sheet.Counter.Document();
    }
    /// <summary>
    /// Creates a layout with Flags(0) on first use; Load depends on this so that DecodeRecord
    /// always has a layout to fill.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public CellFormat7 EnsureLayout()
    {
        if (Layout == null)
        {
            Layout = new CellFormat7(FormatContext());
            Layout.Flags(0);
        }
        return Layout;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayout(CellFormat7 value)
    {
        Layout = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TokenKind TokenKind()
    {
        return Token;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void TokenKind(TokenKind value)
    {
        Token = value;
    }
    /// <summary>
    /// Byte 0 of the record is the rule-type code (1 is CellValue, 2 is Formula) and byte 1 is the
    /// operator code. A code outside its switch leaves the current value in place.
    /// </summary>
    internal void Load(byte[] data, int offset)
    {
        byte tokenCode = data[0];
        switch (tokenCode)
        {
            case 1:
                TokenKind(global::TokenKind.CellValue);
                break;
            case 2:
                TokenKind(global::TokenKind.Formula);
                break;
        }
        byte kindCode = data[1];
        switch (kindCode)
        {
            case 0:
                this.KindValue = MellaRio.ComparisonOperatorType.None;
                break;
            case 1:
                this.KindValue = MellaRio.ComparisonOperatorType.Between;
                break;
            case 2:
                this.KindValue = MellaRio.ComparisonOperatorType.NotBetween;
                break;
            case 3:
                this.KindValue = MellaRio.ComparisonOperatorType.Equal;
                break;
            case 4:
                this.KindValue = MellaRio.ComparisonOperatorType.NotEqual;
                break;
            case 5:
                this.KindValue = MellaRio.ComparisonOperatorType.Greater;
                break;
            case 6:
                this.KindValue = MellaRio.ComparisonOperatorType.Less;
                break;
            case 7:
                this.KindValue = MellaRio.ComparisonOperatorType.GreaterOrEqual;
                break;
            case 8:
                this.KindValue = MellaRio.ComparisonOperatorType.LessOrEqual;
                break;
        }
        // Bytes 2 to 3 hold the first formula's length and bytes 4 to 5 the second's. The format
        // block starts at byte 6, and DecodeRecord returns the position where the formula bodies
        // begin.
        int length = BitConverter.ToInt16(data, 2);
        int position = RecordParser4.DecodeRecord(data, 6, this.EnsureLayout());
        // The stored formula is rebuilt as a two-byte length prefix plus body; a length of 7 gives
        // a 9-byte array whose first two bytes encode 7.
        byte[] formula = new byte[length + 2];
        Array.Copy(BitConverter.GetBytes(length), 0, formula, 0, 2);
        Array.Copy(data, position, formula, 2, length);
        this.parsedFormula = formula;
        // The second body directly follows the first, so the read position moves past the first
        // formula's length before it is copied.
        if (this.KindValue == MellaRio.ComparisonOperatorType.Between || this.KindValue == MellaRio.ComparisonOperatorType.NotBetween)
        {
            position += length;
            length = BitConverter.ToInt16(data, 4);
            formula = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, formula, 0, 2);
            Array.Copy(data, position, formula, 2, length);
            this.altParsedFormula = formula;
        }
    }
    /// <summary>
    /// Encodes a plain value as a single tagged token, with the layout chosen by
    /// FormatContext().rdq().aczk(). Text gets tag 0x17; in the first branch a two-byte character
    /// count and UTF-16 bytes follow, so "ab" becomes 7 bytes. Whole numbers from 0 to 65535 get
    /// tag 0x1e and a two-byte value, so "300" becomes 1E 2C 01. Every other number gets tag 0x1f
    /// and an eight-byte double, which covers "2.5", "-1" and "70000".
    /// </summary>
    internal byte[] EncodeLiteral(string value)
    {
        if (FormatContext().rdq().aczk())
        {
            if (!SpreadsheetUtilities.IsNumericLiteral(value))
            {
                byte[] text = Encoding.Unicode.GetBytes(value);
                byte[] result = new byte[text.Length + 3];
                result[0] = 0x17;
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)value.Length), 0, result, 1, 2);
                Buffer.BlockCopy(text, 0, result, 3, text.Length);
                return result;
            }
            double number = double.Parse(value);
            byte[] encoded;
            if (number == (int)number && number >= 0 && number <= 65535)
            {
                encoded = new byte[3];
                encoded[0] = 0x1e;
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)number), 0, encoded, 1, 2);
                return encoded;
            }
            encoded = new byte[9];
            encoded[0] = 0x1f;
            Buffer.BlockCopy(BitConverter.GetBytes(number), 0, encoded, 1, 8);
            return encoded;
        }
        else
        {
            // In this branch text gets a one-byte length, then a flag byte that is 0 when
            // EncodeAsSingleByteChars produced exactly one byte per character and 1 otherwise,
            // then those bytes.
            if (!SpreadsheetUtilities.IsNumericLiteral(value))
            {
                byte[] text = SpreadsheetUtilities.EncodeAsSingleByteChars(value);
                byte[] result = new byte[text.Length + 3];
                result[0] = 0x17;
                result[1] = (byte)value.Length;
                result[2] = (byte)(text.Length == value.Length ? 0 : 1);
                text.CopyTo(result, 3);
                return result;
            }
            double number = double.Parse(value);
            byte[] encoded;
            if (number == (int)number && number >= 0 && number <= 65535)
            {
                encoded = new byte[3];
                encoded[0] = 0x1e;
                Buffer.BlockCopy(BitConverter.GetBytes((ushort)number), 0, encoded, 1, 2);
                return encoded;
            }
            encoded = new byte[9];
            encoded[0] = 0x1f;
            Buffer.BlockCopy(BitConverter.GetBytes(number), 0, encoded, 1, 8);
            return encoded;
        }
    }
    /// <summary>
    /// Text starting with '=' is compiled by CompileFormula relative to the table's top-left cell
    /// and needs RangeCount of at least 1, otherwise it throws. Any other text becomes a literal
    /// token behind a length prefix. Null or empty input always throws.
    /// </summary>
    internal byte[] EncodeFormula(string value)
    {
        if (value != null && !value.Equals(""))
        {
            if (value[0] == '=')
            {
                int records = Sheet.RangeCount;
                if (records < 1)
                {
                    throw new RecordException(ErrorCode.InvalidFormula, "Error in Formula -- Mismatched #END record");
                }
                int row = 0, column = 0;
                int[] position = Sheet.GetTopLeft();
                row = position[0];
                column = position[1];
                return FormatContext().rew().CompileFormula(value, row, column, ParseOptions.None, ValueKind.Formula, true, true);
            }
            else
            {
                byte[] literal = EncodeLiteral(value);
                byte[] result = null;
                if (FormatContext().rdq().aczk())
                {
                    result = new byte[literal.Length + 8];
                    Buffer.BlockCopy(BitConverter.GetBytes(literal.Length), 0, result, 0, 4);
                    Buffer.BlockCopy(literal, 0, result, 4, literal.Length);
                }
                else
                {
                    result = new byte[literal.Length + 2];
                    Buffer.BlockCopy(BitConverter.GetBytes(literal.Length), 0, result, 0, 2);
                    Buffer.BlockCopy(literal, 0, result, 2, literal.Length);
                }
                return result;
            }
        }
        else
        {
            throw new RecordException(ErrorCode.InvalidFormula, "Error in Formula -- Mismatched Function name available");
        }
    }
    /// <summary>
    /// Returns null for missing bytes. When ReadFlag marks the bytes as a literal, the first
    /// character of the rendered text is removed. If the text then starts with a quote, both of its
    /// ends are also cut, so a rendering like ="abc" yields abc.
    /// </summary>
    internal string DecodeText(byte[] data, int offset, int row, int column)
    {
        if (data == null)
            return null;
        bool isLiteral = SerializerDispatch.ReadFlag(FormatContext().adbc(), data, offset, true);
        string text = FormatContext().adbc().rfp().EncodeBytes(offset, data, row, column, true);
        if (isLiteral)
        {
            text = text.Substring(1);
            if (text.Length > 0 && text[0] == '"')
                text = text.Substring(1, text.Length - 2);
        }
        return text;
    }
    /// <summary>
    /// Compiles any formula that has pending text but no bytes. ApplyToRange calls it first so that
    /// text-only formulas are shifted too, and any exception from EncodeFormula passes through.
    /// </summary>
    internal void RecomputeParsed()
    {
        if (FormulaTextValue != null && parsedFormula == null)
            parsedFormula = EncodeFormula(FormulaTextValue);
        if (AltFormulaTextValue != null && altParsedFormula == null)
            altParsedFormula = EncodeFormula(AltFormulaTextValue);
    }
    /// <summary>
    /// Takes the unwrapped second formula and returns "" for null. A leading '=' is removed;
    /// otherwise every comma is replaced with a semicolon.
    /// </summary>
    private string GetConditionFormula()
    {
        string text = this.UnwrapFormula();
        if (text == null)
            return "";
        if (text.Length > 0 && text[0] == '=')
            return text.Substring(1);
        return "" + ReplaceSeparators(text) + "";
    }
    /// <summary>
    /// Builds condition text for rule types whose test follows from the type, anchored at the
    /// table's top-left cell as formatted by DateConverter.asia. It returns null when the table has
    /// no top-left cell or when nothing was appended, which includes any type not handled below.
    /// </summary>
    internal string ToFormulaString()
    {
        int[] position;
        string cell;
        position = Sheet.GetTopLeft();
        if (position == null)
            return null;
        cell = DateConverter.asia(position[0], position[1]);
        StringBuilder sb = new StringBuilder();
        switch (Token)
        {
            // TopBottom text is produced only when options already exist and the table has exactly
            // one range. IsEnabled picks between two shapes, and both combine the range list with
            // Limit and choose pieces by IsVisible.
            case global::TokenKind.TopBottom:
                ViewSettings settings = PeekOptions();
                if (settings != null && Sheet.Ranges.Count == 1)
                {
                    string range = this.BuildRangeList(Sheet.Ranges);
                    if (settings.IsEnabled)
                    {
                        sb.Append("");
                        sb.Append(range);
                        sb.Append(')');
                        sb.Append('*');
                        sb.Append(settings.Limit);
                        sb.Append("");
                        sb.Append(settings.IsVisible ? "" : "");
                        sb.Append(range);
                        sb.Append(',');
                        sb.Append("");
                        sb.Append(range);
                        sb.Append(')');
                        sb.Append('*');
                        sb.Append(settings.Limit);
                        sb.Append("");
                        sb.Append(settings.IsVisible ? "" : "");
                        sb.Append(range);
                        sb.Append("");
                        sb.Append(settings.IsVisible ? "" : "");
                        sb.Append(cell);
                    }
                    else
                    {
                        sb.Append("");
                        sb.Append(settings.IsVisible ? "" : "");
                        sb.Append(range);
                        sb.Append("");
                        sb.Append(settings.Limit);
                        sb.Append("");
                        sb.Append(range);
                        sb.Append("");
                        sb.Append(settings.IsVisible ? "" : "");
                        sb.Append(cell);
                    }
                }
                break;
            // Unique and duplicate tests share one builder and differ only in the comparison
            // character placed before the cell.
            case global::TokenKind.UniqueValues:
                return BuildCompareFormula('=', cell);
            case global::TokenKind.DuplicateValues:
                return BuildCompareFormula('>', cell);
            // The four text tests embed the condition value from GetConditionFormula; begins-with
            // and ends-with place it twice around the cell.
            case global::TokenKind.ContainsText:
                string containsText = GetConditionFormula();
                if (containsText != null)
                {
                    sb.Append("");
                    sb.Append(containsText);
                    sb.Append("");
                    sb.Append(cell);
                    sb.Append("");
                }
                break;
            case global::TokenKind.NotContainsText:
                string notContainsText = GetConditionFormula();
                if (notContainsText != null)
                {
                    sb.Append("");
                    sb.Append(notContainsText);
                    sb.Append("");
                    sb.Append(cell);
                    sb.Append("");
                }
                break;
            case global::TokenKind.BeginsWith:
                string beginsWith = GetConditionFormula();
                if (beginsWith != null)
                {
                    sb.Append("");
                    sb.Append(cell);
                    sb.Append("");
                    sb.Append(beginsWith);
                    sb.Append("");
                    sb.Append(beginsWith);
                }
                break;
            case global::TokenKind.EndsWith:
                string endsWith = GetConditionFormula();
                if (endsWith != null)
                {
                    sb.Append("");
                    sb.Append(cell);
                    sb.Append("");
                    sb.Append(endsWith);
                    sb.Append("");
                    sb.Append(endsWith);
                }
                break;
            case global::TokenKind.ContainsBlanks:
                sb.Append("");
                sb.Append(cell);
                sb.Append("");
                break;
            case global::TokenKind.NotContainsBlanks:
                sb.Append("");
                sb.Append(cell);
                sb.Append("");
                break;
            case global::TokenKind.ContainsErrors:
                sb.Append("");
                sb.Append(cell);
                sb.Append("");
                break;
            case global::TokenKind.NotContainsErrors:
                sb.Append("");
                sb.Append(cell);
                sb.Append("");
                break;
            // The text is chosen by ValueType; a period not listed appends nothing, so the method
            // returns null for it.
            case global::TokenKind.TimePeriod:
                ValueKind2 period = ValueType();
                switch (period)
                {
                    case ValueKind2.Today:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.Yesterday:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.Tomorrow:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.Last7Days:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.ThisMonth:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.LastMonth:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.NextMonth:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.ThisWeek:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.LastWeek:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                    case ValueKind2.NextWeek:
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        sb.Append(cell);
                        sb.Append("");
                        break;
                }
                break;
            default:
                break;
        }
        if (sb.Length == 0)
            return null;
        return sb.ToString();
    }
    /// <summary>
    /// Turns every comma into a semicolon, so "a,b" becomes "a;b".
    /// </summary>
    private string ReplaceSeparators(string text)
    {
        return text.Replace(",", ";");
    }
    /// <summary>
    /// Emits one term per range, joined with '+' but with no trailing '+', followed by the
    /// comparison character and the cell. Two ranges therefore give term1+term2 followed by the
    /// comparison.
    /// </summary>
    private string BuildCompareFormula(char comparison, string cell)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("");
        for (int i = 0; i < Sheet.Ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)Sheet.Ranges[i];
            builder.Append("");
            AppendRange(range, builder);
            builder.Append("");
            builder.Append(cell);
            builder.Append(')');
            if ((i == Sheet.Ranges.Count - 1))
                continue;
            builder.Append('+');
        }
        builder.Append(comparison);
        builder.Append("");
        builder.Append(cell);
        builder.Append("");
        return builder.ToString();
    }
    /// <summary>
    /// Joins absolute range references with commas and adds parentheses only when there are
    /// several: one range gives r1, two give (r1,r2), and none gives an empty string.
    /// </summary>
    private string BuildRangeList(ArrayList ranges)
    {
        StringBuilder builder = new StringBuilder();
        if (ranges.Count > 1)
            builder.Append("(");
        for (int i = 0; i < ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)ranges[i];
            AppendRange(range, builder);
            if ((i == ranges.Count - 1))
                continue;
            builder.Append(",");
        }
        if (ranges.Count > 1)
            builder.Append(")");
        return builder.ToString();
    }
    /// <summary>
    /// Writes an absolute $col$row:$col$row reference. Columns come from DateConverter.asib on
    /// FirstY and LastY, and rows are printed one-based, so FirstX 0 prints as 1.
    /// </summary>
    private void AppendRange(RangeBounds range, StringBuilder builder)
    {
        builder.Append("$");
        builder.Append(DateConverter.asib(range.FirstY));
        builder.Append("$");
        builder.Append(range.FirstX + 1);
        builder.Append(":");
        builder.Append("$");
        builder.Append(DateConverter.asib(range.LastY));
        builder.Append("$");
        builder.Append(range.LastX + 1);
    }
    /// <summary>
    /// Creates the child through ColorLegend.Create on first access, so NeedsReparse and
    /// ApplyToRange create it merely by reading it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ColorLegend Nodes()
    {
        if (nodes == null)
            nodes = ColorLegend.Create(this);
        return nodes;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Nodes(ColorLegend value)
    {
        nodes = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayToken ReferenceNode()
    {
        if (referenceNode == null)
        {
            referenceNode = ArrayToken.pif(FormatContext().rdq(), this);
        }
        return referenceNode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ReferenceNode(ArrayToken value)
    {
        referenceNode = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ChartElement FunctionNode()
    {
        if (functionNode == null)
        {
            functionNode = ChartElement.avbi(FormatContext().rdq(), this);
        }
        return functionNode;
    }
    internal void FunctionNode(ChartElement value)
    {
        functionNode = value;
    }
    /// <summary>
    /// Unlike PeekOptions, this accessor creates empty settings when none exist.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ViewSettings Options()
    {
        if (options == null)
            options = new ViewSettings();
        return options;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Options(ViewSettings value)
    {
        options = value;
    }
    internal ViewSettings PeekOptions()
    {
        return options;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public OutlineState Attributes()
    {
        if (attributes == null)
            attributes = new OutlineState();
        return attributes;
    }
    /// <summary>
    /// Returns the second formula's text, removing the first two characters and the last one when
    /// it has the form =" followed by at least one more character. For example, ="abc" becomes abc.
    /// Null and other shapes are returned as they are.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string UnwrapFormula()
    {
        string formula = AltFormulaText();
        if (formula != null && formula != "")
        {
            if (formula.Length > 2 && formula[0] == '=' && formula[1] == '"')
                formula = formula.Substring(2, formula.Length - 3);
        }
        return formula;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AltFormulaTextAlias(string value)
    {
        AltFormulaText(value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ValueKind2 ValueType()
    {
        return valueType;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ValueType(ValueKind2 value)
    {
        valueType = value;
    }
    /// <summary>
    /// True only for an IconSet rule whose Nodes kind is FiveArrows, FiveArrowsGray or FiveRating;
    /// every other case returns false.
    /// </summary>
    internal bool NeedsReparse()
    {
        if (this.TokenKind() == global::TokenKind.IconSet)
        {
            switch (Nodes().Kind)
            {
                case Cell5.FiveArrows:
                case Cell5.FiveArrowsGray:
                case Cell5.FiveRating:
                    return (true);
                default:
                    return (false);
            }
        }
        return (false);
    }
    /// <summary>
    /// True only for ColorScale rules.
    /// </summary>
    internal bool IsLiteralTrue()
    {
        if (this.TokenKind() == global::TokenKind.ColorScale)
            return (true);
        return (false);
    }
    /// <summary>
    /// Compiles any pending text, then shifts both formulas with ProcessBytes using the insert
    /// flag, row and column. Each result is stored through its setter, which clears the cached text
    /// so it is decoded again. The children that match the rule type are then shifted; their
    /// accessors create any child that is still missing.
    /// </summary>
    internal void ApplyToRange(bool insert, int row, int column)
    {
        FormulaRecord2 record;
        record = this;
        record.RecomputeParsed();
        if (record.ParsedFormula() != null)
            record.ParsedFormula(ByteTransforms.ProcessBytes(insert, record.ParsedFormula(), -1, row, column, true));
        if (record.AltParsedFormula() != null)
            record.AltParsedFormula(ByteTransforms.ProcessBytes(insert, record.AltParsedFormula(), -1, row, column, true));
        switch (record.Token)
        {
            // For DataBar rules, each of avbc, avbb and avba that is set receives the same ikt
            // shift.
            case global::TokenKind.DataBar:
                if (record.FunctionNode().avbc != null)
                    record.FunctionNode().avbc.ikt(insert, row, column);
                if (record.FunctionNode().avbb != null)
                    record.FunctionNode().avbb.ikt(insert, row, column);
                if (record.FunctionNode().avba != null)
                    record.FunctionNode().avba.ikt(insert, row, column);
                break;
            // For ColorScale rules, phr and phq are shifted when set.
            case global::TokenKind.ColorScale:
                if (record.ReferenceNode().phr != null)
                    record.ReferenceNode().phr.ikt(insert, row, column);
                if (record.ReferenceNode().phq != null)
                    record.ReferenceNode().phq.ikt(insert, row, column);
                break;
            // For IconSet rules, every item in Nodes().Items is adjusted through ApplyStyle.
            case global::TokenKind.IconSet:
                for (int i = 0; i < record.Nodes().Items.Count; i++)
                {
                    CellData3 item = record.Nodes().Items[i];
                    item.ApplyStyle(insert, row, column);
                }
                break;
        }
    }
}
