/*
 * Holds a texture image's bytes and preset texture kind, either passed in directly or read from a
 * stream on demand. ReadPayload reads the header and texture byte, notes where the image bytes lie
 * and skips past them. ImageBytes loads those bytes through the kept reader on first use and
 * caches them. WritePayload calls ImageBytes first so the bytes exist before they are written.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

namespace WelriTec
{
	internal class TextureImageRecord : ImageRecord
    {
        private TextureImageRecord.LazyImageReader lazyReader;
        private byte[] imageData;
        private PresetTexture texture;

        internal TextureImageRecord()
        {
        }

        internal TextureImageRecord(Guid id, byte[] data, PresetTexture presetTexture)
            : base(id)
        {
            this.texture = presetTexture;
            // The detected format is stored as the blip type and read back; only JPEG, PNG and BMP
            // are accepted, and the given array is kept as is, not copied.
            this.SetBlipType(this.ToBlipImageType(BlipStreamHelper.DetectImageFormat(data)));
            BlipImageType blipType = this.GetBlipType();
            switch (blipType)
            {
                case BlipImageType.Jpeg:
                case BlipImageType.Png:
                case BlipImageType.Bmp:
                    {
                        this.imageData = data;
                        return;
                    }
                default:
                    {
                        throw new InvalidOperationException(BookmarkStart.DecodeString("碤\u1180惆欨洪洬嘮嬰嫲挴曶游嘺妼尾攰", 16));
                    }
            }
        }

        protected override void ReadPayload(BinaryReader reader)
        {
            int start = (int)reader.BaseStream.Position;
            this.ReadHeader(reader);
            this.texture = (PresetTexture)reader.ReadByte();
            int consumed = (int)reader.BaseStream.Position - start;
            // consumed covers the header and the texture byte, so remaining is the image length;
            // for example, a TotalLength of 1000 with 9 bytes consumed leaves 991.
            int remaining = this.Header().TotalLength() - consumed;
            this.lazyReader = new TextureImageRecord.LazyImageReader(reader, (int)reader.BaseStream.Position, remaining, this.GetBlipType());
            // Jumping to the record's end lets following records be read without loading the
            // image; the reader must still be open when ImageBytes first runs.
            reader.BaseStream.Position = (long)(start + this.Header().TotalLength());
        }

        protected override void WritePayload(BinaryWriter writer)
        {
            this.ImageBytes();
            this.WriteHeader(writer);
            writer.Write((byte)this.texture);
            if (this.GetBlipType() == BlipImageType.Bmp)
            {
                // For BMP, the first 14 bytes of the held data are left out of the output.
                writer.Write(this.imageData, 14, this.imageData.Length - 14);
                return;
            }
            writer.Write(this.imageData);
        }

        internal override byte[] ImageBytes()
        {
            if (this.imageData == null && this.lazyReader != null)
            {
                this.imageData = this.lazyReader.ReadImageBytes();
            }
            return this.imageData;
        }

        internal override PresetTexture TextureKind()
        {
            return this.texture;
        }

        private class LazyImageReader
        {
            private readonly BinaryReader reader;

            private readonly int offset;

            private readonly int length;

            private readonly BlipImageType blipType;

            internal LazyImageReader(BinaryReader reader, int offset, int length, BlipImageType blipType)
            {
                this.reader = reader;
                this.offset = offset;
                this.length = length;
                this.blipType = blipType;
            }

            internal byte[] ReadImageBytes()
            {
                // Seeks the shared stream and does not restore its previous position, so any other
                // reader of that stream must reposition afterwards.
                this.reader.BaseStream.Position = (long)this.offset;
                if (this.blipType != BlipImageType.Bmp)
                {
                    return this.reader.ReadBytes(this.length);
                }
                return BlipStreamHelper.ReadBitmap(this.reader, this.length);
            }
        }
    }
}
