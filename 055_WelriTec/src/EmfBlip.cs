/*
 * Reads and writes an EMF picture record. The binary layout is a 16-byte id, seven 32-bit values
 * (size, bounds, extents), a 32-bit payload length, two flag bytes, then the payload. ReadImage
 * parses this header and builds a Metafile from the payload, decompressing it first when the flag
 * byte is zero. WriteBlip writes the three record headers and then this same layout, storing the
 * payload uncompressed. It takes the bounds from the Metafile property, which must be set before
 * it is called.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using WelriTec.Core.Escher;

internal class EmfBlip : BlipBase
{
     /// <summary>
     /// Filled by ReadImage; WriteBlip writes the caller's uidBytes instead.
     /// </summary>
     private byte[] uid;

     private byte[] secondaryUid;

     private uint compressedSize;

     private byte compressionFlag;

     private byte[] compressedData;

     private int uncompressedSize;

     private int boundsLeft;

     private int boundsTop;

     private int boundsRight;

     private int boundsBottom;

     /// <summary>
     /// Set in WriteBlip as bounds width times 12700; for example, a width of 200 gives 2,540,000.
     /// </summary>
     private int widthEmu;

     private int heightEmu;

     private CompressionMethod compression;

     private  byte filter ;

     private  byte[] blipData ;

     private byte[] rawData;

     private  Metafile metafile ;

     /// <summary>
     /// WriteBlip reads the header bounds from this value, so it must be non-null before writing.
     /// </summary>
     internal Metafile Metafile
    {
        get
        {
            return metafile;
        }
        set
        {
            metafile = value;
        }
    }

     public EmfBlip ()
    {
        uid = new byte[16] ;
        secondaryUid = new byte[16] ;
    }

     public override Image ReadImage( Stream stream, int length, bool option)
    {
        int len;
        byte[] array;
        int num;
        MemoryStream memoryStream;
        // ReadByte returns -1 at the end of the stream, and the byte cast turns that into 255.
        for (num = 0; num < 16; uid[num] = (byte)stream.ReadByte(), num++)
        {
        }
        uncompressedSize = BinaryStreamUtil.ReadInt32(stream);
        boundsLeft = BinaryStreamUtil.ReadInt32(stream);
        boundsTop = BinaryStreamUtil.ReadInt32(stream);
        boundsRight = BinaryStreamUtil.ReadInt32(stream);
        boundsBottom = BinaryStreamUtil.ReadInt32(stream);
        widthEmu = BinaryStreamUtil.ReadInt32(stream);
        heightEmu = BinaryStreamUtil.ReadInt32(stream);
        compressedSize = BinaryStreamUtil.ReadUInt32(stream);
        compressionFlag = (byte)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        // This can return fewer than compressedSize bytes if the stream ends early.
        compressedData = ReadBlock(stream, compressedSize);
        MemoryStream prstream = new MemoryStream(compressedData);
        if (compressionFlag != 0)
        {
            return new Metafile(prstream);
        }
        DecompressionStream decompressionStream = new DecompressionStream(prstream);
        memoryStream = new MemoryStream();
        array = new byte[4096];
        while (true)
        {
            len = decompressionStream.Read(array, 0, array.Length);
            if (len <= 0)
            {
                break;
            }
            memoryStream.Write(array, 0, len);
        }
        // Rewinding is required; otherwise Metafile would start reading at the end of the inflated
        // data.
        memoryStream.Position = 0L;
        return new Metafile(memoryStream);
     }

     /// <summary>
     /// Reads in 4096-byte chunks and stops early at the end of the stream; for example, a count of
     /// 10000 is read as 4096, 4096 and then 1808.
     /// </summary>
     private static byte[] ReadBlock(Stream stream, uint count)
    {
        MemoryStream result = new MemoryStream();
        byte[] buffer = new byte[4096];
        long remaining = count;
        while (remaining > 0)
        {
            int read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
            if (read <= 0)
            {
                break;
            }
            result.Write(buffer, 0, read);
            remaining -= read;
        }
        return result.ToArray();
    }

     /// <summary>
     /// The compressed-length field is written as the full data length, and the compression byte as
     /// none, so readers take the payload as-is.
     /// </summary>
     internal override void WriteBlip(Stream stream, MemoryStream data, MSOBlipType blipType, byte[] uidBytes)
    {
        rawData = data.ToArray();
        uncompressedSize = rawData.Length;
        blipData = rawData;
        Rectangle bounds = metafile.GetMetafileHeader().Bounds;
        boundsLeft = bounds.Left ;
        boundsTop = bounds.Top ;
        boundsRight = bounds.Right ;
        boundsBottom = bounds.Bottom ;
        widthEmu = bounds.Width * 12700 ;
        heightEmu = bounds.Height * 12700 ;
        compression = CompressionMethod.msocompressionNone ;
        filter = 0xfe ;
        WriteRecordHeaders(stream, uncompressedSize, uidBytes);
        // All lengths written here assume uidBytes is exactly 16 bytes long.
        stream.Write(uidBytes, 0, uidBytes.Length);
        BinaryStreamUtil.WriteInt32(stream, uncompressedSize);
        BinaryStreamUtil.WriteInt32(stream, boundsLeft);
        BinaryStreamUtil.WriteInt32(stream, boundsTop);
        BinaryStreamUtil.WriteInt32(stream, boundsRight);
        BinaryStreamUtil.WriteInt32(stream, boundsBottom);
        BinaryStreamUtil.WriteInt32(stream, widthEmu);
        BinaryStreamUtil.WriteInt32(stream, heightEmu);
        BinaryStreamUtil.WriteInt32(stream, blipData.Length);
        stream.WriteByte((byte)compression);
        stream.WriteByte(filter);
        stream.Write(blipData, 0, blipData.Length);
     }

     private void WriteRecordHeaders(Stream stream, long dataLength, byte[] uidBytes)
    {
        EscherRecord record = new EscherRecord() ;
        record.Type = MSOFBT.msofbtBSE;
        record.Instance = 2u;
        record.Version = 2u ;
        // 94 is 58 plus the 36 bytes of BlipRecord fields set below.
        record.Length = (uint)(dataLength + 94);
        record.Write(stream);
        BlipRecord blipRecord = new BlipRecord() ;
        blipRecord.Win32BlipType = MSOBlipType.msoblipEMF;
        blipRecord.MacBlipType = MSOBlipType.msoblipPICT;
        for (int i = 0; i < 16; i++)
        {
            blipRecord.Uid[i] = uidBytes[i];
        }
        blipRecord.Usage = MSOBlipUsage.msoblipUsageDefault;
        blipRecord.NameLength = (byte)0;
        // 58 is the 50-byte EMF header plus the 8-byte record header written last.
        blipRecord.Size = (uint)(dataLength + 58);
        blipRecord.Delay = 68u;
        blipRecord.ReferenceCount = 1u;
        blipRecord.Tag = (ushort)255;
        blipRecord.Unused2 = (byte)0;
        blipRecord.Unused3 = (byte)0;
        blipRecord.Write(stream);
        record = new EscherRecord() ;
        // 50 covers the id, seven ints, the length field and two flag bytes; for example, 1000
        // data bytes give 1050 here and 1094 in the BSE record.
        record.Length = (uint)(dataLength + 50);
        record.Type = MSOFBT.msofbtBlipEMF;
        record.Instance = 980u;
        record.Version = 0u;
        record.Write(stream);
    }

     /// <summary>
     /// Afterward, WriteBlip cannot run until Metafile is set again; a second call is harmless
     /// because metafile is checked for null.
     /// </summary>
     internal override void ReleaseResources()
    {
        base.ReleaseResources();
        uid = null;
        secondaryUid = null;
        blipData = null;
        rawData = null;
        if (metafile != null)
        {
            metafile.Dispose();
            metafile = null;
        }
    }
}
