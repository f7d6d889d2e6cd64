/*
 * Holds a blip store entry: its own RecordHeader plus an optional embedded blip record.
 * ReadContent reads that header and reads an inline blip only when the base header length is over
 * 36. WriteContent writes the header, writes the blip, then seeks back to rewrite the header with
 * the value WriteRecord returned. LoadBlip reads a blip from the stream offset kept in
 * header.ThirdOffset. FillFromSource builds the blip from image data and fills the header fields
 * from it.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

internal partial class BlipStoreEntry : EscherRecordBase2
{
    internal BlipStoreEntry(Document doc)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtBSE, 2, doc)
    {
        header = new RecordHeader();
    }

    protected override void ReadContent(Stream reader)
    {
        header.Read(reader);
        // With a length of 36 or less there is no inline blip, so isLoaded is not set and blipData
        // is left as it was.
        if (GetHeader().Length <= 36)
        {
            return;
        }
        isLoaded = true;
        blipData = EscherRecordFactory.ReadRecord(reader, ownerDocument) as EscherBlipRecord;
    }

    protected override void WriteContent(Stream writer)
    {
        // Convert.ToInt32 throws OverflowException if the stream position is past the int range.
        int startPos = Convert.ToInt32(writer.Position);
        header.Write(writer);
        // Without a loaded blip only the header is written, with whatever FirstOffset it already
        // holds.
        if (!isLoaded || blipData == null)
        {
            return;
        }
        header.FirstOffset = blipData.WriteRecord(writer);
        int endPos = Convert.ToInt32(writer.Position);
        // The stream must be seekable: the header is overwritten in place with the new
        // FirstOffset, then the position returns to the end so later writes follow the blip.
        writer.Position = startPos;
        header.Write(writer);
        writer.Position = endPos;
    }

    internal void LoadBlip(Stream stream)
    {
        // The caller's position is saved and restored, so reading the blip at ThirdOffset does not
        // disturb the surrounding read.
        long leftPos = stream.Position;
        stream.Position = header.ThirdOffset;
        blipData = EscherRecordFactory.ReadRecord(stream, ownerDocument) as EscherBlipRecord;
        stream.Position = leftPos;
    }

    internal void ReadHeader(Stream stream)
    {
        // Records where the blip starts, the offset LoadBlip later seeks to, then writes the blip
        // there; FirstOffset stays 0 when there is no blip.
        header.ThirdOffset = (int)stream.Position;
        header.FirstOffset = 0;
        if (blipData != null)
        {
            header.FirstOffset = blipData.WriteRecord(stream);
        }
    }

    internal void FillFromSource(ImageData source)
    {
        EscherBlipRecord blip;
        if (source.IsMetafile())
        {
            blip = new BlipShape(source, ownerDocument);
        }
        else
        {
            bool isPngOrBmp = IsPngOrBmp(source.GetImageFormat());
            blip = new BlipImage(source, isPngOrBmp, ownerDocument);
        }
        // The one blip type value goes into the base header's Instance and into both version
        // fields of this entry's header.
        GetHeader().Instance = (int)blip.GetBlipType();
        Header.MajorVersion = (int)blip.GetBlipType();
        Header.MinorVersion = (int)blip.GetBlipType();
        RecordHeader storeHeader = Header;
        Guid uid = blip.GetPrimaryGuid();
        // The signature is the 16 bytes of the blip's primary GUID.
        storeHeader.Signature = uid.ToByteArray();
        Header.ItemCount = 255;
        Header.SecondOffset = 1;
        BlipData = blip;
    }

    internal override EscherRecordBase2 CloneRecord()
    {
        BlipStoreEntry entry = new BlipStoreEntry(ownerDocument);
        entry.isLoaded = isLoaded;
        entry.header = header.Clone();
        if (blipData != null)
        {
            entry.blipData = (EscherBlipRecord)blipData.CloneRecord();
        }
        // The entry's own header and the base header are cloned separately, and the blip is cloned
        // through CloneRecord, so the copy shares neither header with the original.
        entry.SetHeader(GetHeader().Clone());
        entry.ownerDocument = ownerDocument;
        return entry;
    }

    private bool IsPngOrBmp(System.Drawing.Imaging.ImageFormat format)
    {
        // A null format throws NullReferenceException here.
        return format.Equals(System.Drawing.Imaging.ImageFormat.Png) || format.Equals(System.Drawing.Imaging.ImageFormat.Bmp);
    }

    #region member properties

    /// <summary>
    /// Gets or sets blip for word "0xf007"
    /// </summary>
    internal EscherBlipRecord BlipData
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

    internal RecordHeader Header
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
