/*
 * Holds a texture image blip made of a header read by ᜂ and written by ᜁ, one preset texture byte,
 * and the image bytes. When built from data, it accepts only Jpeg, Png or Bmp images. When read
 * from a stream, it hands the image bytes to an ImageDataReader and loads them on the first call
 * to ᜀ(). Writing forces that load first so the bytes are present.
 */
using System;
using System.IO;

internal class TextureBlip : sprᣞ
{
    #region Fields

    private TextureBlip.ImageDataReader wrapper;
    private byte[] imageBytes;
    private WelriTec.Fields.Shape.PresetTexture m_presetTexture;

    #endregion Fields

    #region Constructors

    internal TextureBlip()
        : base()
    {
	}

    internal TextureBlip(Guid id, Byte[] blipData, WelriTec.Fields.Shape.PresetTexture presetTexture)
        : base(id)
    {
        this.m_presetTexture = presetTexture;
        this.ᜂ(base.ᜀ(sprᨋ.ify(blipData)));

        switch (this.ᜂ())
        {
            case WelriTec.Documents.BlipImageType.Jpeg:
            case WelriTec.Documents.BlipImageType.Png:
            case WelriTec.Documents.BlipImageType.Bmp:
                this.imageBytes = blipData;
                break;
            default:
                // Other detected image types are rejected, so imageBytes is always set when this
                // constructor returns.
                throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("ἀ", 18));
        }
    }

    #endregion Constructors

    #region Methods

    override protected void ᜀ(System.IO.BinaryReader reader)
    {
        long begin = reader.BaseStream.Position;
        this.ᜂ(reader);

        this.m_presetTexture = (WelriTec.Fields.Shape.PresetTexture)reader.ReadByte();
        long offset = reader.BaseStream.Position;

        long specialImageLength = offset - begin;

        // The record length from ᜑ().ᜄ() counts from begin, so the bytes already consumed are
        // subtracted. For example, begin 100 and a position of 125 after the preset byte give 25;
        // a record length of 1025 then leaves 1000 image bytes, and the stream is moved to 1125.
        int imageLength = this.ᜑ().ᜄ() - (int)specialImageLength;
        this.wrapper = new TextureBlip.ImageDataReader(reader, (int)reader.BaseStream.Position,
            imageLength, this.ᜂ());
        //skip this length
        //when get imageBytes, we will use the stored value
        reader.BaseStream.Position = begin + this.ᜑ().ᜄ();
    }

    override protected void ᜀ(System.IO.BinaryWriter writer)
    {
        // Called for its side effect: it loads imageBytes from the wrapper if they have not been
        // read yet.
        this.ᜀ();
        this.ᜁ(writer);

        writer.Write((byte)this.m_presetTexture);

        // Bmp data is written without its first 14 bytes; other types are written whole.
        if (this.ᜂ() == WelriTec.Documents.BlipImageType.Bmp)
            writer.Write(this.imageBytes, 14, imageBytes.Length - 14);
        else
            writer.Write(this.imageBytes);
    }

    #endregion

    #region 获取器与设置器

    internal override byte[] ᜀ()
    {
        if (this.imageBytes == null && this.wrapper != null)
        {
            this.imageBytes = this.wrapper.Read();
        }

        return this.imageBytes;
    }

    internal override WelriTec.Fields.Shape.PresetTexture ᜁ()
    {
        return this.m_presetTexture;
    }

    #endregion

    #region wrapper class

    private class ImageDataReader
    {
        private readonly System.IO.BinaryReader reader;
        private readonly int offset;
        private readonly int length;
        private readonly WelriTec.Documents.BlipImageType imageType;


        internal ImageDataReader(System.IO.BinaryReader reader, int offset, int length, WelriTec.Documents.BlipImageType imageType)
        {
            this.reader = reader;
            this.offset = offset;
            this.length = length;
            this.imageType = imageType;
        }

        internal byte[] Read()
        {
            // Read seeks the shared reader, so its stream must still be open when the bytes are
            // first requested, and the stream's position changes as a result.
            this.reader.BaseStream.Position = this.offset;
            if (this.imageType == WelriTec.Documents.BlipImageType.Bmp)
            {
                return sprᨋ.ᜀ(this.reader, this.length);
            }

            return this.reader.ReadBytes(this.length);
        }
    }

    #endregion
}
