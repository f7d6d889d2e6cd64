/*
 * Keeps one EMF picture record. The body's UIDs, bounds, sizes and filter are held in fields, and
 * the picture bytes are stored in the document's image collection and reached through a shared
 * image. ReadBody parses the body and registers its bytes there. WriteBody writes the fields back
 * in the same order, always with a zero compression byte.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;

internal partial class EmfBlip : BlipRecord
{
    internal CompressionMethod Compression
    {
        get
        {
            // The value is fixed and does not follow the compression byte that ReadBody reads.
            return CompressionMethod.msocompressionZip;
        }
    }

    internal override byte[] Data
    {
        get
        {
            if (sharedImage == null)
            {
                return null;
            }
            return sharedImage.Data;
        }
        set
        {
            // The bytes are added to the document's images, and the returned image's reference
            // count is then lowered by one; if AddImage returns null, the getter reports null.
            sharedImage = document.Images.AddImage(value, false);
            if (sharedImage != null)
            {
                SharedImage image = sharedImage;
                image.ReferenceCount = image.ReferenceCount - 1;
            }
        }
    }

    internal override SharedImage Image
    {
        get
        {
            return sharedImage;
        }
        set
        {
            sharedImage = value;
        }
    }

    internal EmfBlip(WelriTec.Document doc) : base(doc)
    {
    }

    /// <summary>
    /// A null image leaves the header and fields as the base constructor set them.
    /// </summary>
    internal EmfBlip(SharedImage image, WelriTec.Document doc) : base(doc)
    {
        if (image == null)
        {
            return;
        }
        Header.Type = MSOFBT.msofbtBlipEMF;
        Header.Length = 980;
        // Both UIDs get the same fresh value.
        base.Uid = Guid.NewGuid();
        SecondaryUid = Uid;
        sharedImage = image;
        boundsLeft = sharedImage.BoundsLeft;
        filter = 254;
        // Sizes are the image size times 12700, so a width of 100 becomes 1,270,000.
        width = image.Size.Width * 12700;
        height = image.Size.Height * 12700;
    }

    internal override IEscherRecord Clone()
    {
        // The shallow copy points at the same SharedImage and leaves its reference count
        // unchanged; only the header is cloned separately.
        EmfBlip copy = (EmfBlip)base.MemberwiseClone();
        if (sharedImage != null)
        {
            copy.sharedImage = this.sharedImage;
        }
        ((IEscherRecord)copy).Header = Header.Clone();
        copy.Uid = new Guid(Uid.ToByteArray());
        copy.SecondaryUid = new Guid(SecondaryUid.ToByteArray());
        copy.document = this.document;
        return copy;
    }

    internal override void Refresh()
    {
        base.Refresh();
    }

    protected override void ReadBody(Stream stream)
    {
        // The start offset lets the last step jump to start plus Header.Length, which skips any
        // body bytes the reads did not consume.
        int start = (int)stream.Position;
        this.ReadUids(stream);
        boundsLeft = StreamPrimitives.ReadInt32(stream);
        boundsTop = StreamPrimitives.ReadInt32(stream);
        boundsRight = StreamPrimitives.ReadInt32(stream);
        boundsBottom = StreamPrimitives.ReadInt32(stream);
        uncompressedSize = StreamPrimitives.ReadInt32(stream);
        width = StreamPrimitives.ReadInt32(stream);
        height = StreamPrimitives.ReadInt32(stream);
        int size = StreamPrimitives.ReadInt32(stream);
        CompressionMethod compression = (CompressionMethod)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        // A negative size, or one larger than what remains in the stream, is rejected before the
        // buffer is allocated.
        if (size < 0 || size > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
        byte[] data = new byte[size];
        stream.Read(data, 0, size);
        // Only a compression byte of 0 passes true to AddImage; any other value passes false, as
        // the Data setter does.
        if ((int)compression != 0)
        {
            sharedImage = document.Images.AddImage(data, false);
        }
        else
        {
            sharedImage = document.Images.AddImage(data, true);
        }
        stream.Position = (long)(start + Header.Length);
    }

    protected override void WriteBody(Stream stream)
    {
        byte[] bytes = Uid.ToByteArray();
        stream.Write(bytes, 0, bytes.Length);
        if (HasSecondaryUid())
        {
            bytes = SecondaryUid.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
        }
        StreamPrimitives.WriteInt32(stream, boundsLeft);
        StreamPrimitives.WriteInt32(stream, boundsTop);
        StreamPrimitives.WriteInt32(stream, boundsRight);
        StreamPrimitives.WriteInt32(stream, boundsBottom);
        StreamPrimitives.WriteInt32(stream, uncompressedSize);
        StreamPrimitives.WriteInt32(stream, width);
        StreamPrimitives.WriteInt32(stream, height);
        // The size comes from the current image bytes, so Image must be set before writing.
        StreamPrimitives.WriteInt32(stream, Image.ImageBytes.Length);
        stream.WriteByte((byte)0);
        stream.WriteByte(this.filter);
        stream.Write(Image.ImageBytes, 0, Image.ImageBytes.Length);
    }
}
