/*
 * Reads and writes a blip record laid out as a header, one or two 16-byte UIDs, a metafile header
 * and a raw payload. The header level, one of two accepted codes, decides whether the second UID
 * is present and how large the non-payload part counted by the header offset is. Writing emits the
 * header once as a placeholder, writes the body, then seeks back to rewrite it with the real
 * offset, so the stream must be seekable.
 */
using System;
using System.IO;

internal class EmfBlipRecord : BlipRecord
{
    private MetafileHeader properties;

    internal EmfBlipRecord()
    {
        Header(new RecordHeader());
        properties = new MetafileHeader();
    }

    internal MetafileHeader Properties()
    {
        return properties;
    }

    public static MatchCriteria CreateRecordHeader()
    {
        MatchCriteria criteria;
        criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.AddShortCode(980);
        criteria.AddShortCode(981);
        criteria.SetIntId(61466);
        return criteria;
    }

    protected override void Read(BinaryReader reader)
    {
        this.ReadHeader(reader);
        Header().ReadFrom(reader);
        PrimaryUid(reader.ReadBytes(16));
        if (IsValidType())
        {
            SecondaryUid(reader.ReadBytes(16));
        }
        Properties().ReadFrom(reader);
        // Payload length is the header offset minus the trailer size; with level 980 and offset
        // 1050 this reads 1000 bytes.
        this.Data(reader.ReadBytes((int)(Header().Offset() - GetTrailerSize())));
    }

    protected override void Write(BinaryWriter writer)
    {
        MatchCriteria criteria;
        long headerPosition;
        long dataStart;
        long dataEnd;
        criteria = CreateRecordHeader();
        criteria.SetShortCode(GetRecordInstance());
        Header(criteria.BuildEntry());
        headerPosition = writer.BaseStream.Position;
        Header().WriteTo(writer);
        if (PrimaryUid() != null)
        {
            writer.Write(PrimaryUid());
        }
        if (SecondaryUid() != null)
        {
            writer.Write(SecondaryUid());
        }
        Properties().WriteTo(writer);
        dataStart = writer.BaseStream.Position;
        writer.Write(Data());
        dataEnd = writer.BaseStream.Position;
        writer.BaseStream.Position = headerPosition;
        // The offset counts payload plus trailer, the inverse of Read; the next seek returns the
        // stream to the end of the payload.
        Header().Offset(dataEnd - dataStart + GetTrailerSize());
        Header().WriteTo(writer);
        writer.BaseStream.Position = dataEnd;
    }

    protected virtual short GetRecordInstance()
    {
        if (PrimaryUid() != null && SecondaryUid() != null)
        {
            return 981;
        }
        return 980;
    }

    protected virtual int GetTrailerSize()
    {
        if (Header().Level() == 980)
        {
            return 50;
        }
        // 66 is 50 plus the 16 bytes of the secondary UID, which is read only at level 981.
        return 66;
    }

    protected override bool IsValidType()
    {
        return (Header().Level() == 981);
    }

    protected override void ReadHeader(BinaryReader reader)
    {
        if (!(MatchCriteria.Matches(CreateRecordHeader(), reader)))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }
    }
}
