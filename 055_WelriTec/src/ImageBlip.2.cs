/*
 * Handles an image blip whose picture bytes live in the Images collection reached through ᜁ, not
 * in the record itself. Reading takes the header, then the size and bounds fields, then a stored
 * image length. That length is checked against both the record's declared end and the stream's
 * end. The bytes are then registered with the collection, with true passed when the compression
 * byte marks zip. Writing emits Uid, then Uid2 when ᜄ() is true, then the fields in read order, a
 * zero compression byte and the bytes of ImageRecord.axx.
 */
using System;
using System.Runtime.InteropServices;
using WelriTec.Core.Escher;
using WelriTec.Core.DataStreamParser.Escher;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;

internal partial class ImageBlip : _Blip
{
    internal CompressionMethod GetCompression()
    {
        return CompressionMethod.msocompressionZip;
    }

    internal override byte[] GetImageBytes()
    {
        if( ᜈ == null )
            return null;
        return ᜈ.ImageBytes;
    }

    internal override void SetImageBytes( byte[] value )
    {
        ᜈ = ((EscherRecord) this ).ᜁ.Images.ᜀ( value, false );
        // The record returned by the collection has its OccurenceCount lowered by one; a null
        // result is left alone.
        if( ᜈ != null )
            ᜈ.OccurenceCount--;
    }

    internal override ImageRecord GetImage()
    {
        return ᜈ;
    }

    internal override void SetImage( ImageRecord value )
    {
        ᜈ = value;
    }

    internal ImageBlip( WelriTec.Document document ) : base( document )
    {
    }

    internal ImageBlip( ImageRecord image, WelriTec.Document document )
        : base( document )
    {
        // A null image leaves type, instance, Uid and every size field as the base constructor set
        // them.
        if( image == null )
            return;

        this.bfe().ᜀ( MSOFBT.msofbtBlipEMF );
        this.bfe().ᜁ( 980 );
        this.Uid = Guid.NewGuid();
        this.Uid2 = this.Uid;
        this.ᜈ = image;
        this.bpw = ᜈ.Length;
        this.ᜇ = 0xFE;
        this.ᜃ = image.Size.Width;
        this.ᜄ = image.Size.Height;
        // Converts pixels at 96 DPI to EMUs at 12700 per point, so 96 pixels gives 96 * 12700 * 72
        // / 96 = 914400. The long cast keeps the product from overflowing int before the division.
        this.ᜅ = (int) ( (long) image.Size.Width * 12700 * 72 / 96 );
        this.ᜆ = (int) ( (long) image.Size.Height * 12700 * 72 / 96 );
    }

    internal override EscherRecord Clone()
    {
        ImageBlip blip = ( ImageBlip ) this.MemberwiseClone();

        // The clone gets its own header copy and new Guid instances built from the same bytes. The
        // image record and ᜁ stay shared with the original.
        blip.ᜀ( this.bfe().ᜆ() );
        blip.Uid = new Guid( this.Uid.ToByteArray() );
        blip.Uid2 = new Guid( this.Uid2.ToByteArray() );

        if( ᜈ != null )
            blip.ᜈ = ᜈ;

        ((EscherRecord) blip ).ᜁ = ((EscherRecord) this ).ᜁ;
        return blip;
    }

    internal override void ClearState()
    {
        base.ClearState();
    }

    protected override void ReadData( Stream stream )
    {
        int startPos = (int) stream.Position;
        this.ᜀ( stream );
        this.bpw = f.ᜁ( stream );
        this.ᜁ = f.ᜁ( stream );
        this.ᜂ = f.ᜁ( stream );
        this.ᜃ = f.ᜁ( stream );
        this.ᜄ = f.ᜁ( stream );
        this.ᜅ = f.ᜁ( stream );
        this.ᜆ = f.ᜁ( stream );
        int imageLength = f.ᜁ( stream );

        CompressionMethod compressionMethod = (CompressionMethod) stream.ReadByte();
        this.ᜇ = (byte) stream.ReadByte();

        // Bytes left before the record's end, measured from where reading began plus bfe().ᜄ().
        long remaining = (long) startPos + bfe().ᜄ() - stream.Position;
        // Rejects a negative length, or one that would run past the record end or the stream end.
        if( imageLength < 0 || imageLength > remaining || imageLength > stream.Length - stream.Position )
            throw new InvalidDataException();

        byte[] imageBytes = new byte[imageLength];
        stream.Read( imageBytes, 0, imageLength );
        if( compressionMethod != CompressionMethod.msocompressionZip )
        {
            this.ᜈ = ((EscherRecord) this ).ᜁ.Images.ᜀ( imageBytes, false );
        }
        else
        {
            this.ᜈ = ((EscherRecord) this ).ᜁ.Images.ᜀ( imageBytes, true );
        }

        // Moves to the record end whatever was consumed, so any trailing bytes inside the record
        // are skipped.
        stream.Position = (long) ( startPos + bfe().ᜄ() );
    }

    protected override void WriteData( Stream stream )
    {
        byte[] array = Uid.ToByteArray();
        stream.Write( array, 0, array.Length );

        if( ᜄ() )
        {
            array = Uid2.ToByteArray();
            stream.Write( array, 0, array.Length );
        }

        f.ᜀ( stream, bpw );
        f.ᜀ( stream, this.ᜁ );
        f.ᜀ( stream, ᜂ );
        f.ᜀ( stream, ᜃ );
        f.ᜀ( stream, ᜄ );
        f.ᜀ( stream, ᜅ );
        f.ᜀ( stream, ᜆ );
        // The written length and payload both come from ImageRecord.axx, so the two always agree.
        f.ᜀ( stream, ImageRecord.axx.Length );
        stream.WriteByte( (byte) 0 );
        stream.WriteByte( this.ᜇ );
        stream.Write( ImageRecord.axx, 0, ImageRecord.axx.Length );
    }
}
