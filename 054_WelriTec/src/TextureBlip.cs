/*
 * Holds a texture fill image together with a preset texture value and moves both between this
 * object and a binary stream. Images come either from the constructor, which accepts only JPEG,
 * PNG and BMP data, or from ReadData, which records where the image bytes sit and skips past them.
 * The nested reader loads those bytes only when GetImageBytes first asks, so the source stream
 * must still be open and seekable then. WriteData emits the header, the preset byte and the image
 * bytes.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal class TextureBlip : BlipRecord
{
    /// <summary>
    /// Remembers a stream position and a length so the image can be read later instead of during
    /// ReadData.
    /// </summary>
    private class ImageDataReader
    {
        private readonly BinaryReader reader;
        private readonly int index;      //The index of image bytes located in stream.
        private readonly int length;      //The length of image bytes.
        private readonly BlipImageType imageType;      //File image type.

        /// <param name="reader">Stream to read bytes.</param>
        /// <param name="index">The index of image bytes located in stream.</param>
        /// <param name="length">The length of image bytes.</param>
        /// <param name="imageType">File image type.</param>
        internal ImageDataReader(BinaryReader reader, int index, int length, BlipImageType imageType)
        {
            this.reader = reader;
            this.index = index;
            this.length = length;
            this.imageType = imageType;
        }

        internal byte[] ReadBytes()
        {
            // Seeking first makes the read independent of wherever the stream was left; BMP data
            // goes through ImageHelper.ReadBitmap instead of a plain byte read.
            reader.BaseStream.Position = index;

            if ((imageType == BlipImageType.Bmp))
            {
                byte[] bmpBytes = ImageHelper.ReadBitmap(reader, length);

                return bmpBytes;
            }
            return reader.ReadBytes(length);
        }
    }


    private ImageDataReader imageReader;

    private byte[] imageBytes;

    private PresetTexture presetTexture;

    internal TextureBlip()
        : base()
    {
    }

    internal TextureBlip(Guid objectId, byte[] image, PresetTexture preset)
        : base(objectId)
    {
        this.presetTexture = preset;
        // The blip type comes from the format detected in the bytes, not from the caller.
        this.SetImageType(ImageHelper.GetBlipType(ImageHelper.DetectFormat(image)));
        BlipImageType imageType = this.GetImageType();
        switch (imageType)
        {
            case BlipImageType.Jpeg:
            case BlipImageType.Png:
            case BlipImageType.Bmp:
                this.imageBytes = image;
                break;
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 14));
        }
    }

    protected override void ReadData(BinaryReader reader)
    {
        int startPos = (int)reader.BaseStream.Position;

        this.ReadHeader(reader);

        this.presetTexture = (PresetTexture)reader.ReadByte();

        // GetLength is measured from the record start: if it is 500 and the header plus the preset
        // byte took 9 bytes, 491 bytes remain for the image.
        int readBytes = (int)reader.BaseStream.Position - startPos;
        int bytesLeft = (int)(this.GetHeader().GetLength() - readBytes);

        this.imageReader = new ImageDataReader(reader, (int)reader.BaseStream.Position, bytesLeft, this.GetImageType());

        // Jumps to the end of the record so the next record is read from the right place even
        // though the image itself is still unread.
        reader.BaseStream.Position = startPos + this.GetHeader().GetLength();
    }

    protected override void WriteData(BinaryWriter writer)
    {
        // Forces the deferred read so imageBytes is filled for blips that came from ReadData.
        this.GetImageBytes();
        this.WriteHeader(writer);

        writer.Write((byte)this.presetTexture);
        if (this.GetImageType() == BlipImageType.Bmp)
        {
            // For BMP the first 14 bytes of the stored image are left out of the output.
            writer.Write(this.imageBytes, 14, this.imageBytes.Length - 14);
        }
        else
        {
            writer.Write(this.imageBytes);
        }
    }

    internal override byte[] GetImageBytes()
    {
        // Reads at most once; later calls return the cached array, and a blip with neither source
        // returns null.
        if (this.imageBytes == null && this.imageReader != null)
        {
            this.imageBytes = this.imageReader.ReadBytes();
        }

        return this.imageBytes;
    }

    internal override PresetTexture GetPresetTexture()
    {
        return this.presetTexture;
    }
}
