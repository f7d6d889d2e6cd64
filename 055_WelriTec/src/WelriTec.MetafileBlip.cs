/*
 * Holds an EMF metafile picture record and converts it between a stream and an entry in the
 * document's image store. After the GUIDs, the record carries an uncompressed size, four bounds
 * values, a width and height in EMUs, a data size, a compression byte, a filter byte and the
 * picture data. ReadContent and WriteContent handle these fields in the same order, so a change to
 * one must be mirrored in the other.
 */
using System;
using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Fields.OLE;
using WelriTec.Documents;
using WelriTec.Core.Escher;
using System.IO;

#pragma warning disable 0109
internal partial class MetafileBlip : BlipRecord
{
    #region Properties
    /// <summary>
    /// Always Custom, whereas BitmapBlip keeps the byte it reads from the stream.
    /// </summary>
    internal override PresetTexture Texture
    {
        get
        {
            return PresetTexture.Custom;
        }
    }

    /// <summary>
    /// Constant no matter what ReadContent found. The method byte read from the stream only decides
    /// how the bytes are registered.
    /// </summary>
    internal CompressionMethod Compression { get { return CompressionMethod.msocompressionZip; } }

    internal override byte[] ImageBytes
    {
        get
        {
            if (_file == null)
                return null;
            return _file.ImageBytes;
        }
        set
        {
            // Passes false as the flag, while ReadContent passes true for zip-compressed input.
            _file = ben.Images.ᜀ(value, false);
            if (_file != null)
                _file.ᜂ(_file.ᜆ() - 1);
        }
    }


    internal override ImageEntry ImageData { get { return _file; } set { _file = value; } }
    #endregion

    #region Constructor
    internal MetafileBlip(Document doc)
        : base(doc)
    {
    }
    internal MetafileBlip(ImageEntry file, Document doc)
        : base(doc)
    {
        // With a null file, the options, GUIDs, bounds and sizes stay at their defaults.
        if (file != null)
        {
        private_escherContainer.Options.AddProperty(MSOFBT.msofbtBlipEMF);
            private_escherContainer.Options.Vb(980);
            Guid = System.Guid.NewGuid();
            AlternativeText = Guid;
            _file = file;
            metafileUncompressedSize = _file.Length;
            FilterByte = 0xFE;
            _boundsRight = file.sprBounds.Width;
            _boundsBottom = file.sprBounds.Height;
            // Pixels are converted at 96 per inch to points at 72 per inch, then at 12700 EMUs per
            // point, so 96 px becomes 914400. The long literal keeps the product from overflowing
            // int before the division.
            _widthInEmu = (int)(file.sprBounds.Width * 12700L * 72 / 96);
            _heightInEmu = (int)(file.sprBounds.Height * 12700L * 72 / 96);
        }
    }
    #endregion

    #region Methods
    internal override spr᫅ CloneBlip()
    {
    // MemberwiseClone copies the fields shallowly, so the clone shares the same image entry, and
    // the following assignment keeps that reference. Only the options and GUIDs are replaced.
    MetafileBlip res = (MetafileBlip)MemberwiseClone();
        if (_file != null)
            res._file = _file;

        res.private_escherContainer.Options = this.private_escherContainer.Options.Clone();
        res.Guid = new Guid(this.Guid.ToByteArray());
        res.AlternativeText = new Guid(this.AlternativeText.ToByteArray());
        res.ben = ben;
        return res;
    }

    internal override void ResetState()
    {
        base.ResetState();
    }
    #endregion

    #region Overrides
    protected override void ReadContent(Stream stream)
    {
        // The start position is saved so the stream can be moved past the whole record at the end.
        int metafilePictPos = (int)stream.Position;
        ᜂ(stream);

        metafileUncompressedSize = sprᴚ.ᜁ(stream);
        _boundsLeft = sprᴚ.ᜁ(stream);
        _boundsTop = sprᴚ.ᜁ(stream);
        _boundsRight = sprᴚ.ᜁ(stream);
        _boundsBottom = sprᴚ.ᜁ(stream);
        _widthInEmu = sprᴚ.ᜁ(stream);
        _heightInEmu = sprᴚ.ᜁ(stream);
        // size counts the picture bytes after the compression and filter bytes. It is checked
        // against the bytes remaining before anything is allocated.
        int size = sprᴚ.ᜁ(stream);
        CompressionMethod method = (CompressionMethod)stream.ReadByte();
        FilterByte = (byte)stream.ReadByte();
        if (size < 0 || size > stream.Length - stream.Position)
            throw new EndOfStreamException();
        byte[] image = new byte[size];
        stream.Read(image, 0, size);
        // Zip-compressed data is registered with true, any other method with false.
        if (method != CompressionMethod.msocompressionZip)
        {
            _file = ben.Images.ᜀ(image, false);
        }
        else
        {
            _file = ben.Images.ᜀ(image, true);
        }
        // Jumps to the start plus Vl(), so the next read begins at the record's end however many
        // bytes were consumed here.
        stream.Position = metafilePictPos + private_escherContainer.Options.Vl();

    }

    protected override void WriteContent(Stream stream)
    {
        byte[] data;
        data = Guid.ToByteArray();
        stream.Write(data, 0, data.Length);
        if (ᜋ())
        {
            data = AlternativeText.ToByteArray();
            stream.Write(data, 0, data.Length);
        }

        sprᴚ.ᜁ(stream, metafileUncompressedSize);
        sprᴚ.ᜁ(stream, _boundsLeft);
        sprᴚ.ᜁ(stream, _boundsTop);
        sprᴚ.ᜁ(stream, _boundsRight);
        sprᴚ.ᜁ(stream, _boundsBottom);
        sprᴚ.ᜁ(stream, _widthInEmu);
        sprᴚ.ᜁ(stream, _heightInEmu);

        // The written size is the length of CompressedImage, so ImageData must be non-null.
        sprᴚ.ᜁ(stream, ImageData.CompressedImage.Length);

        // A literal 0 is written where ReadContent reads the compression method, followed by
        // FilterByte.
        stream.WriteByte(0);
        stream.WriteByte(FilterByte);
        stream.Write(ImageData.CompressedImage, 0, ImageData.CompressedImage.Length);
    }
    #endregion
}
