/*
 * Reads and writes a sequence of binary records through a ChunkedStream, and builds formula tokens
 * from code bytes or function names. SheetStream owns one ExportSession and one RecordList2.
 * ReadRecords empties both, then reads fixed-size headers and sends each record either into the
 * session or into a new WorkbookSerializer that is appended to the list. WriteRecords first
 * recomputes sheet offsets, then writes the session followed by the list. RecordGroup writes its
 * own header followed by its children, and FormulaTokenFactory maps token codes or registry
 * entries (FormulaTokenData) to concrete token classes.
 */
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.ResourceMgr;
using Spire.DataExport.XLS;
using Spire.DataExport.XLS.Formula;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
/// <summary>
/// Ties a Workbook to the session and record list it creates in its constructor; both are built
/// with this instance, so they can reach back to it.
/// </summary>
class SheetStream
{

    private Workbook workbook;

    private ExportSession session;

    private RecordList2 records;

    /// <summary>
    /// Gives each sheet in the session a running offset. The first offset is the session's
    /// TotalCount, and each later one adds the TotalCount of the list entry at the same index.
    /// Example: TotalCount 100 and entries of 40 and 60 give sheet 0 offset 100 and sheet 1 offset
    /// 140.
    /// </summary>
    private void UpdateOffsets()
    {
        int messageKey = 5;
        this.Pipeline().ImageTable().Update();
        int offset = this.Pipeline().TotalCount();
        // Sheets and list entries are paired by index, so unequal counts stop the method with a
        // resource-backed exception before any offset is changed.
        if (this.Pipeline().Sheets().Count() != this.Buffer().Count())
        {
            throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageKey)));
        }
        for (int index = 0; index < this.Pipeline().Sheets().Count(); index++)
        {
            this.Pipeline().Sheets().GetItem(index).SetOffset(offset);
            offset += this.Buffer().GetItem(index).TotalCount();
        }
    }

    public SheetStream(Workbook workbook)
    {
        this.workbook = workbook;
        this.session = new ExportSession(this);
        this.records = new RecordList2(this);
    }

    /// <summary>
    /// Rebuilds the session and list from the start of the stream. It reads one header at a time
    /// and stops on a short read or on header code 10 or 0. A record with any other code than 2057
    /// throws. The sheet type then decides what happens: 5 is read into the session, 16 becomes a
    /// new serializer in the list, 32 is passed over, and anything else throws.
    /// </summary>
    public void ReadRecords(ChunkedStream stream)
    {
        int messageKey = 8;
        RecordHeader header;
        // Gives the header defined values before RecordHeader.Read fills it through the ref
        // parameter.
        header.Code = 0;
        header.Length = 0;
        byte[] buffer = new byte[RecordHeader.Size()];
        DataRecord record = null;
        WorkbookSerializer sheet = null;
        // Clears earlier content, so calling this twice does not duplicate records.
        this.records.Clear();
        this.session.ReleaseAll();
        stream.Seek(0L, SeekOrigin.Begin);
        // Ends at end of stream, or whenever fewer bytes than a full header come back.
        while (stream.ReadChunk(buffer, buffer.Length) == buffer.Length)
        {
            RecordHeader.Read(buffer, ref header);
            if (header.Code == 10)
            {
                break;
            }
            if (header.Code == 0)
            {
                break;
            }
            // The record is created from the stream before its code is checked, so a record with
            // the wrong code is still consumed before the exception.
            record = BiffUtility.CreateRecord(this.session, stream, header);
            if (header.Code != 2057)
            {
                throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageKey)));
            }
            // The as-cast gives null when the created record is not an ExportWriter2, and the
            // SheetType call then throws.
            ushort sheetType = (record as ExportWriter2).SheetType();
            if (sheetType == 5)
            {
                this.session.Read(stream, record as ExportWriter2);
            }
            else if (sheetType == 16)
            {
                sheet = new WorkbookSerializer(this);
                sheet.Read(stream, record as ExportWriter2);
                // Serializers are appended in stream order, which is the index order that
                // UpdateOffsets pairs with the session's sheets.
                this.records.AppendItem(sheet);
            }
            else if (sheetType != 32)
            {
                throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageKey)));
            }
        }
        // Runs after the loop whichever way it ended, including the break on code 10 or 0; it does
        // not run when an exception leaves the method.
        this.session.ImageLoader().Finish();
    }

    /// <summary>
    /// Offsets are recomputed before anything is written, so they reflect the current list sizes.
    /// The session comes first and the list follows, in the same order UpdateOffsets adds up
    /// totals.
    /// </summary>
    public void WriteRecords(ChunkedStream stream)
    {
        this.UpdateOffsets();
        this.session.Write(stream);
        this.records.WriteAll(stream);
    }

    /// <summary>
    /// Empties the session and the list without touching the workbook reference.
    /// </summary>
    public void Reset()
    {
        this.session.ReleaseAll();
        this.records.Clear();
    }

    public Workbook Workbook()
    {
        return this.workbook;
    }

    public ExportSession Pipeline()
    {
        return this.session;
    }

    public RecordList2 Buffer()
    {
        return this.records;
    }
}
/// <summary>
/// Holds UShortPairRecord items in an ArrayList. Add returns the new item's index, and InsertAt
/// shifts later items up by one.
/// </summary>
class RecordCollection2 : IEnumerable
{

    private ArrayList items = new ArrayList();

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public int Add(UShortPairRecord record)
    {
        return this.items.Add(record);
    }

    public void InsertAt(int index, UShortPairRecord record)
    {
        this.items.Insert(index, record);
    }

    public UShortPairRecord this[int index]
    {
        get
        {
            // The as-cast yields null for an entry that is not a UShortPairRecord; through this
            // API only such records or null can be stored.
            return this.items[index] as UShortPairRecord;
        }
        set
        {
            this.items[index] = value;
        }
    }
}
/// <summary>
/// A record that writes its header with the stored sheet index and then writes each child in list
/// order.
/// </summary>
class RecordGroup : Record
{

    private ushort sheetIndex;

    private int offset;

    private RecordList children = new RecordList();

    public ushort SheetIndex()
    {
        return this.sheetIndex;
    }

    public void SetSheetIndex(ushort value)
    {
        this.sheetIndex = value;
    }

    public int Offset()
    {
        return this.offset;
    }

    public void SetOffset(int value)
    {
        this.offset = value;
    }

    public RecordList Children()
    {
        return this.children;
    }

    public RecordGroup(ushort sheetIndex, ushort tag, ushort flags) : base(tag, flags)
    {
        this.sheetIndex = sheetIndex;
    }

    public override void Write(ChunkedStream stream)
    {
        // The length field is the payload size plus the stored offset. For example, payload 20 and
        // offset 100 write 120.
        BiffUtility.WriteRecord(this.sheetIndex, this.Tag(), this.Flags(), this.PayloadSize() + this.offset, stream);
        foreach (Record child in this.children)
        {
            child.Write(stream);
        }
    }

    /// <summary>
    /// Writes the same layout as the stream overload, but into a byte array, advancing position
    /// past the header and every child.
    /// </summary>
    public override void Write(byte[] buffer, ref int position)
    {
        BiffUtility.WriteRecordToBuffer(this.sheetIndex, this.Tag(), this.Flags(), this.PayloadSize() + this.offset, buffer, ref position);
        foreach (Record child in this.children)
        {
            child.Write(buffer, ref position);
        }
    }

    /// <summary>
    /// Sums the RecordHeader2 size and each child's size. The stored offset is not counted; it
    /// changes only the value written in the length field. The unsafe modifier is what lets sizeof
    /// be applied to that struct.
    /// </summary>
    public override unsafe int GetSize()
    {
        int size = sizeof(RecordHeader2);
        foreach (Record child in this.children)
        {
            size += child.GetSize();
        }
        return size;
    }
}
/// <summary>
/// RecordKindOne through RecordKindSix add nothing to DataRecord beyond their type, which lets
/// callers tell the record kinds apart.
/// </summary>
class RecordKindOne : DataRecord
{

    public RecordKindOne(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindTwo : DataRecord
{

    public RecordKindTwo(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindThree : DataRecord
{

    public RecordKindThree(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindFour : DataRecord
{

    public RecordKindFour(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindFive : DataRecord
{

    public RecordKindFive(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindSix : DataRecord
{

    public RecordKindSix(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class RecordKindSeven : DataRecord
{

    /// <summary>
    /// Builds a SearchKey over this record starting at index 0 and returns its text. The record and
    /// index are passed by ref into local copies, so any changes the SearchKey makes to them are
    /// discarded.
    /// </summary>
    public string Description()
    {
        DataRecord record = this;
        int index = 0;
        SearchKey searchKey = new SearchKey(true, ref record, ref index);
        return searchKey.GetText();
    }

    public RecordKindSeven(ExportSessionBase session, ushort tag, ushort flags, byte[] data) : base(session, tag, flags, data)
    {
    }
}
class NamedFormulaToken : CellReferenceToken
{

    /// <summary>
    /// Returns the same resource-derived text for every instance, whatever code it was built with.
    /// </summary>
    public override string ToFormulaString()
    {
        int messageKey = 18;
        return HyperlinksCollectionEditor.b("", messageKey);
    }

    public NamedFormulaToken(FormulaTokenCode code) : base(code)
    {
    }
}
/// <summary>
/// An operand token with code Missing and size 1 that adds no text to a rendered formula.
/// </summary>
class EmptyOperandToken : FormulaTokenBase
{

    public override string ToFormulaString()
    {
        return string.Empty;
    }

    public EmptyOperandToken() : base(FormulaTokenCode.Missing, 1, FormulaTokenType.Operand)
    {
    }
}
sealed class FormulaTokenFactory
{

    /// <summary>
    /// The byte at offset selects the token class, and parsing starts at the following byte.
    /// Unknown codes throw from CreateToken before any parsing.
    /// </summary>
    public static FormulaTokenBase ReadToken(WorkSheet sheet, byte[] data, int offset)
    {
        byte code = data[offset];
        FormulaTokenBase token = FormulaTokenFactory.CreateToken(sheet, code);
        token.Parse(data, offset + 1);
        return token;
    }

    /// <summary>
    /// Looks the function name up in TokenRegistry. Without a sub-code it builds an
    /// argument-counted token that carries both the name and the count. With a sub-code it builds a
    /// FunctionToken that carries only the name. Classes other than the three handled leave result
    /// null, so SetArguments then throws.
    /// </summary>
    public static FormulaTokenBase CreateToken(string name, FormulaTokenClass tokenClass, byte argumentCount)
    {
        FormulaTokenBase result = null;
        if (!TokenRegistry.Instance().Find(name).HasSubCode())
        {
            switch (tokenClass)
            {
                case FormulaTokenClass.Reference:
                    result = new IArgumentCounted(FormulaTokenCode.FuncVar1);
                    break;

                case FormulaTokenClass.Variable:
                    result = new IArgumentCounted(FormulaTokenCode.FuncVar2);
                    break;

                case FormulaTokenClass.Array:
                    result = new IArgumentCounted(FormulaTokenCode.FuncVar3);
                    break;
            }
            result.SetArguments(new object[] { name, argumentCount });
        }
        else
        {
            switch (tokenClass)
            {
                case FormulaTokenClass.Reference:
                    result = new FunctionToken(FormulaTokenCode.Func1);
                    break;

                case FormulaTokenClass.Variable:
                    result = new FunctionToken(FormulaTokenCode.Func2);
                    break;

                case FormulaTokenClass.Array:
                    result = new FunctionToken(FormulaTokenCode.Func3);
                    break;
            }
            result.SetArguments(new object[] { name });
        }
        return result;
    }

    public static FormulaTokenBase CreateToken(WorkSheet sheet, FormulaTokenCode code)
    {
        int messageKey = 17;
        FormulaTokenBase result = null;
        // Related codes come in groups spaced 32 apart (for example 36, 68 and 100 all become
        // CellReferenceToken), so each group shares one token class.
        switch ((byte)code)
        {
            case 1:
            case 2:
            case 25:
                result = new BoolToken(code);
                break;

            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                result = new IntegerToken(code);
                break;

            case 18:
            case 19:
            case 20:
            case 21:
                result = new UnaryOperatorToken(code);
                break;

            case 22:
                result = new EmptyOperandToken();
                break;

            case 23:
                result = new StringToken();
                break;

            case 28:
                result = new ErrorCodeToken();
                break;

            case 29:
                result = new BooleanFormulaToken();
                break;

            case 30:
                result = new EndOfTokens();
                break;

            case 31:
                result = new MissingArgToken();
                break;

            case 32:
            case 64:
            case 96:
                result = new ExternSheetOperand(code);
                break;

            case 33:
            case 65:
            case 97:
                result = new FunctionToken(code);
                break;

            case 34:
            case 66:
            case 98:
                result = new IArgumentCounted(code);
                break;

            case 36:
            case 68:
            case 100:
                result = new CellReferenceToken(code);
                break;

            case 37:
            case 69:
            case 101:
                result = new ReferenceToken(code);
                break;

            case 42:
            case 74:
            case 106:
                result = new NamedFormulaToken(code);
                break;

            case 58:
            case 90:
                result = new Ref3dFormulaToken(sheet, code);
                break;

            case 59:
            case 91:
                result = new Area3dToken(sheet, code);
                break;

            case 60:
            case 92:
                result = new ReferenceErrorToken(code);
                break;

            case 61:
            case 93:
                result = new NoValueToken(code);
                break;

            // Any code not listed throws an ArgumentException whose resource message is formatted
            // with the code.
            default:
                throw new ArgumentException(string.Format(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", messageKey)), code));
        }
        return result;
    }

    /// <summary>
    /// Converts the raw byte to the enum and uses the same switch, so the byte and enum overloads
    /// accept the same codes.
    /// </summary>
    public static FormulaTokenBase CreateToken(WorkSheet sheet, byte code)
    {
        return FormulaTokenFactory.CreateToken(sheet, (FormulaTokenCode)code);
    }

    public FormulaTokenFactory()
    {
    }
}
/// <summary>
/// An immutable registry entry holding a function's position, text, code, class and optional
/// sub-code.
/// </summary>
class FormulaTokenData
{

    /// <summary>
    /// Sentinel meaning "no sub-code"; the four-argument constructor stores it, and HasSubCode
    /// compares against it.
    /// </summary>
    public const byte NoSubCode = 255;

    private ushort position;

    private byte subCode = NoSubCode;

    private string text;

    private FormulaTokenCode code;

    private FormulaTokenClass tokenClass;

    public FormulaTokenCode Code()
    {
        return this.code;
    }

    public FormulaTokenClass TokenClass()
    {
        return this.tokenClass;
    }

    public ushort Position()
    {
        return this.position;
    }

    public byte SubCode()
    {
        return this.subCode;
    }

    public string Text()
    {
        return this.text;
    }

    public bool HasSubCode()
    {
        return this.SubCode() != NoSubCode;
    }

    public FormulaTokenData(ushort position, string text, FormulaTokenCode code, FormulaTokenClass tokenClass) : this(position, text, code, tokenClass, NoSubCode)
    {
    }

    public FormulaTokenData(ushort position, string text, FormulaTokenCode code, FormulaTokenClass tokenClass, byte subCode)
    {
        this.position = position;
        this.text = text;
        this.code = code;
        this.tokenClass = tokenClass;
        this.subCode = subCode;
    }
}
