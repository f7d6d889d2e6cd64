using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

#region ShapeDataAdapter
#if WELRITEC_UNUSED_ADAPTER // ShapeDataAdapter: the 4104 name / 4102 data accessors over a PropertyBag, the same as DocumentPropertyAdapter (WelriTec.5.cs, #if'd out too); its interface IBlobEntry is declared nowhere, PropertyBag has no GetValue/SetValue/Remove(int), ChainReader is declared nowhere; named by no file
internal class ShapeDataAdapter : IBlobEntry
{
    private readonly PropertyBag properties;

    internal ShapeDataAdapter(PropertyBag bag)
    {
        properties = bag;
    }

    string IBlobEntry.Name
    {
        get
        {
            return (string)properties.GetValue(4104);
        }
        set
        {
            ChainReader.CheckArgument(value, BookmarkStart.b("", 18));

            properties.SetValue(4104, value);
        }
    }

    byte[] IBlobEntry.Data
    {
        get
        {
            return (byte[])properties.GetValue(4102);
        }
        set
        {
            if (value == null || value.Length == 0)
            {
                properties.Remove(4102);
                return;
            }

            properties.SetValue(4102, value);
        }
    }
}
#endif
#endregion

#region PictureStreamProvider
internal class PictureStreamProvider : IPictureStreamProvider
{
    private readonly PictureStore store;

    internal PictureStreamProvider(PictureStore sink)
    {
        store = sink;
    }

    public Stream GetStream(BlipDescriptor blipDes)
    {
        return store.GetEntries().GetEntry(PictureStore.ToIndex(blipDes.GetReference())).OpenStream();
    }
}
#endregion

#region BlockStreamWriter
internal abstract class BlockStreamWriter
{
    internal BlockBuilder builder;
    protected abstract BlockBuilder CreateBuilder();
    internal ArrayList blocks = new ArrayList();

    internal BlockStreamWriter()
    {
        builder = CreateBuilder();
    }

    internal void WriteBlock(int uidPart1, int uidPart2, BlipContext context)
    {
        if (builder.TryAdd(uidPart1, uidPart2, context))
        {
            return;
        }

        FlushBuilder();
        builder = CreateBuilder();

        if (!builder.TryAdd(uidPart1, uidPart2, context))
        {
            throw new InvalidOperationException(BookmarkStart.b("", 4));
        }
    }

    internal PictureBlockSet Serialize(Stream stream)
    {
        FlushBuilder();
        PictureBlockSet result = new PictureBlockSet(4);

        for (int i = 0; i < blocks.Count; i++)
        {
            BlockEntry entry = blocks[i] as BlockEntry;
            int sector = (int)stream.Position / 512;
            stream.Write(entry.GetData(), 0, entry.GetData().Length);
            result.Add(entry.GetId().GetFirstPart(), entry.GetId().GetSecondPart(), new SectorOffset(sector));
        }

        return result;
    }

    private void FlushBuilder()
    {
        BlockEntry blip = builder.Build();
        blocks.Add(blip);
        builder = null;
    }
}
#endregion

#region UidBlipRecord
#if WELRITEC_UNUSED_UIDBLIPRECORD // UidBlipRecord: the blip base of the EscherRecordBase island (MetafileBlip/BitmapBlip over EscherRecordBase, made only by ShapeRecordReader, all out); named by no built file: the .doc drawing path reads blips as BlipData/LinkedImage/BlipImageRecord
/// <summary>
/// Base class of blip records, which have a uid in common.
/// </summary>
internal abstract class UidBlipRecord : EscherRecordBase
{
    protected const int UidSize = 16;

    private const int BlipRecordTypeBase = 0xF018;

    internal abstract byte[] ImageData { get; }

    internal abstract WelriTec.Fields.Shape.PresetTexture Texture { get; }

    private Guid uid = Guid.Empty;
    private Guid secondaryUid = Guid.Empty;

    internal UidBlipRecord() { }

    internal UidBlipRecord(Guid value)
    {
        uid = value;
    }

    /// <summary>
    /// gets the uid of the blip
    /// </summary>
    internal Guid Uid
    {
        get
        {
            return uid;
        }
    }

    internal BlipImageType BlipType
    {
        get
        {
            return ToBlipType(Header.RecordType());
        }
        set
        {
            Header.RecordType(ToRecordType(value));
            Header.Instance((int)ToBlipInstance(value));
        }
    }

    private static BlipImageType ToBlipType(ControlCode2 recordType)
    {
        return (BlipImageType)((int)recordType - BlipRecordTypeBase);
    }

    private static ControlCode2 ToRecordType(BlipImageType imageType)
    {
        return (ControlCode2)((int)imageType + BlipRecordTypeBase);
    }

    private static ListLevelKind ToBlipInstance(BlipImageType imageType)
    {
        switch (imageType)
        {
            case BlipImageType.Emf:
                return ListLevelKind.Emf;
            case BlipImageType.Wmf:
                return ListLevelKind.Wmf;
            case BlipImageType.Pict:
                return ListLevelKind.Pict;
            case BlipImageType.Jpeg:
                return ListLevelKind.Jpeg;
            case BlipImageType.Png:
                return ListLevelKind.Png;
            case BlipImageType.Bmp:
                return ListLevelKind.Bmp;
        }

        throw new InvalidOperationException(BookmarkStart.b("", 2));
    }

    protected void ReadUids(BinaryReader reader)
    {
        uid = ReadGuid(reader);

        if ((Header.Instance() & 0x0001) == 0x0000)
        {
            return;
        }

        secondaryUid = ReadGuid(reader);
    }

    protected void WriteUids(BinaryWriter writer)
    {
        writer.Write(uid.ToByteArray());

        if ((Header.Instance() & 0x0001) == 0x0000)
        {
            return;
        }

        writer.Write(secondaryUid.ToByteArray());
    }

    private static Guid ReadGuid(BinaryReader reader)
    {
        return new Guid(reader.ReadBytes(16));
    }
}
#endif
#endregion

#region OfficeMathParagraph
/// <summary>
/// Represents the OfficeMath paragraph object in a document.
/// </summary>
internal class OfficeMathParagraph : MathObjectBase
{
    /// <summary>
    /// Verify whether the specific node is OfficeMath object.
    /// </summary>
    /// <param name="node">The DocumentObject node.</param>
    /// <returns>Is OfficeMath?</returns>
    internal override bool IsOMathObject(DocumentObject node)
    {
        if (node.DocumentObjectType == DocumentObjectType.OfficeMath)
            return ((MathElement)node).GetMathObject().ObjectType == WelriTec.Fields.Caculation.MathObjectType.OMath;

        return false;
    }

    internal override WelriTec.Fields.Caculation.MathObjectType ObjectType
    {
        get
        {
            return WelriTec.Fields.Caculation.MathObjectType.OMathPara;
        }
    }

    /// <summary>
    /// Gets or set the MathJustification of the paragraph which contains OfficeMath object.
    /// </summary>
    internal WelriTec.Fields.Caculation.MathJustification Justification
    {
        get
        {
            return (WelriTec.Fields.Caculation.MathJustification)GetAttr(15010);
        }
        set
        {
            SetAttr(15010, value, value != WelriTec.Fields.Caculation.MathJustification.CenterGroup);
        }
    }
}
#endregion

#region RecordEntryList
#if WELRITEC_UNUSED_RECORDENTRYLIST // RecordEntryList: the 0xFFFF/Int32-count list of reader-built records (Write(writer, index)), a repeat of SectionTable (Spire.cs); its element is no built RecordEntry (the 054 RecordEntry.cs ByteBlock has neither member; the shape is StructuredTagRecord's, out), its StreamRange is DataSection; named by no file
internal class RecordEntryList : IEnumerable
{
    private readonly ArrayList entries = new ArrayList();

    internal void Read(BinaryReader reader, StreamRange range)
    {
        if (range.Length == 0)
        {
            return;
        }

        reader.BaseStream.Position = range.Offset;

        reader.ReadUInt16();
        int count = reader.ReadInt32();
        reader.ReadInt16();

        long end = (long)range.Offset + range.Length;

        for (int i = 0; i < count && reader.BaseStream.Position < end; i++)
        {
            entries.Add(new RecordEntry(reader));
        }
    }

    internal StreamRange Write(BinaryWriter writer)
    {
        int index = 1;
        int start = (int)writer.BaseStream.Position;
        writer.Write((ushort)0xffff);
        writer.Write(entries.Count);
        writer.Write((ushort)0);

        foreach (RecordEntry entry in entries)
        {
            entry.Write(writer, index++);
        }

        return new StreamRange(start, (int)(writer.BaseStream.Position - start));
    }

    public RecordEntry this[int index]
    {
        get
        {
            return (RecordEntry)entries[index];
        }
    }

    internal void Add(RecordEntry entry)
    {
        entries.Add(entry);
    }

    public IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    internal int Count
    {
        get
        {
            return entries.Count;
        }
    }
}
#endif
#endregion

#region CaseInsensitiveList
internal class CaseInsensitiveList : List<string>
{
    public bool ContainsIgnoringCase(string value, bool removeToken)
    {
        foreach (string item in this)
        {
            string candidate = removeToken
                ? item.ToLower().Replace(BookmarkStart.b("", 7), string.Empty)
                : item.ToLower();

            if (string.Equals(value, candidate))
            {
                return true;
            }
        }

        return false;
    }
}
#endregion
