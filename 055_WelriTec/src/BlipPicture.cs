/*
 * Holds one raster image as an Escher blip record and moves it between the stream and the
 * document's image collection. Reading takes the UIDs and skips one byte. It then reads the image
 * bytes, limited to what the stream still holds, and prefixes a bitmap file header when the blip
 * is a DIB. Writing mirrors this: the primary UID, then the ignored UID if present, then a 0xFF
 * byte, then the image bytes.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

#region BlipPicture
internal class BlipPicture : EscherBlipRecord
{
    /// <summary>
    /// Written first in the file header that AddBitmapFileHeader prepends to a DIB.
    /// </summary>
    private static readonly byte[] bitmapSignature = new byte[] { 66, 77 };
    /// <summary>
    /// Four zero bytes written between the file size and the pixel offset in that header.
    /// </summary>
    private static readonly byte[] zeroPadding = new byte[4];

    private IImageData imageData;

    //PROPERTY
    #region PROPERTY

    internal override byte[] ImageBytes()
    {
        if (imageData == null)
            return null;
        return imageData.ToByteArray();
    }

    internal override void SetImageBytes(byte[] value)
    {
        // If the collection returns null, imageData stays null and ImageBytes then returns null.
        imageData = _doc.Images.CreateImage( value );
        if (imageData != null)
            --imageData.OleComponentCount;
    }

    internal override IImageData ImageData()
    {
        return imageData;
    }

    internal override void SetImageData(IImageData value)
    {
        imageData = value;
    }

    #endregion

    //CONSTRUCTOR
    #region CONSTRUCTOR

    internal BlipPicture( Document doc )
        : base( doc )
    {
    }

    internal BlipPicture(IImageData imageData, bool isPng, Document doc)
        : base(doc)
    {
        // A PNG picture gets the PNG blip type, and anything else gets the JPEG type; each branch
        // also sets its own second-word value.
        if (isPng)
        {
            Atom.SetByteProperty(MSOFBT.msofbtBlipPNG);
            Atom.SetSecondWordProperty(1760);
        }
        else
        {
            Atom.SetByteProperty(MSOFBT.msofbtBlipJPEG);
            Atom.SetSecondWordProperty(1130);
        }

        PrimaryId = Guid.NewGuid( );
        
        // A new picture starts with both UIDs equal to one freshly generated GUID.
        this.IgnoredUID = this.PrimaryId;
        this.imageData = imageData;
    }
    #endregion

    //OVERRIDE
    #region EscherBlipRecord Members
    protected override void ReadFromStream( Stream stream )
    {
        ReadUIDs( stream );
        stream.ReadByte();

        // Subtracts 16 for a UID and 1 for the byte skipped above. For example, an atom length of
        // 1017 gives 1000 bytes. If a seekable stream has only 600 bytes left, the size drops to
        // 600, and a negative result becomes 0.
        int imageDataSize = Atom.GetLength() - 16 - 1;
        if ( imageDataSize < 0 )
            imageDataSize = 0;
        if ( stream.CanSeek )
        {
            long available = stream.Length - stream.Position;
            if ( available < 0 )
                available = 0;
            if ( imageDataSize > available )
                imageDataSize = (int)available;
        }
        byte[] imageDataInByte = new byte[imageDataSize];
        stream.Read( imageDataInByte, 0, imageDataSize );
        if ( IsDibBlip() )
        {
            imageDataInByte = AddBitmapFileHeader( imageDataInByte );
        }
        imageData = _doc.Images.CreateImage( imageDataInByte );
    }

    protected override void WriteToStream( System.IO.Stream stream )
    {
        Guid primaryUID = this.PrimaryId;
        byte[] ba = primaryUID.ToByteArray();
        stream.Write(ba, 0, ba.Length);
        if (this.HasIgnoredUID())
        {
            Guid ignoredUID = this.IgnoredUID;
            ba = ignoredUID.ToByteArray();
            stream.Write(ba, 0, ba.Length);
        }

        stream.WriteByte((byte)0xFF);
        stream.Write(ImageBytes(), 0, ImageBytes().Length);
    }

    internal override EscherRecord Clone()
    {
        BlipPicture dest = new BlipPicture( _doc );

        // The clone refers to the same image object, because only the interface reference is
        // assigned.
        if ( imageData != null )
            dest.imageData = imageData;


        dest.SetAtomProperty( Atom.GetByteProperty() );
        // The UIDs are rebuilt from their bytes, so the clone keeps equal UID values.
        dest.PrimaryId = new Guid( this.PrimaryId.ToByteArray() );
        dest.IgnoredUID = new Guid( this.IgnoredUID.ToByteArray() );
        dest._doc = _doc;
        

        return dest;
    }

    internal override void Reset()
    {
        base.Reset();
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Prepends a 14-byte file header to the DIB. The header holds the signature, the file size
    /// (DIB length + 14), four zero bytes, and the pixel offset. The DIB header size is read at
    /// offset 0 and the colours-used count at offset 32. A DIB shorter than 36 bytes therefore
    /// makes BitConverter throw.
    /// </summary>
    private byte[] AddBitmapFileHeader( byte[] dib )
    {
        uint headerSize = BitConverter.ToUInt32( dib, 0 );
        uint colorsUsed = BitConverter.ToUInt32( dib, 32 );
        int fileSize = dib.Length + 14;

        MemoryStream memory = new MemoryStream();
        byte[] byteBuffer = BitConverter.GetBytes( fileSize );
        memory.Write( bitmapSignature, 0, bitmapSignature.Length );
        memory.Write( byteBuffer, 0, byteBuffer.Length );
        memory.Write( zeroPadding, 0, zeroPadding.Length );

        // For example, a 40-byte header with 0 colours gives 54, and with 256 colours gives 40 +
        // 14 + 1024 = 1078.
        uint pixelOffset = headerSize + 14u + colorsUsed * 4u;
        byteBuffer = BitConverter.GetBytes( pixelOffset );
        memory.Write( byteBuffer, 0, byteBuffer.Length );
        memory.Write( dib, 0, dib.Length );

        byte[] result = memory.ToArray();
        memory.Close();
        return result;
    }
    #endregion
}
#endregion
