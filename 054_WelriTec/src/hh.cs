using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Formatting;

internal class SubDocumentList : ArrayList
{
    private readonly Stack subDocumentStack = new Stack();
    private readonly spr3363 strings = new spr3363();
    private readonly spr4717 annotations = new spr4717();
    private readonly spr2373 fields = new spr2373();
    private readonly spr3564 bookmarks = new spr3564();

    internal SubDocumentList()
    {
        for (int i = 0; i <= 6; i++)
        {
            Add(new SubDocumentEntry((SubDocumentType) i));
        }
    }

    internal void EnterSubDocument(SubDocumentType type)
    {
        SubDocumentEntry entry = GetSubDocument(type);
        subDocumentStack.Push(entry);
    }

    internal void LeaveSubDocument()
    {
        subDocumentStack.Pop();
    }

    internal void ComputeOffsets(int textStart)
    {
        UpdatePropertyOffsets();
        ComputeTextOffsets(textStart);
        CollectStrings();
        CollectAnnotations();
        CollectFields();
        CollectBookmarks();
    }

    private void UpdatePropertyOffsets()
    {
        int num = TotalLength();
        foreach (SubDocumentEntry entry in this)
        {
            entry.msi(num);
        }
    }

    private void ComputeTextOffsets(int position)
    {
        foreach (SubDocumentEntry entry in this)
        {
            entry.msi().OffsetEntries(position);
            entry.msk().OffsetEntries(position);
            position += entry.msq().Length * 2;
        }
    }

    private void CollectStrings()
    {
        int position = 0;
        foreach (SubDocumentEntry entry in this)
        {
            strings.aarh(entry.msm(), position);
            position += entry.msq().Length;
        }
    }

    private void CollectAnnotations()
    {
        int position = 0;
        foreach (SubDocumentEntry entry in this)
        {
            annotations.kro(entry.msn(), position);
            position += entry.msq().Length;
        }

        annotations.krp(TotalLength());
    }

    private void CollectFields()
    {
        int position = 0;
        foreach (SubDocumentEntry entry in this)
        {
            fields.vgl(entry.mso(), position);
            position += entry.msq().Length;
        }

        fields.vgl(TotalLength());
    }

    private void CollectBookmarks()
    {
        int position = 0;
        foreach (SubDocumentEntry entry in this)
        {
            bookmarks.aelq(entry.msp(), position);
            position += entry.msq().Length;
        }

        bookmarks.aelq(TotalLength());
    }

    internal void AppendText(string text)
    {
        CurrentEntry().msq().Append(text);
    }

    internal void AddFormatRange(int start, int end, StyleEntry2 style)
    {
        CurrentEntry().msk().eno(start, end, style);
    }

    internal void AddEntry(FieldDescriptor2 descriptor)
    {
        CurrentEntry().msl().enp(CurrentCp(), descriptor);
    }

    internal void AddStringAt(string text, int index)
    {
        CurrentEntry().msm().aarh(CurrentCp(), text, index);
    }

    internal void AddString(string text)
    {
        CurrentEntry().msm().aarh(CurrentCp(), text);
    }

    internal void AddField(CellInfo info)
    {
        CurrentEntry().mso().vgl(CurrentCp(), info);
    }

    internal void AddFieldEnd(CellInfo info)
    {
        CurrentEntry().mso().vgm(CurrentCp(), info);
    }

    internal void AddBookmark(ContainerElement element)
    {
        CurrentEntry().msp().aelq(CurrentCp(), element);
    }

    internal void AddProperty(RowSprmSet sprms)
    {
        CurrentEntry().msi().enp(CurrentCp(), sprms);
    }

    internal void FinishSubDocument()
    {
        CurrentEntry().msg();
    }

    internal void CloseSubDocument()
    {
        CurrentEntry().msh();
    }

    [SpecialName]
    internal int CurrentCp()
    {
        return CurrentEntry().msr();
    }

    [SpecialName]
    internal int TotalLength()
    {
        int num = 0;
        foreach (SubDocumentEntry entry in this)
        {
            num += entry.msq().Length;
        }

        return num;
    }

    [SpecialName]
    internal SubDocumentEntry GetSubDocument(SubDocumentType type)
    {
        return this[(int)type] as SubDocumentEntry;
    }

    [SpecialName]
    internal SubDocumentType CurrentSubDocumentType()
    {
        return CurrentEntry().msj();
    }

    [SpecialName]
    internal int CurrentSize()
    {
        return CurrentEntry().mss();
    }

    [SpecialName]
    internal spr3363 Strings()
    {
        return strings;
    }

    [SpecialName]
    internal spr4717 Annotations()
    {
        return annotations;
    }

    [SpecialName]
    internal spr2373 Fields()
    {
        return fields;
    }

    [SpecialName]
    internal spr3564 Bookmarks()
    {
        return bookmarks;
    }

    [SpecialName]
    private SubDocumentEntry CurrentEntry()
    {
        return subDocumentStack.Peek() as SubDocumentEntry;
    }
}

internal class ExtendedStringRecord
{
    private readonly byte[] rawData;
    private readonly string text;
    internal ExtendedStringRecord(BinaryReader reader, int encoding)
    {
        int num = reader.ReadInt16();
        int num2 = reader.ReadInt16();
        rawData = reader.ReadBytes(num);
        text = BitFieldHelper.oqy(reader, num2, encoding);
    }

    internal void WriteTo(BinaryWriter writer, int encoding)
    {
        writer.Write((short)rawData.Length);
        writer.Write((short)(System.Text.Encoding.GetEncoding(encoding).GetBytes(text).Length + 1));
        writer.Write(rawData);
        BitFieldHelper.oqu(writer, text, encoding, false);
    }

    [SpecialName]
    internal byte[] RawData()
    {
        return rawData;
    }

    [SpecialName]
    internal string Text()
    {
        return text;
    }
}

internal partial class FormattingSprmHandler : ISprmHandler
{
    private readonly ParagraphSprmBuffer sprmBuffer;
    private ParagraphFormat paragraphFormat;
    private MergeState mergeState;
    private RowFormat rowFormat;
    private IListContext listContext;
    private readonly ConverterOptions options;
    internal FormattingSprmHandler(BinaryReader reader, NameTable nameTable, NFibEnum fib, ConverterOptions options, IListContext listContext)
    {
        this.listContext = listContext;
        sprmBuffer = new ParagraphSprmBuffer(this, reader);
        ekp = new SprmParagraphReader(reader, nameTable, options);
        ekq = new TableRowWriter(reader, nameTable, fib, options);
        this.options = options;
    }

    internal void ApplyParagraph(RowSprmSet sprms, byte[] data, Document document)
    {
        paragraphFormat = new ParagraphFormat(document);
        mergeState = new MergeState();
        rowFormat = null;
        ekp.AssignParagraphFormat(paragraphFormat, mergeState);
        paragraphFormat.SetAttr(1000, sprms.ixi());
        sprmBuffer.mtf(sprms.gww());
        sprmBuffer.mtf(data);
        if (rowFormat != null)
        {
            ekq.rmw();
        }
        ekp.FlushBuffer();
    }

    [SpecialName]
    internal ParagraphFormat CurrentParagraphFormat()
    {
        return paragraphFormat;
    }

    [SpecialName]
    internal MergeState CurrentParagraphState()
    {
        return mergeState;
    }

    [SpecialName]
    internal RowFormat CurrentRowFormat()
    {
        return rowFormat;
    }

    bool ISprmHandler.Handle(SprmCode code, SprmType type, int operandLength, BinaryReader reader)
    {
        switch (type)
        {
            case SprmType.Pap:
                return ekp.ApplySprm(code, type, operandLength, reader);
            case SprmType.Tap:
                if (rowFormat == null)
                {
                    rowFormat = new RowFormat(listContext.aaqd());
                    rowFormat.SetAttr(4240, LayoutType.Fixed);
                    ekq.__n5feceb66ffc86f38d952786c(rowFormat, mergeState.priority);
                    ekq.__n5feceb66ffc86f38d952786c(rowFormat);
                }

                return ekq.__n5feceb66ffc86f38d952786c(code, type, operandLength, reader);
            default:
                return true;
        }
    }

    private void ReportWarning(WarningType warningType, string message)
    {
        if (options != null)
        {
            options.__n5feceb66ffc86f38d952786c(new WarningInfo(warningType, WarningSource.Doc, message));
        }
    }
}

#if WELRITEC_SIZEDITEMLIST_PLEX // the .doc PLC (n+1 CPs, then n items of itemSize bytes) again, over RecordWriterBase, declared nowhere: the built PLC base is RecordBase (DefaultRecord, EntryCollection); SizedItemList/IntegerItemList/ObjectItemList are named only by TripleRecordReader and TxidRecordList, out
internal class SizedItemList : RecordWriterBase, IRecordParser
{
    private const int OffsetSize = 4;
    private readonly int itemSize;
    internal SizedItemList(int itemSize)
    {
        this.itemSize = itemSize;
    }

    [SpecialName]
    internal int ByteSize()
    {
        return enm() * 4 + enn() * itemSize;
    }

    [SpecialName]
    internal int ItemSize()
    {
        return itemSize;
    }

    [SpecialName]
    internal int ComputeHeaderSize()
    {
        return itemSize + ((enn() != 0) ? 4 : 8);
    }

    internal void ReadFrom(BinaryReader reader, DataSection section)
    {
        reader.BaseStream.Position = section.mtt;
        Registry.aelm(reader, section.mtu, itemSize, this, GetType().Name);
    }

    protected virtual object ReadItem(BinaryReader reader)
    {
        switch (itemSize)
        {
            case 4:
                return reader.ReadInt32();
            case 0:
                return null;
            default:
                throw new InvalidOperationException(ColumnCollection.b("胀֯ױ", 0));
        }
    }

    void IRecordParser.__n5feceb66ffc86f38d952786c(BinaryReader reader, int offset, int index)
    {
        if (enm() == 0)
        {
            enk(offset);
        }

        enp(index, ReadItem(reader));
    }

    internal virtual int WriteEntries(BinaryWriter writer)
    {
        if (enn() == 0)
        {
            return 0;
        }

        for (int num = 0; num < enm(); num++)
        {
            writer.Write(env(num));
        }

        for (int num2 = 0; num2 < enn(); num2++)
        {
            if (enw(num2) == null)
            {
                continue;
            }

            if (enw(num2) is int)
            {
                writer.Write((int)enw(num2));
                continue;
            }

            if (!(enw(num2) is IBinarySerializable))
            {
                throw new InvalidOperationException(ColumnCollection.b("胀\u05ef\u05f1", 15));
            }

            IBinarySerializable item = (IBinarySerializable)enw(num2);
            item.WriteTo(writer);
        }

        return ByteSize();
    }

    internal void OffsetEntries(int offset)
    {
        for (int num = 0; num < enm(); num++)
        {
            enp(num, offset + env(num) * 2);
        }
    }
}

internal class IntegerItemList : SizedItemList
{
    private const int IntegerSize = 4;
    internal IntegerItemList()
        : base(4)
    {
    }

    internal int GetSectorOffset(int index)
    {
        return (int)enw(index) * 512;
    }

    protected override object ReadItem(BinaryReader reader)
    {
        return reader.ReadInt32();
    }
}

internal class ObjectItemList : SizedItemList
{
    internal ObjectItemList()
        : base(4)
    {
    }

    protected override object ReadItem(BinaryReader reader)
    {
        return new spr136(reader);
    }
}
#endif

internal abstract class RecordBase2
{
    internal int Length;
    internal int Start;
    protected RecordBase2()
    {
    }
}

internal class OffsetLengthRecord : RecordBase2, IBinarySerializable
{
    internal const int RecordSize = 8;
    internal OffsetLengthRecord()
    {
    }

    internal OffsetLengthRecord(BinaryReader reader)
    {
        SetStart(reader.ReadInt32());
        Length = reader.ReadInt32();
    }

    void IBinarySerializable.WriteTo(BinaryWriter writer)
    {
        writer.Write(GetStart());
        writer.Write(Length);
    }

    [SpecialName]
    internal int GetStart()
    {
        return Start;
    }

    [SpecialName]
    internal void SetStart(int value)
    {
        Start = value;
    }
}

internal abstract class CountedRecordBase
{
    private readonly int recordTag;
    [SpecialName]
    internal abstract bool IsValid();

    [SpecialName]
    internal abstract int ComputeSize();
    internal CountedRecordBase(int recordTag)
    {
        this.recordTag = recordTag;
    }

    [SpecialName]
    internal int RecordTag()
    {
        return recordTag;
    }
}
