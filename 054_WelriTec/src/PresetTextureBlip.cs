/*
 * Holds a preset-texture blip whose image bytes are either given up front or read lazily from the
 * source stream. When built from bytes, it accepts only JPEG, PNG or BMP and throws otherwise.
 * Reading parses the header and a texture byte, then only notes where the picture lies. ImageBytes
 * loads and caches the picture on first use, and WriteFields calls it first so a record that was
 * read can be written back.
 */
using System;
using System.IO;
using WelriTec.Fields.Shape;
using WelriTec.Documents;

internal partial class PresetTextureBlip : BlipRecordBase
{
    internal PresetTextureBlip() { }
    internal PresetTextureBlip(Guid id, byte[] imageBytes, PresetTexture texture) : base(id)
    {
        yqy = texture;
        jbq(this.jbr(ImageHelper.GetImageFormat(imageBytes)));
        var imageType = jbq();


        switch (imageType)
        {
            case BlipImageType.Jpeg:
            case BlipImageType.Png:
            case BlipImageType.Bmp:
                yqx = imageBytes;
                return;
            default:
                throw new InvalidOperationException("");
        }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        int pos = (int)reader.BaseStream.Position;
        jbq(reader);

        yqy = (PresetTexture)reader.ReadByte();

        // The picture gets whatever is left of the kuf() byte count after the header and texture
        // byte; e.g. a kuf() of 1000 with 17 header bytes leaves 983 bytes of picture.
        int headerLength = (int)reader.BaseStream.Position - pos;
        int picLength = eou().kuf() - headerLength;

        this.yqw = new BlipStreamReader(reader, (int)reader.BaseStream.Position, picLength, jbq());

        // Skips past the picture data, which has not been read yet.
        reader.BaseStream.Position = pos + eou().kuf();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        this.ImageBytes();
        this.jbs(writer);
        writer.Write((byte)this.yqy);

        if (jbq() == BlipImageType.Bmp)
        {
            // Drops the first 14 bytes of the stored BMP data, the size of a BMP file header.
            writer.Write(this.yqx, 14, yqx.Length - 14);
        }
        else
        {
            writer.Write(this.yqx);
        }
    }

    internal override byte[] ImageBytes()
    {
        if (yqx == null && yqw != null)
        {
            yqx = yqw.ReadImageBytes();

        }
        return yqx;
    }

    internal override PresetTexture Texture()
    {
        return this.yqy;
    }

    private partial class BlipStreamReader
    {
        internal BlipStreamReader(BinaryReader reader, int offset, int length, BlipImageType imageType)
        {
            this.yqz = reader;
            this.yra = offset;
            this.yrb = length;
            this.yrc = imageType;
        }
        internal byte[] ReadImageBytes()
        {
            // Seeks the shared reader, so its stream must still be open when the bytes are first
            // requested.
            this.yqz.BaseStream.Position = this.yra;
            if (this.yrc == BlipImageType.Bmp)
            {
                return ImageHelper.ReadBlockBytes(this.yqz, this.yrb);
            }
            else
            {
                return this.yqz.ReadBytes(this.yrb);
            }
        }

    }

}
