using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

internal partial class BlipStoreEntry : EscherRecord
{
    internal BlipStoreEntry(Document doc)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtBSE, 2, doc)
    {
        header = new BlipStoreHeader();
    }

    protected override void Read(Stream reader)
    {
        header.Read(reader);
        if (GetRecordHeader().GetLength() <= 36)
        {
            return;
        }
        isLoaded = true;
        blipData = EscherRecordFactory.ReadRecord(reader, Owner) as BlipData;
    }

    protected override void Write(Stream writer)
    {
        int startPos = Convert.ToInt32(writer.Position);
        header.Write(writer);
        if (!isLoaded || blipData == null)
        {
            return;
        }
        header.Size = blipData.Write(writer);
        int endPos = Convert.ToInt32(writer.Position);
        writer.Position = startPos;
        header.Write(writer);
        writer.Position = endPos;
    }

    internal void LoadBlip(Stream stream)
    {
        long leftPos = stream.Position;
        stream.Position = header.DelayOffset;
        blipData = EscherRecordFactory.ReadRecord(stream, Owner) as BlipData;
        stream.Position = leftPos;
    }

    internal void ReadHeader(Stream stream)
    {
        header.DelayOffset = (int)stream.Position;
        header.Size = 0;
        if (blipData != null)
        {
            header.Size = blipData.Write(stream);
        }
    }

    internal void FillFromSource(BlipSource source)
    {
        BlipData blip;
        if (source.IsMetafile())
        {
            blip = new BlipDataWriter(source, Owner);
        }
        else
        {
            bool isPngOrBmp = IsPngOrBmp(source.GetFormat());
            blip = new BlipDataReader(source, isPngOrBmp, Owner);
        }
        GetRecordHeader().SetInstance((int)blip.GetBlipType());
        Header.BlipTypeWin32 = (int)blip.GetBlipType();
        Header.BlipTypeMacOS = (int)blip.GetBlipType();
        BlipStoreHeader storeHeader = Header;
        Guid uid = blip.GetUid();
        storeHeader.Uid = uid.ToByteArray();
        Header.Tag = 255;
        Header.RefCount = 1;
        BlipData = blip;
    }

    internal override EscherRecord Clone()
    {
        BlipStoreEntry entry = new BlipStoreEntry(Owner);
        entry.isLoaded = isLoaded;
        entry.header = header.Clone();
        if (blipData != null)
        {
            entry.blipData = (BlipData)blipData.Clone();
        }
        entry.SetRecordHeader(GetRecordHeader().Clone());
        entry.Owner = Owner;
        return entry;
    }

    private bool IsPngOrBmp(ImageFormat format)
    {
        return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp);
    }

    #region member properties

    /// <summary>
    /// Gets or sets blip for word "0xf007"
    /// </summary>
    internal BlipData BlipData
    {
        get
        {
            return blipData;
        }
        set
        {
            blipData = value;
        }
    }

    internal BlipStoreHeader Header
    {
        get
        {
            return header;
        }
    }

    internal bool IsLoaded
    {
        get
        {
            return isLoaded;
        }
        set
        {
            isLoaded = value;
        }
    }
    #endregion
}
