/*
 * Stores a picture record as a 16-byte checksum, one options byte and the encoded image. Reading
 * copies the image bytes into an owned memory stream, puts a rebuilt 14-byte file header in front
 * of DIB data, and loads the image from that stream. Writing saves the image in the format given
 * by the parent BlipStoreEntry's blip type and strips that header again for DIBs. Setting Picture
 * recomputes the checksum, and these steps require the parent to be a BlipStoreEntry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
internal class PictureBlipRecord : MsoRecordBase, IDisposable, IBlipData
{
    private static readonly byte[] bitmapSignature;
    private static readonly byte[] reservedBytes;
    private byte[] checksum;
    private byte options;
    private int size;
    private Image picture;
    private MemoryStream decompressedStream;

    public PictureBlipRecord(MsoRecordBase parent)
        : base(parent)
    {
        // Every constructor starts with a zeroed 16-byte checksum and options of 255.
        checksum = new byte[16];
        options = byte.MaxValue;
    }
    public PictureBlipRecord(MsoRecordBase parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
        checksum = new byte[16];
        options = byte.MaxValue;
    }
    public PictureBlipRecord(MsoRecordBase parent, Stream stream)
        : base(parent, stream, (IMsoOptions)null)
    {
        checksum = new byte[16];
        options = byte.MaxValue;
    }
    public byte[] Checksum
    {
        get
        {
            return checksum;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("");
            }
            if (value.Length != checksum.Length)
            {
                throw new ArgumentOutOfRangeException("");
            }
            // Stores the caller's array itself, not a copy.
            checksum = value;
        }
    }
    public byte Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }
    public int Size
    {
        get { return size; }
        set { size = value; }
    }
    public Image Picture
    {
        get
        {
            return picture;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            picture = value;
            // Saves and hashes the new image at once, so the checksum stays in step with it.
            CalculateChecksum();
        }
    }
    public bool IsDib
    {
        get
        {
            BlipStoreEntry entry = Parent as BlipStoreEntry;
            return entry.BlipType == MsoBlipType.msoblipDIB;
        }
    }
    public override void WriteContent(Stream stream, int offset, List<int> dataBlockOffsets, List<List<BiffRecordRaw>> blocks)
    {
        // A record type of 0 defaults to PNG before writing.
        if (RecordType == 0)
        {
            RecordType = MsoRecords.msofbtBlipPNG;
        }
        m_iLength = 0;
        stream.Write(checksum, 0, 16);
        m_iLength += 16;
        stream.WriteByte(options);
        m_iLength++;
        // For DIBs the first 14 saved bytes, the file header that reading rebuilds, are skipped; a
        // 5000-byte saved DIB writes 4986 bytes and m_iLength ends at 17 + 4986 = 5003.
        int length = IsDib ? 14 : 0;
        MemoryStream mstream = new MemoryStream();
        picture.Save(mstream, BlipStoreEntry.GetImageFormat((Parent as BlipStoreEntry).BlipType));
        mstream.Position = 0;
        int size = (int)mstream.Length;
        byte[] buffer = new byte[10240];
        mstream.Position = length;
        offset = length;
        int conOffset;
        // Copies in chunks of up to 10240 bytes, starting after the skipped bytes and stopping at
        // the saved size.
        while (offset < size)
        {
            conOffset = mstream.Read(buffer, 0, 10240);
            stream.Write(buffer, 0, conOffset);
            offset += conOffset;
        }
        m_iLength += size - length;
    }
    public override void WriteContent(Stream stream)
    {
        if (stream == null)
        {
            ArgumentNullException ex = new ArgumentNullException("");
            throw ex;
        }
        stream.Read(checksum, 0, 16);
        // After the checksum and the options byte the body offset is 17, so with m_iLength 1017
        // CopyBlipData copies 1000 image bytes.
        int offset = RecordTypeEDeData(stream) + 16;
        options = (byte)stream.ReadByte();
        offset++;
        size = offset;
        CopyBlipData(stream, offset);
        // CopyBlipData leaves the stream at position 0, so the image loads from its start.
        picture = UnitConverter.ImageFromStream(decompressedStream);
    }
    private int RecordTypeEDeData(Stream stream)
    {
        return 0;
    }
    protected override object CloneImpl()
    {
        PictureBlipRecord blip = (PictureBlipRecord)base.CloneImpl();
        if (checksum != null)
        {
            blip.checksum = ArrayCloner.CloneByteArray(checksum);
        }
        if (decompressedStream != null)
        {
            blip.decompressedStream = UtilityMethods.CloneStream(decompressedStream);
        }
        if (picture != null)
        {
            // When a stream exists, the copy's image is rebuilt from the copy's own cloned stream,
            // so the two records share no stream or image.
            blip.picture = decompressedStream != null
                ? UnitConverter.ImageFromStream(blip.decompressedStream)
                : (Image)picture.Clone();
        }
        return blip;
    }
    private void CopyBlipData(Stream stream, int offset)
    {
        if (stream == null)
        {
            ArgumentNullException ex = new ArgumentNullException("");
            throw ex;
        }
        if (decompressedStream != null)
        {
            decompressedStream.Close();
        }
        int blipLength = m_iLength - offset;
        bool isDib = IsDib;
        // A DIB gains a 14-byte file header, so its file size is the body length plus 14.
        int fileSize = blipLength + (isDib ? 14 : 0);
        decompressedStream = new MemoryStream(blipLength + 14);
        int remaining = blipLength;
        if (isDib)
        {
            uint headerSize = MsoRecordBase.ReadUInt32(stream);
            // Steps back so the header size is only peeked, and the DIB header is still copied in
            // full below.
            stream.Position -= 4;
            SaveToBlipStream(decompressedStream, fileSize, headerSize, RecordFGICheckSum(stream, offset));
        }
        byte[] buffer = new byte[10240];
        int read;
        // Once remaining reaches 0, Math.Min asks for 0 bytes, Read returns 0 and the loop ends;
        // the loop also ends early if the source runs out.
        while ((read = stream.Read(buffer, 0, Math.Min(10240, remaining))) > 0 && remaining > 0)
        {
            decompressedStream.Write(buffer, 0, read);
            remaining -= read;
        }
        decompressedStream.Position = 0L;
    }
    private uint RecordFGICheckSum(Stream stream, int recordId)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        byte[] buffer = new byte[4];
        // Reads the 4 bytes found 32 bytes in, which a DIB header uses for the count of colors
        // used, then rewinds 36 so the position is left unchanged.
        stream.Position += 32;
        stream.Read(buffer, 0, 4);
        stream.Position -= 36;
        return BitConverter.ToUInt32(buffer, 0);
    }
    private void CalculateChecksum()
    {
        MemoryStream memoryStream = new MemoryStream();
        picture.Save(memoryStream, BlipStoreEntry.GetImageFormat((Parent as BlipStoreEntry).BlipType));
        memoryStream.Position = 0;
        try
        {
            System.Security.Cryptography.MD5CryptoServiceProvider mD5CryptoServiceProvider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            mD5CryptoServiceProvider.ComputeHash(memoryStream).CopyTo(checksum, 0);
        }
        catch (InvalidOperationException)
        {
            // Falls back to a MACTripleDES hash when MD5 throws InvalidOperationException.
            System.Security.Cryptography.MACTripleDES mACTripleDES = new System.Security.Cryptography.MACTripleDES();
            mACTripleDES.ComputeHash(memoryStream).CopyTo(checksum, 0);
        }
    }
    public static void SaveToBlipStream(MemoryStream stream, int fileSize, uint headerSize, uint colorCount)
    {
        byte[] bytes = BitConverter.GetBytes(fileSize);
        // Writes two signature bytes, the 4-byte file size, four zero bytes and the data offset,
        // 14 bytes in all.
        stream.Write(bitmapSignature, 0, bitmapSignature.Length);
        stream.Write(bytes, 0, bytes.Length);
        stream.Write(reservedBytes, 0, reservedBytes.Length);
        // Pixel data follows the file header, the DIB header and four bytes per color; headerSize
        // 40 and colorCount 256 give 40 + 14 + 1024 = 1078.
        uint dataOffset = headerSize + 14u + colorCount * 4u;
        bytes = BitConverter.GetBytes(dataOffset);
        stream.Write(bytes, 0, bytes.Length);
    }
    protected override void ReleaseResources()
    {
        if (decompressedStream != null)
        {
            decompressedStream.Close();
            // Clearing the field keeps a later release or CopyBlipData call from closing the
            // stream again.
            decompressedStream = null;
        }
    }
    static PictureBlipRecord()
    {
        bitmapSignature = new byte[2]
        {
    66,
    77
        };
        reservedBytes = new byte[4];
    }
}
