/*
 * Keeps picture-store entries and the drawing-group counters for Escher drawing data.
 * BlipStoreEntry pairs a BlipStoreInfo block with an optional BlipRecord. If the record is longer
 * than the info block, the blip is read right after it. Otherwise ReadBlip fetches the blip later
 * from the offset stored in the info. On write, the info block is written first and then rewritten
 * once the blip's real size is known. DrawingGroup reads and writes the drawing counters and a
 * table of BlipStoreItem entries; the count stored on disk is one more than the list length.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WelriTec.Core.Escher;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BlipStoreEntry : EscherRecord
{
    /// <summary>
    /// Written before any blip, so it must hold the blip's Size and Offset.
    /// </summary>
    private BlipStoreInfo opt;
    /// <summary>
    /// Blip data; null until it is read, set or cloned.
    /// </summary>
    private BlipRecord blip;
    /// <summary>
    /// Set only when the blip is stored inline; WriteContent writes the blip only when this is
    /// true.
    /// </summary>
    private bool blipInStorage;

    #region Public Methods
    internal BlipStoreEntry()
        : base(MSOFBT.msofbtBSE, 2)
    {
        opt = new BlipStoreInfo();
    }
    #endregion

    #region Protected Methods
    protected override void ReadContent(Stream stream)
    {
        opt.ReadOptions(stream);

        // Content longer than 36 bytes is taken to hold a blip record right after the info block.
        // Otherwise the blip stays null until ReadBlip is called.
        if (Header.Length > 36)
        {
            blipInStorage = true;
            blip = RecordHeader.ReadRecord(stream) as BlipRecord;
        }
    }

    protected override void WriteContent(Stream stream)
    {
        // Saved so the info block can be written again at this spot once the blip's size is known.
        Int32 blipStartPos = Convert.ToInt32(stream.Position);

        opt.WriteOptions(stream);

        if (blipInStorage && blip != null)
        {
            // WriteBlip returns the byte count. For example, a 1000-byte blip sets Size to 1000,
            // which the first info write could not know.
            opt.Size = blip.WriteBlip(stream);
            // Despite its name, this is the stream position after the blip, restored so later
            // records follow it.
            Int32 recordsSize = Convert.ToInt32(stream.Position);

            stream.Position = blipStartPos;
            opt.WriteOptions(stream);
            stream.Position = recordsSize;
        }
    }

    #endregion

    #region Internal Methods


    internal void ReadBlip(Stream stream)
    {
        // Restored afterwards so the caller can keep reading records in order after this entry.
        Int64 streamPos = stream.Position;

        // opt.Offset must point at a blip record in this stream. If what is read there is not a
        // BlipRecord, blip becomes null.
        stream.Position = opt.Offset;
        blip = RecordHeader.ReadRecord(stream) as BlipRecord;
        stream.Position = streamPos;
    }

    internal void ReadBlipInfo(Stream stream)
    {
        // Writes the blip at the current position and records where it went and how long it is.
        // With no blip, Size stays 0.
        opt.Offset = (int)stream.Position;
        opt.Size = 0;

        if (blip != null)
        {
            opt.Size = blip.WriteBlip(stream);
        }
    }

    internal void SetImage(Image blipImage, byte[] imageData)
    {
        BlipRecord blipRecord;
        // EMF and WMF images become MetafileBlip. PNG and BMP go to the factory with adjustSize
        // set, and any other format with it cleared.
        if (IsMetaFile(blipImage.RawFormat))
        {
            blipRecord = new MetafileBlip(imageData, blipImage as Metafile);
        }
        else
        {
            bool adjustSize = IsWindowDrawObject(blipImage.RawFormat);
            blipRecord = BlipFactory.CreateBlip(imageData, adjustSize);
        }

        // The blip type goes into the header instance and both platform type fields, so all three
        // always match.
        Header.Instance = (int)blipRecord.BlipType;
        Info.Win32BlipType = (int)blipRecord.BlipType;
        Info.MacBlipType = (int)blipRecord.BlipType;
        BlipStoreInfo info = Info;
        Guid uid = blipRecord.Uid;
        // Uid bytes come from the blip's Guid; Tag is fixed at 255 and the entry starts with one
        // reference. BlipLoaded is left unchanged here.
        info.Uid = uid.ToByteArray();
        Info.Tag = 255;
        Info.ReferenceCount = 1;
        Blip = blipRecord;
    }

    #endregion

    #region Properties Internal

    internal BlipRecord Blip
    {
        get { return blip; }
        set { blip = value; }
    }

    internal BlipStoreInfo Info
    {
        get { return opt; }
    }

    internal Boolean BlipLoaded
    {
        get { return blipInStorage; }
        set { blipInStorage = value; }
    }
    #endregion

    #region Overriden methods

    internal override EscherRecord Clone()
    {
        // Deep copy: the info block, the blip and the header are all cloned, so changes to the
        // copy do not reach this entry.
        BlipStoreEntry copyRec = new BlipStoreEntry();
        copyRec.blipInStorage = blipInStorage;
        copyRec.opt = opt.Clone();

        if (blip != null)
        {
            copyRec.blip = (BlipRecord)blip.Clone();
        }

        copyRec.Header = Header.Clone();
        return copyRec;
    }

    #endregion

    #region Private methods

    private bool IsMetaFile(ImageFormat format)
    {
        return format.Equals(ImageFormat.Emf) || format.Equals(ImageFormat.Wmf);
    }

    private bool IsWindowDrawObject(ImageFormat format)
    {
        return format.Equals(ImageFormat.Png) || format.Equals(ImageFormat.Bmp);
    }
    #endregion
}

/// <summary>
/// This record contains information about the drawing group.
/// </summary>
internal class DrawingGroup : EscherRecord
{
    private Int32 shapeIdMax;
    private Int32 drawingCount;
    private Int32 clusterCount;
    /// <summary>
    /// Cluster table entries; on disk their count is stored as Count + 1.
    /// </summary>
    private List<BlipStoreItem> drawingsSaved;

    #region Internal Properties

    internal Int32 ClusterCount
    {
        get { return clusterCount; }
        set { clusterCount = value; }

    }

    internal List<BlipStoreItem> BlipStoreEntries
    {
        get
        {
            return drawingsSaved;
        }
    }

    internal Int32 DrawingCount
    {
        get { return drawingCount; }
        set { drawingCount = value; }
    }

    internal Int32 ShapeIdMax
    {
        get { return shapeIdMax; }
        set { shapeIdMax = value; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// initialize an instance of the DrawingGroup
    /// </summary>
    internal DrawingGroup()
        : base(MSOFBT.msofbtDgg, 0)
    {
        drawingsSaved = new List<BlipStoreItem>();
        // A new group starts with one drawing.
        drawingCount = 1;
    }
    #endregion

    protected override void ReadContent(Stream stream)
    {
        shapeIdMax = RecordIo.ReadInt32(stream);
        // Stored value minus one. For example, a stored 3 reads two BlipStoreItem entries; a
        // stored 0 or 1 reads none.
        Int32 clusterTableLength = RecordIo.ReadInt32(stream) - 1;
        drawingCount = RecordIo.ReadInt32(stream);
        clusterCount = RecordIo.ReadInt32(stream);

        for (Int32 i = 0; i < clusterTableLength; i++)
        {
            drawingsSaved.Add(new BlipStoreItem(stream));
        }
    }

    protected override void WriteContent(Stream stream)
    {
        RecordIo.WriteInt32(stream, shapeIdMax);
        // Adds the one back that ReadContent took off, so a read followed by a write keeps the
        // same count.
        RecordIo.WriteInt32(stream, drawingsSaved.Count + 1);
        RecordIo.WriteInt32(stream, drawingCount);
        RecordIo.WriteInt32(stream, clusterCount);
        for (Int32 i = 0; i < drawingsSaved.Count; i++)
        {
            BlipStoreItem record = drawingsSaved[i];
            record.Write(stream);
        }
    }

    internal override EscherRecord Clone()
    {
        // MemberwiseClone copies the counters. The list is rebuilt, but it holds the same
        // BlipStoreItem objects as the original.
        DrawingGroup copyRec = (DrawingGroup)MemberwiseClone();

        copyRec.drawingsSaved = new List<BlipStoreItem>(drawingsSaved.Count);
        for (Int32 i = 0; i < drawingsSaved.Count; i++)
        {
            copyRec.drawingsSaved.Add(drawingsSaved[i]);
        }

        return copyRec;
    }
}
