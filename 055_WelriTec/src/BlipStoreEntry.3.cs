/*
 * Reads and writes a blip-store entry: a BlipStoreEntryData block, optionally followed by the blip
 * record it describes. The blip either sits inline in the entry's body (isLoaded) or lives
 * elsewhere in the stream at the entry's Offset. LoadImage and SaveImageInfo handle that
 * out-of-line case and report the offset and size back into the entry data. SetImage builds a
 * fresh blip from image data and fills in the entry fields to match it.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

#region BlipStoreEntry
internal class BlipStoreEntry : EscherRecord
{
    private BlipStoreEntryData blipEntry;
    private EscherBlipRecord imageRecord;
    /// <summary>
    /// Set when the blip was read from inside this entry's body. WriteBody then writes the blip
    /// inline again.
    /// </summary>
    private bool isLoaded;

    //CONSTRUCTOR
    internal BlipStoreEntry( Document doc )
        : base( MSOFBT.msofbtBSE, 2, doc )
    {
        blipEntry = new BlipStoreEntryData();
    }

    //PROPERTY
    #region PROPERTY

    internal EscherBlipRecord ImageRecord()
    {
        return imageRecord;
    }

    internal void SetImageRecord( EscherBlipRecord value )
    {
        imageRecord = value;
    }

    internal BlipStoreEntryData BlipEntry()
    {
        return blipEntry;
    }

    internal bool IsLoaded()
    {
        return isLoaded;
    }

    internal void SetIsLoaded( bool value )
    {
        isLoaded = value;
    }
    #endregion

    //OVERRIDE
    #region EscherRecord Members
    protected override void ReadBody( Stream stream )
    {
        blipEntry.Read( stream );
        // Only a body longer than 36 bytes is read as holding a blip record right after the entry
        // data. The cast gives null if the factory returns some other record type.
        if ( Atom.GetLength() > 36 )
        {
            isLoaded = true;
            imageRecord = EscherRecordFactory.ReadRecord( stream, _doc ) as EscherBlipRecord;
        }
    }

    protected override void WriteBody( Stream stream )
    {
        // Convert.ToInt32 throws once the stream position passes int.MaxValue.
        int entryStart = Convert.ToInt32( stream.Position );
        blipEntry.Write( stream );

        if ( isLoaded && imageRecord != null )
        {
            // The blip's size is only known after it is written. So the entry data is written
            // again at its start with that size, and the position then returns to the end. The
            // stream must therefore be seekable.
            blipEntry.Size = imageRecord.WriteRecord( stream );
            int entryEnd = Convert.ToInt32( stream.Position );
            stream.Position = entryStart;
            blipEntry.Write( stream );
            stream.Position = entryEnd;
        }
    }

    internal override EscherRecord Clone()
    {
        BlipStoreEntry copy = new BlipStoreEntry( _doc );
        copy.isLoaded = isLoaded;
        // The entry data and the blip record are cloned, not shared, so the copy can change them
        // independently.
        copy.blipEntry = blipEntry.Clone();

        if ( imageRecord != null )
            copy.imageRecord = (EscherBlipRecord)imageRecord.Clone();

        copy.SetAtomProperty( Atom.GetByteProperty() );
        copy._doc = _doc;
        return copy;
    }
    #endregion

    internal void LoadImage( Stream stream )
    {
        long position = stream.Position;
        // Offset must point at a blip record in this same stream. The caller's position is
        // restored afterwards, so its own reading carries on.
        stream.Position = blipEntry.Offset;
        imageRecord = EscherRecordFactory.ReadRecord( stream, _doc ) as EscherBlipRecord;
        stream.Position = position;
    }

    internal void SaveImageInfo( Stream stream )
    {
        blipEntry.Offset = (int)stream.Position;
        // With no image record, the entry keeps Size 0 and an Offset at the current position.
        blipEntry.Size = 0;

        if ( imageRecord != null )
            blipEntry.Size = imageRecord.WriteRecord( stream );
    }

    internal void SetImage( IImageData image )
    {
        EscherBlipRecord record;
        if ( image.IsMetafile )
        {
            record = new PictureImageReader( image, _doc );
        }
        else
        {
            // PNG and BMP sources both take the PNG blip type; every other raster format is stored
            // with the JPEG type.
            bool isPng = IsLosslessFormat( image.RawFormat );
            record = new BlipPicture( image, isPng, _doc );
        }

        // The record's blip type is copied into the atom and into both the Windows and Mac type
        // fields, so all three agree.
        int blipType = (int)record.BlipType();
        Atom.SetSecondWordProperty( blipType );
        blipEntry.WinBlipType = blipType;
        blipEntry.MacBlipType = blipType;
        blipEntry.Uid = record.PrimaryId.ToByteArray();
        blipEntry.Tag = 255;
        blipEntry.RefCount = 1;
        SetImageRecord( record );
    }

    #region Helper Methods
    private bool IsLosslessFormat( ImageFormat format )
    {
        return format.Equals( ImageFormat.Png ) || format.Equals( ImageFormat.Bmp );
    }
    #endregion
}
#endregion
