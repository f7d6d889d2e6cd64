/*
 * Represents one named formula entry of a workbook: its name text, a flag word, a sheet scope
 * index, four optional strings and the formula. The formula is held in two forms: encoded bytes in
 * data and cached text in formula. Parse fills the fields from a binary record, Load and the
 * Formula setters encode text into bytes, and Formula() decodes bytes back to text on demand.
 * Almost every operation goes through the WorkbookContext given to the constructor to encode,
 * decode, rename or resolve sheet references. The range helpers turn the encoded formula into cell
 * ranges, and the copy methods convert bytes from another book's record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal partial class CellRecord
{
    internal AliasEntry Owner;
    /// <summary>
    /// Bit word read by IsHidden (bit 1), IsLocked and Alignment (bit 4), IsProtected (bit 8) and
    /// Alignment (bit 32); Parse loads it from the first two record bytes.
    /// </summary>
    private ushort flags;
    /// <summary>
    /// Encoded formula; when filled by Parse its first two bytes are the formula length copied from
    /// record bytes 4 and 5, followed by the token bytes.
    /// </summary>
    private byte[] data;
    private string title;
    private string comment;
    private string description;
    private string hint;
    private string note;
    /// <summary>
    /// Taken from record byte 2 in Parse and copied by the copy methods; nothing here interprets
    /// it.
    /// </summary>
    private byte mode;
    private string text;
    /// <summary>
    /// Built-in index from 0 to 13, set by Parse or SetTextAndKind when the name matches one of the
    /// lookup table entries.
    /// </summary>
    private byte kind;
    /// <summary>
    /// Scope of the name: 0 is workbook-wide, otherwise a 1-based sheet position, because
    /// BuildDisplayText and GetRange call rgm(index - 1) and Load stores A_1 + 1.
    /// </summary>
    private int index;
    private WorkbookContext book;
    /// <summary>
    /// Cached formula text; null means Formula() decodes it from data on the next call.
    /// </summary>
    internal string formula;

    internal ushort Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    internal byte[] Data()
    {
        return this.data;
    }

    internal void Data(byte[] value)
    {
        this.data = value;
    }

    internal string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    internal string Comment
    {
        get { return this.comment; }
        set { this.comment = value; }
    }

    internal string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    internal string Hint
    {
        get { return this.hint; }
        set { this.hint = value; }
    }

    public string Note()
    {
        return this.note;
    }

    public void Note(string value)
    {
        this.note = value;
    }

    internal byte Mode
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    internal WorkbookContext Book
    {
        get { return this.book; }
    }

    internal CellRecord(WorkbookContext A_0)
    {
        this.book = A_0;
    }

    internal CellRecord(WorkbookContext A_0, string A_1)
    {
        this.book = A_0;
        this.text = A_1;
    }

    /// <summary>
    /// Stores the text and sets the built-in bit through Alignment before any check, so the bit
    /// stays set even when A_0 is null or matches no table key. A matching key sets kind to the
    /// table value; otherwise kind is left unchanged.
    /// </summary>
    internal void SetTextAndKind(string A_0)
    {
        this.text = A_0;
        this.Alignment = TextDirection.BuiltIn;
        if (A_0 == null)
        {
            return;
        }

        // The 14-entry table is built once and kept in the shared static
        // LookupTables.LookupTable071 for all records.
        if (LookupTables.LookupTable071 == null)
        {
            Dictionary<string, int> valueByIndex = new Dictionary<string, int>(14);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 0);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 1);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 2);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 3);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 4);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 5);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 6);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 7);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 8);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 9);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 10);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 11);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 12);
            valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), 13);
            LookupTables.LookupTable071 = valueByIndex;
        }

        int builtInIndex;
        // The lookup uses the default, case-sensitive string comparer, unlike Parse, which
        // upper-cases the name first.
        if (!LookupTables.LookupTable071.TryGetValue(A_0, out builtInIndex))
        {
            return;
        }

        if (builtInIndex >= 0 && builtInIndex <= 13)
        {
            this.kind = (byte)builtInIndex;
        }
    }

    /// <summary>
    /// Linear search by reference identity through the book's rft() list, returning -1 when this
    /// instance is not in it.
    /// </summary>
    internal int ListIndex
    {
        get
        {
            for (int i = 0; i < this.Book.rft().Count; i++)
            {
                if (object.ReferenceEquals(this, this.Book.rft().ouq(i)))
                {
                    return i;
                }
            }

            return -1;
        }
    }

    public string Text()
    {
        return this.text;
    }

    public void Text(string value)
    {
        // Rename runs before the field changes, so at that moment this record still holds the old
        // text.
        this.book.rft().Rename(this, value);
        this.text = value;
    }

    /// <summary>
    /// Global names (Index() 0) return the bare text. Scoped names prefix the owning sheet's name,
    /// wrapped on both sides by the same fixed string when IsValidNamedRange accepts it, then
    /// joined to the text by that string again.
    /// </summary>
    public string BuildDisplayText
    {
        get
        {
            if (this.Index() == 0)
            {
                return this.text;
            }

            string formattedSheetName = this.book.rgm(this.index - 1).SheetName();
            if (SpreadsheetUtilities.IsValidNamedRange(formattedSheetName))
            {
                formattedSheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + formattedSheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }

            return formattedSheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + this.text;
        }
    }

    internal string Caption()
    {
        return this.text;
    }

    /// <summary>
    /// Sets the text without calling Rename on the book's list, unlike Text(string).
    /// </summary>
    internal void Caption(string A_0)
    {
        this.text = A_0;
    }

    /// <summary>
    /// Decodes data once and caches the result; later calls return the cache until ClearFormula,
    /// Reset, LoadFormula or a Fill method sets it back to null. When both forms are null the
    /// result is null.
    /// </summary>
    public string Formula()
    {
        if (this.formula == null && this.data != null)
        {
            this.formula = this.book.rfp().EncodeSegment(-1, -1, this.data, 0, 0, true);
        }

        return this.formula;
    }

    public void Formula(string value)
    {
        // R1C1 references are rewritten to A1 relative to row 0, column 0 before being encoded.
        string a = StringSplitter.ConvertR1C1ToA1(value, 0, 0);
        this.Formula2 = a;
    }

    /// <summary>
    /// Stores the text and re-encodes it into data. A null or empty value leaves the old bytes in
    /// place, so after a null a later Formula() call decodes those bytes again.
    /// </summary>
    public string Formula2
    {
        set
        {
            this.formula = value;
            if (value == null || value == "")
            {
                return;
            }

            this.data = this.book.rhn().EncodeFormulaText(this.formula, 0, 0, GridlineMode.Name, OperandKind.Reference, false, true);
        }
    }

    internal void SetFormula(string A_0)
    {
        this.formula = A_0;
    }

    /// <summary>
    /// Encodes the text, then keeps only one form. When the encoder reports IsFormulaReady false,
    /// the text is dropped so Formula() decodes the new bytes. Otherwise the bytes are dropped and
    /// the text is kept.
    /// </summary>
    internal void UpdateFormula(string A_0)
    {
        this.formula = A_0;
        if (A_0 == null || A_0 == "")
        {
            return;
        }

        this.data = this.book.rhn().EncodeFormulaText(this.formula, 0, 0, GridlineMode.Name, OperandKind.Reference, false, true);
        if (!this.book.rhn().IsFormulaReady)
        {
            this.formula = null;
        }
        else
        {
            this.data = null;
        }
    }

    public string FormulaText
    {
        // Decodes the bytes afresh on every read with a new TextEncoder and neither reads nor
        // fills the formula cache.
        get { return new TextEncoder(this.book).Encode(-1, -1, this.data, 0, 0, true); }
    }

    /// <summary>
    /// Finds this name's position in the book's rft() list by text and scope, then scans every
    /// sheet for formula bytes that ReadInt matches against that position, returning true at the
    /// first match found.
    /// </summary>
    public bool ContainsText
    {
        get
        {
            // Global names pass a scope of -1 because Index() is 0; -1 as the result means the
            // name is not listed and nothing is scanned.
            int nameIndex = this.book.rft().ouq(this.text, this.Index() - 1);
            if (nameIndex == -1)
            {
                return false;
            }

            for (int sheetIndex = 0; sheetIndex < this.book.Count; sheetIndex++)
            {
                Allocator allocator = this.book.rgm(sheetIndex).Context();
                for (int cellIndex = 0; cellIndex < allocator.Cells().Count; cellIndex++)
                {
                    Track track = allocator.Cells().GetBlock(cellIndex);
                    for (int eventIndex = 0; eventIndex < track.Count(); eventIndex++)
                    {
                        Cell cell = track.GetEvent(eventIndex);
                        // Only record cells carry formula bytes worth checking.
                        if (!cell.IsRecord())
                        {
                            continue;
                        }

                        // Bytes from the cell's Handle take precedence; RawData is checked only
                        // when there is no Handle.
                        if (cell.Handle() != null)
                        {
                            if (SerializerDispatch.ReadInt(cell.Handle().abqy(), -1, -1, nameIndex, this.book))
                            {
                                return true;
                            }
                        }
                        else if (SerializerDispatch.ReadInt(cell.RawData(), -1, -1, nameIndex, this.book))
                        {
                            return true;
                        }
                    }
                }

                Worksheet2 sheet = this.book.rgm(sheetIndex);
                // Sheet children are checked only when a sorting is present and the child list is
                // not empty.
                if (sheet.CurrentSorting() != null && sheet.Children().Count > 0 && sheet.Children().HasImageAt(nameIndex))
                {
                    return true;
                }

                RowCollection subtotals = sheet.Subtotals2();
                for (int tableIndex = 0; tableIndex < subtotals.Count; tableIndex++)
                {
                    RecordTable table = subtotals.amnw(tableIndex);
                    for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
                    {
                        FormulaCell3 formulaCell = table.aygd(recordIndex);
                        formulaCell.RefreshEncodedForms();
                        if (formulaCell.FormulaBytes != null)
                        {
                            byte[] formulaBytes = formulaCell.FormulaBytes;
                            SerializerDispatch.ReadInt(formulaBytes, -1, formulaBytes.Length - 1, nameIndex, this.book);
                        }

                        if (formulaCell.ValueBytes != null)
                        {
                            byte[] valueBytes = formulaCell.ValueBytes;
                            SerializerDispatch.ReadInt(valueBytes, -1, valueBytes.Length - 1, nameIndex, this.book);
                        }
                    }
                }

                CellRangeCollection3 rows = sheet.Rows2();
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    SharedFormula shared = rows[rowIndex];
                    if (shared.TextBytes != null)
                    {
                        byte[] textBytes = shared.TextBytes;
                        SerializerDispatch.ReadInt(textBytes, 0, textBytes.Length - 1, nameIndex, this.book);
                    }

                    if (shared.FormulaBytes != null)
                    {
                        byte[] sharedBytes = shared.FormulaBytes;
                        SerializerDispatch.ReadInt(sharedBytes, 0, sharedBytes.Length - 1, nameIndex, this.book);
                    }
                }
            }

            return false;
        }
    }

    public bool IsVisible
    {
        get { return !this.IsHidden; }
        set { this.IsHidden = !value; }
    }

    /// <summary>
    /// Bit 1 of flags; the setter changes only that bit.
    /// </summary>
    internal bool IsHidden
    {
        get { return (this.flags & 1) != 0; }
        set
        {
            if (value)
            {
                this.flags |= 1;
                return;
            }

            // 65534 is 0xFFFE, so only bit 1 is cleared and the other 15 bits are kept.
            this.flags &= 65534;
        }
    }

    /// <summary>
    /// Bit 4, the same bit Alignment reports as Procedure; there is no setter here.
    /// </summary>
    internal bool IsLocked
    {
        get { return (this.flags & 4) != 0; }
    }

    internal bool IsProtected
    {
        get { return (this.flags & 8) != 0; }
        set
        {
            if (value)
            {
                this.flags |= 8;
                return;
            }

            // 65527 is 0xFFF7, which clears only bit 8.
            this.flags &= 65527;
        }
    }

    internal void ClearFormula()
    {
        this.formula = null;
    }

    /// <summary>
    /// Bit 32 takes precedence over bit 4: flags 36 read as BuiltIn. The setter only ORs bits in,
    /// so setting Procedure on a BuiltIn record still reads BuiltIn until Custom is assigned. A
    /// value outside the three cases leaves flags unchanged.
    /// </summary>
    internal TextDirection Alignment
    {
        get
        {
            if ((this.flags & 32) != 0)
            {
                return TextDirection.BuiltIn;
            }

            if ((this.flags & 4) != 0)
            {
                return TextDirection.Procedure;
            }

            return TextDirection.Custom;
        }
        set
        {
            switch (value)
            {
                case TextDirection.Procedure:
                    this.flags |= 4;
                    return;
                case TextDirection.BuiltIn:
                    this.flags |= 32;
                    return;
                case TextDirection.Custom:
                    // 65499 is 0xFFDB, which clears both bit 4 and bit 32 in one step.
                    this.flags &= 65499;
                    return;
            }
        }
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
    }

    /// <summary>
    /// Returns the sheet index from the first formula token when that token is one of six reference
    /// token values and its 16-bit reference belongs to this book (kmb equals rgu()). In every
    /// other case it returns -1.
    /// </summary>
    internal int ResolveCellIndex
    {
        get
        {
            int result = -1;
            // When rgl().adcb() is true the bytes carry two more leading bytes, so the token sits
            // at offset 4 instead of 2 and its reference at offset 5 instead of 3.
            if (this.Book.rgl().adcb())
            {
                if (this.data == null || this.data.Length <= 2)
                {
                    return result;
                }

                byte token = this.data[4];
                if (token == 58 || token == 59 || token == 90 || token == 91 || token == 122 || token == 123)
                {
                    int reference = BitConverter.ToUInt16(this.data, 5);
                    if (this.book.rgr().kmb(reference) != this.book.rgu())
                    {
                        return result;
                    }

                    result = this.book.rgr().kma(reference);
                }
            }
            else
            {
                if (this.data == null || this.data.Length <= 2)
                {
                    return result;
                }

                byte token = this.data[2];
                if (token == 58 || token == 59 || token == 90 || token == 91 || token == 122 || token == 123)
                {
                    int reference = BitConverter.ToUInt16(this.data, 3);
                    if (this.book.rgr().kmb(reference) != this.book.rgu())
                    {
                        return result;
                    }

                    result = this.book.rgr().kma(reference);
                }
            }

            return result;
        }
    }

    internal byte Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    /// <summary>
    /// Text starting with '=' is encoded through Formula2; other text goes to DispatchText. An
    /// empty A_2 throws at A_2[0]. A_1 is a 0-based sheet, or -1 for a global name, which becomes
    /// index 0.
    /// </summary>
    internal void Load(WorkbookContext A_0, int A_1, string A_2, string A_3)
    {
        if (A_2[0] == '=')
        {
            this.Formula2 = A_2;
        }
        else
        {
            this.data = FormulaReaderDispatcher.DispatchText(A_0, A_1, A_2);
        }

        this.index = A_1 + 1;
        // Runs last, and it always sets the built-in bit in flags.
        this.SetTextAndKind(A_3);
    }

    /// <summary>
    /// Replaces the bytes and drops the cached text so Formula() decodes the new bytes.
    /// </summary>
    internal void LoadFormula(int A_0, RangeBounds A_1)
    {
        this.data = FormulaReaderDispatcher.DispatchBytes(this.book, A_0, A_1);
        this.formula = null;
    }

    /// <summary>
    /// Layout read here: bytes 0-1 flags, 2 mode, 3 name length in characters, 4-5 formula length,
    /// 8-9 scope index, 10-13 lengths of four optional strings, 14 name encoding flag, name from
    /// 15. The offset tracks where the formula bytes start.
    /// </summary>
    internal void Parse(byte[] A_0)
    {
        this.flags = BitConverter.ToUInt16(A_0, 0);
        this.mode = A_0[2];
        this.index = BitConverter.ToUInt16(A_0, 8);
        int offset = 14;
        byte nameLength = A_0[3];

        // Built-in names store a one-byte kind at 15 instead of text; the text is chosen from
        // fixed strings by kind, and a kind above 13 leaves the text unchanged.
        if (this.Alignment == TextDirection.BuiltIn)
        {
            this.kind = A_0[15];
            offset = 16;
            switch (this.kind)
            {
                case 0:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 1:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 2:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 3:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 4:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 5:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 6:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 7:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 8:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 9:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 10:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 11:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 12:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
                case 13:
                    this.text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                    break;
            }
        }
        else
        {
            // A nonzero byte 14 means UTF-16 name bytes. Example: length 5 reads bytes 15 to 24
            // and moves offset to 14 + 10 + 1 = 25.
            if (A_0[14] != 0)
            {
                this.text = Encoding.Unicode.GetString(A_0, 15, nameLength * 2);
                offset += 2 * nameLength + 1;
            }
            else
            {
                // One byte per character: each byte goes to an even position with a zero high byte
                // before UTF-16 decoding. Example: length 5 reads bytes 15 to 19 and moves offset
                // to 20.
                byte[] wideName = new byte[2 * nameLength];
                for (int i = 0; i < 2 * nameLength; i++)
                {
                    if (i % 2 == 0)
                    {
                        wideName[i] = A_0[15 + i / 2];
                    }
                }

                this.text = Encoding.Unicode.GetString(wideName);
                offset += nameLength + 1;
            }

            // Occurrences of a fixed string are removed only from names that contain a space.
            if (this.text != null && this.text.IndexOf(' ') != -1)
            {
                this.text = this.text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), "");
            }

            // The name is upper-cased and checked against a second shared table built once. A
            // match sets kind, stores the upper-cased text and sets the built-in bit. Without a
            // match the original casing is kept.
            if (this.text != null)
            {
                string upperName = this.text.ToUpper();
                if (LookupTables.LookupTable072 == null)
                {
                    Dictionary<string, int> valueByIndex = new Dictionary<string, int>(14);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 0);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 1);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 2);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 3);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 4);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 5);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 6);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 7);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 8);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 9);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 10);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 11);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 12);
                    valueByIndex.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), 13);
                    LookupTables.LookupTable072 = valueByIndex;
                }

                int builtInIndex;
                if (LookupTables.LookupTable072.TryGetValue(upperName, out builtInIndex) && builtInIndex >= 0 && builtInIndex <= 13)
                {
                    this.kind = (byte)builtInIndex;
                    this.text = upperName;
                    this.Alignment = TextDirection.BuiltIn;
                }
            }
        }

        int formulaLength = BitConverter.ToUInt16(A_0, 4);
        // The sum of the four string lengths decides whether trailing bytes hold only the formula.
        int textLengths = A_0[10] + A_0[11] + A_0[12] + A_0[13];
        if (textLengths == 0)
        {
            // With no strings and no formula, data is left as it was rather than cleared.
            if (formulaLength == 0)
            {
                return;
            }

            // With no strings the rest of the record is taken, whatever formulaLength says.
            // Example: a 30-byte record with offset 20 gives 12 bytes: the 2-byte length and 10
            // token bytes.
            this.data = new byte[A_0.Length - offset + 2];
            Array.Copy(A_0, 4, this.data, 0, 2);
            Array.Copy(A_0, offset, this.data, 2, this.data.Length - 2);
            return;
        }

        if (formulaLength != 0)
        {
            // With strings present exactly formulaLength bytes are taken, and the offset moves
            // past them to the first string.
            this.data = new byte[formulaLength + 2];
            Array.Copy(A_0, 4, this.data, 0, 2);
            Array.Copy(A_0, offset, this.data, 2, this.data.Length - 2);
            offset += this.data.Length - 2;
        }

        // Each of the four strings has a leading flag byte: nonzero means UTF-16, zero means
        // ASCII. Example: length 3 with flag 0 reads 3 bytes and advances 4; with flag 1 it reads
        // 6 and advances 7. They are read in the order title, comment, description, hint.
        if (A_0[10] != 0)
        {
            if (A_0[offset] != 0)
            {
                this.title = Encoding.Unicode.GetString(A_0, offset + 1, A_0[10] * 2);
                offset += 1 + A_0[10] * 2;
            }
            else
            {
                this.title = Encoding.ASCII.GetString(A_0, offset + 1, A_0[10]);
                offset += 1 + A_0[10];
            }
        }

        if (A_0[11] != 0)
        {
            if (A_0[offset] != 0)
            {
                this.comment = Encoding.Unicode.GetString(A_0, offset + 1, A_0[11] * 2);
                offset += 1 + A_0[11] * 2;
            }
            else
            {
                this.comment = Encoding.ASCII.GetString(A_0, offset + 1, A_0[11]);
                offset += 1 + A_0[11];
            }
        }

        if (A_0[12] != 0)
        {
            if (A_0[offset] != 0)
            {
                this.description = Encoding.Unicode.GetString(A_0, offset + 1, A_0[12] * 2);
                offset += 1 + A_0[12] * 2;
            }
            else
            {
                this.description = Encoding.ASCII.GetString(A_0, offset + 1, A_0[12]);
                offset += 1 + A_0[12];
            }
        }

        if (A_0[13] != 0)
        {
            if (A_0[offset] != 0)
            {
                this.hint = Encoding.Unicode.GetString(A_0, offset + 1, A_0[13] * 2);
                offset += 1 + A_0[13] * 2;
            }
            else
            {
                this.hint = Encoding.ASCII.GetString(A_0, offset + 1, A_0[13]);
                offset += 1 + A_0[13];
            }
        }
    }

    /// <summary>
    /// Returns the token bytes without their prefix. When adcb() is true it drops 4 leading and 4
    /// trailing bytes (12 bytes give 4); otherwise it drops the 2-byte length (12 bytes give 10). A
    /// null data gives null.
    /// </summary>
    internal byte[] ExtractData()
    {
        if (this.data == null)
        {
            return null;
        }

        if (this.Book.rgl().adcb())
        {
            byte[] numArray = new byte[this.data.Length - 8];
            Array.Copy(this.data, 4, numArray, 0, numArray.Length);
            return numArray;
        }

        byte[] local2 = new byte[this.data.Length - 2];
        Array.Copy(this.data, 2, local2, 0, local2.Length);
        return local2;
    }

    internal void SetText(string A_0)
    {
        this.text = A_0;
        // Replaces every flag bit with 14 (bits 2, 4 and 8): IsLocked and IsProtected become true,
        // Alignment reads Procedure, IsHidden becomes false and the built-in bit is cleared.
        this.flags = 14;
    }

    /// <summary>
    /// Copies every field except book and Owner. The bytes are converted from the source book's
    /// form to this book's form, while the cached text is copied as it is.
    /// </summary>
    internal void CopyFrom(CellRecord A_0)
    {
        this.kind = A_0.kind;
        this.index = A_0.index;
        this.text = A_0.text;
        this.flags = A_0.flags;
        this.data = CellFormulaCodec.ConvertBytesBetweenVersions(A_0.book, this.book, A_0.data, -1, 0, 0);
        this.note = A_0.note;
        this.title = A_0.title;
        this.comment = A_0.comment;
        this.description = A_0.description;
        this.mode = A_0.mode;
        this.formula = A_0.formula;
        this.hint = A_0.hint;
    }

    /// <summary>
    /// Leaves index and text as they are. A source with two or fewer bytes supplies only its cached
    /// text and this.data is kept. Otherwise the bytes are converted and this.formula keeps its
    /// current value.
    /// </summary>
    internal void CopyFormulaFrom(CellRecord A_0)
    {
        this.flags = A_0.flags;
        this.kind = A_0.kind;
        this.note = A_0.note;
        this.title = A_0.title;
        this.comment = A_0.comment;
        this.description = A_0.description;
        this.mode = A_0.mode;
        this.hint = A_0.hint;
        if (A_0.data == null || A_0.data.Length <= 2)
        {
            this.formula = A_0.formula;
            return;
        }

        this.data = CellFormulaCodec.ConvertBytesBetweenVersions(A_0.book, this.book, A_0.data, -1, 0, 0);
    }

    /// <summary>
    /// Copies fields from A_0 into this record, then converts the source bytes and passes them to
    /// WriteTable with A_1 and A_2. A source with two or fewer bytes stops after the field copy.
    /// </summary>
    internal void CopyTo(CellRecord A_0, Hashtable A_1, int A_2)
    {
        this.flags = A_0.flags;
        this.kind = A_0.kind;
        this.note = A_0.note;
        this.title = A_0.title;
        this.comment = A_0.comment;
        this.description = A_0.description;
        this.mode = A_0.mode;
        this.formula = A_0.formula;
        this.hint = A_0.hint;
        if (A_0.data == null || A_0.data.Length <= 2)
        {
            return;
        }

        this.data = CellFormulaCodec.ConvertBytesBetweenVersions(A_0.book, this.book, A_0.data, -1, 0, 0);
        SerializerDispatch.WriteTable(this.Book, A_1, false, A_2, -1, -1, this.data);
    }

    /// <summary>
    /// Moves the scope down one sheet; a record at index 1 becomes global (0).
    /// </summary>
    internal void DecrementIndex()
    {
        --this.index;
    }

    internal bool IsValid()
    {
        return FormulaReaderDispatcher.Dispatch(this.book, this.data, -1);
    }

    public override string ToString()
    {
        // Calls Formula(), so formatting a record can fill the formula cache.
        return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), (object)this.Text(), (object)this.Formula());
    }

    /// <summary>
    /// Returns {reference, FirstX, FirstY, LastX, LastY}, the layout GetRange reads. DispatchArray
    /// is tried first. Only when it yields null, data exists and A_2 is true is the formula parsed
    /// into a node whose name must equal one of three fixed strings and whose entry must be a
    /// CellAnchor.
    /// </summary>
    internal int[] GetBounds(int A_0, int A_1, bool A_2)
    {
        int[] result = FormulaReaderDispatcher.DispatchArray(this.book, this.data, -1, true, A_0, A_1);
        if (result != null)
        {
            return result;
        }

        if (this.data == null || !A_2)
        {
            return result;
        }

        StorageProxy2 storage = new StorageProxy2(this.book.rgl());
        DocumentNode node = this.book.rhn().ParseFormulaFromReference(this, null);
        if (node == null)
        {
            return result;
        }

        string name = node.Name();
        if (name == null)
        {
            return result;
        }

        if (!(name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
            || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
            || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
        {
            return result;
        }

        object entry = storage.ReadEntry(node, null);
        if (entry == null || !(entry is CellAnchor))
        {
            return result;
        }

        CellAnchor anchor = (CellAnchor)entry;
        result = new int[5];
        // The reference slot combines the anchor's book and sheet through rgr().kly so GetRange
        // can later split it with kmb and kma.
        result[0] = this.book.rgr().kly(anchor.BookIndex, anchor.SheetIndex);
        result[1] = anchor.Range.FirstX;
        result[2] = anchor.Range.FirstY;
        result[3] = anchor.Range.LastX;
        result[4] = anchor.Range.LastY;
        return result;
    }

    internal CellRange6 GetRange()
    {
        // A_2 true lets GetBounds fall back to parsing the formula when direct dispatch fails.
        int[] bounds = this.GetBounds(0, 0, true);
        if (bounds == null)
        {
            return null;
        }

        int reference = bounds[0];
        int firstX = bounds[1];
        int firstY = bounds[2];
        int lastX = bounds[3];
        int lastY = bounds[4];
        // Only the rows are put in order. Example: firstY 9 and lastY 3 become 3 and 9, giving a
        // height of 7. Columns are used as read, so firstX 2 and lastX 4 give a width of 3.
        if (lastY < firstY)
        {
            int swap = firstY;
            firstY = lastY;
            lastY = swap;
        }

        // References into another book yield null instead of a range.
        if (this.book.rgr().kmb(reference) != this.book.rgu())
        {
            return null;
        }

        int sheetIndex = this.book.rgr().kma(reference);
        if (sheetIndex < 0 || sheetIndex > this.book.Count)
        {
            return null;
        }

        Allocator allocator = this.book.rgm(sheetIndex).Context();
        CellRange6 range = allocator.CreateRange(firstX, firstY, lastX - firstX + 1, lastY - firstY + 1);
        // The range is named by the bare text for global names, or by the scope sheet's name, a
        // fixed separator and the text.
        if (this.index == 0)
        {
            range.SetRawName(this.text);
        }
        else
        {
            range.SetRawName(this.book.rgm(this.index - 1).SheetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + this.text);
        }

        return range;
    }

    internal void FillRange(int A_0, int A_1, int A_2)
    {
        // Writes the bytes to sheet A_0 at A_1, A_2 and then drops the cached text, so the next
        // Formula() call decodes data again.
        SerializerDispatch.WriteHeader(this.book.rgm(A_0), false, A_1, A_2, A_1, A_1, -1, -1, this.data);
        this.formula = null;
    }

    internal void FillRangeWith(int A_0, int A_1, int A_2)
    {
        SerializerDispatch.WriteBody(this.book.rgm(A_0), false, A_1, A_2, A_1, A_1, -1, -1, this.data);
        this.formula = null;
    }

    /// <summary>
    /// Returns null when data is null, holds only its 2-byte length, or ReadItems returns no items.
    /// Otherwise each item is cast to CellRange6, and an item of another type throws
    /// InvalidCastException.
    /// </summary>
    public CellRange6[] GetRanges
    {
        get
        {
            if (this.data == null)
            {
                return null;
            }

            if (this.data.Length <= 2)
            {
                return null;
            }

            ArrayList arrayList = SerializerDispatch.ReadItems(this.data, -1, -1, this.book, null);
            if (arrayList == null || arrayList.Count == 0)
            {
                return null;
            }

            CellRange6[] ranges = new CellRange6[arrayList.Count];
            for (int i = 0; i < arrayList.Count; i++)
            {
                ranges[i] = (CellRange6)arrayList[i];
            }

            return ranges;
        }
    }

    /// <summary>
    /// Tries GetRange first. The fallback runs only when the formula text starts with a fixed
    /// prefix and parses to a CellAnchor. Unlike GetRange, it neither reorders rows nor names the
    /// range, and it builds the range on the anchor's sheet.
    /// </summary>
    public CellRange6 ResolveRange
    {
        get
        {
            CellRange6 range = this.GetRange();
            if (range != null)
            {
                return range;
            }

            string formulaText = this.Formula();
            if (formulaText == null)
            {
                return range;
            }

            if (!formulaText.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
            {
                return range;
            }

            StorageProxy2 storage = new StorageProxy2(this.book.rgl());
            DocumentNode node = this.book.rhn().ParseFormulaFromReference(this, null);
            object entry = storage.ReadEntry(node, null);
            if (!(entry is CellAnchor))
            {
                return range;
            }

            CellAnchor anchor = (CellAnchor)entry;
            if (anchor.SheetIndex < 0)
            {
                return null;
            }

            if (anchor.SheetIndex > this.book.Count)
            {
                return null;
            }

            return new CellRange6(anchor.Range.FirstX, anchor.Range.FirstY,
                anchor.Range.LastX - anchor.Range.FirstX + 1,
                anchor.Range.LastY - anchor.Range.FirstY + 1, this.book.rgm(anchor.SheetIndex).Context());
        }
    }

    /// <summary>
    /// Clears both forms, so Formula() returns null until a new formula is set or loaded.
    /// </summary>
    internal void Reset()
    {
        this.data = null;
        this.formula = null;
    }
}
