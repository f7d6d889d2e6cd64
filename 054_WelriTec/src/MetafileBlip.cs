/*
 * Holds a metafile picture (EMF, WMF or PICT) inside a blip record. Reading keeps only a
 * LazyImageReader that points at the body and skips past it, so the image bytes are parsed when
 * ImageData is first read. Writing emits the UIDs, the size and bounds, then the metafile bytes,
 * which are compressed when they are larger than 16384 bytes. The BinaryReader passed to ReadBody
 * must stay open and readable until ImageData has been read.
 */
using System;
using System.IO;
using Spire.Compression.Zip;
using WelriTec.Collections;
using WelriTec.Documents;

internal class MetafileBlip : UidBlipRecord
{
    private LazyImageReader lazyReader;

    private byte[] imageData;

    internal MetafileBlip()
    {
    }

    internal MetafileBlip(Guid guid, byte[] image)
        : base(guid)
    {
        // The format is detected from the bytes themselves, and any format other than the three
        // metafile kinds is rejected with an exception.
        BlipType = ImageHelper.ToBlipImageType(ImageHelper.GetImageFormat(image));
        BlipImageType img = BlipType;
        switch (img)
        {
            case BlipImageType.Emf:
            case BlipImageType.Wmf:
            case BlipImageType.Pict:
                imageData = image;
                break;
            default:
                throw new InvalidOperationException(ColumnCollection.b("黪黬黮黡黳黪", 2));
        }
    }

    protected override void ReadBody(BinaryReader br)
    {
        // The body start is kept so the stream can be moved past the whole record, however much
        // ReadUids consumed.
        int position = (int) br.BaseStream.Position;
        ReadUids(br);
        // Only the offset of the metafile header is remembered; the image itself is not read here.
        lazyReader = new LazyImageReader(br, (int) br.BaseStream.Position);
        br.BaseStream.Position = (long) (position + Header.RecordLength());
    }

    protected override void WriteBody(BinaryWriter bw)
    {
        // The placeable header is removed from the bytes that are written, but the bounds are
        // still taken from the full imageData below.
        byte[] array = ImageHelper.StripPlaceableHeader(imageData);
        WriteUids(bw);
        // Uncompressed size, which LoadImageBytes reads back as metaFileSize.
        bw.Write(array.Length);
        PageGeometry2 dis = ImageHelper.ReadMetafileFromBytes(imageData);
        bw.Write(dis.X);
        bw.Write(dis.Y);
        bw.Write(dis.Right);
        bw.Write(dis.Bottom);
        bw.Write(dis.RoundedWidthInPoints);
        bw.Write(dis.RoundedHeightInPoints);
        // Example: a 20000-byte metafile takes the compressed branch, while a 10000-byte one is
        // written raw with its length repeated as the stored length.
        if (array.Length > 16384)
        {
            MemoryStream memoryStream = new MemoryStream(array);
            MemoryStream memoryStream2 = new MemoryStream();
            ZipCompressionHelper.CompressStreamInto((Stream) memoryStream, memoryStream2, CompressionMethod.Stored);
            bw.Write((int) memoryStream2.Length);
            // LoadImageBytes reads the first of these two bytes as the compression method and
            // skips the second.
            bw.Write((byte) 0);
            bw.Write((byte) 254);
            bw.Write(memoryStream2.GetBuffer(), 0, (int) memoryStream2.Length);
            memoryStream2.Close();
            memoryStream.Close();
            return;
        }

        bw.Write(array.Length);
        bw.Write((byte) 254);
        bw.Write((byte) 254);
        bw.Write(array);
    }

    internal override byte[] ImageData
    {
        get
        {
            // If LoadImageBytes returns null, imageData stays null, so the load is tried again on
            // the next access.
            if (imageData == null && lazyReader != null)
            {
                imageData = lazyReader.LoadImageBytes();
            }
            return imageData;
        }
    }

    internal override WelriTec.Fields.Shape.PresetTexture Texture
    {
        get { return WelriTec.Fields.Shape.PresetTexture.Custom; }
    }

    private class LazyImageReader
    {
        internal LazyImageReader(BinaryReader br, int ofs)
        {
            reader = br;
            offset = ofs;
        }

        internal byte[] LoadImageBytes()
        {
            // Seeking moves the shared reader's stream, so code reading other records cannot rely
            // on the stream's position after this call.
            reader.BaseStream.Position = offset;
            int metaFileSize = reader.ReadInt32();
            int left = reader.ReadInt32();
            int top = reader.ReadInt32();
            int right = reader.ReadInt32();
            int bottom = reader.ReadInt32();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();
            PageGeometry2 rcBounds = PageGeometry2.FromCornersAndResolution(left, top, right, bottom, width, height);
            int compressedLength = reader.ReadInt32();
            // A stored length of zero or less means there is no image data, and null is returned.
            if (compressedLength <= 0)
            {
                return null;
            }

            WelriTec.Core.Escher.CompressionMethod compression = (WelriTec.Core.Escher.CompressionMethod) reader.ReadByte();
            reader.ReadByte();
            byte[] arr = reader.ReadBytes(compressedLength);
            if (compression == WelriTec.Core.Escher.CompressionMethod.msocompressionDeflate)
            {
                try
                {
                    // Decompression output is limited to metaFileSize, and if it fails the bytes
                    // are replaced by the result of StringHelper.gnp.
                    arr = ZipCompressionHelper.DecompressLength(arr, metaFileSize, CompressionMethod.Stored);
                }
                catch (Exception)
                {
                    arr = StringHelper.gnp();
                }
            }
            else if (compression != WelriTec.Core.Escher.CompressionMethod.msocompressionNone)
            {
                throw new InvalidOperationException(ColumnCollection.b("蹟蹫蹣蹮蹸蹥", 4));
            }

            // Bytes recognized by IsIconBytes get a placeable WMF header built from the stored
            // bounds.
            if (ImageHelper.IsIconBytes(arr))
            {
                arr = ImageHelper.WritePlaceableWmfBytes(arr, rcBounds);
            }
            return arr;
        }

        private BinaryReader reader;

        private int offset;
    }
}
