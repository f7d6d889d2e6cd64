/*
 * Encodes a palette image. The header holds the id, the value 3, width, height and palette size
 * minus one. The palette entries and the padded pixel rows are then compressed together by
 * Compressor with argument 9. The wrapping code is 36 if any palette entry has alpha below 255,
 * and 20 otherwise. Palette and Pixels are filled by the caller between construction and Encode.
 */
using System;
using System.Drawing;
internal class PaletteImage
{
  internal Color[] Palette;
  internal byte[,] Pixels;
  internal ushort Id;
  internal int PaletteSize;
  internal ushort Width;
  internal ushort Height;
  internal PaletteImage(ushort id, int paletteSize, ushort width, ushort height)
  {
    this.Id = id;
    this.PaletteSize = paletteSize;
    this.Width = width;
    this.Height = height;
    this.Palette = new Color[(long) ((uint) this.PaletteSize)];
    // Pixels is indexed as [x, y], column first.
    this.Pixels = new byte[(uint) this.Width, (uint) this.Height];
  }
  internal Array Encode()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    writer.WriteByte(3u);
    writer.WriteUInt16(this.Width);
    writer.WriteUInt16(this.Height);
    // The size is stored minus one, so 256 colors are written as 255.
    writer.WriteByte((uint) (this.PaletteSize - 1));
    bool hasAlpha = false;
    // A single non-opaque entry switches the whole palette to 4 bytes per color.
    for (int index = 0; index < this.PaletteSize; index++)
    {
      if (this.Palette[index].A != 255)
      {
        hasAlpha = true;
        break;
      }
    }
    int bytesPerColor;
    if (hasAlpha)
    {
      bytesPerColor = 4;
    }
    else
    {
      bytesPerColor = 3;
    }
    int paletteBytes = this.PaletteSize * bytesPerColor;
    // Rounds up to a multiple of 8 and always adds at least one spare byte. Example: 10x10 with a
    // 4-colour RGB palette gives 132+8=140, then 136, so the buffer has 4 unused zero bytes.
    int rowBytes = (this.Width + 3) & ~3;
    // Rows are padded to a multiple of 4 bytes; for example, width 5 gives rowBytes 8, with 3
    // padding bytes per row.
    int size = rowBytes * this.Height + paletteBytes;
    size = size + 8;
    size = size / 8;
    size = size * 8;
    byte[] data = new byte[(long) ((uint) size)];
    int position = 0;
    if (paletteBytes != 0)
    {
      for (int index = 0; index < this.PaletteSize; index++)
      {
        data[position++] = this.Palette[index].R;
        data[position++] = this.Palette[index].G;
        data[position++] = this.Palette[index].B;
        if (hasAlpha)
        {
          data[position++] = this.Palette[index].A;
        }
      }
    }
    // Rows are written top to bottom. Skipping position past the padding leaves those bytes at the
    // array's initial zero.
    for (int y = 0; y < this.Height; y++)
    {
      for (int x = 0; x < this.Width; x++)
      {
        data[position++] = this.Pixels[x, y];
      }
      position += rowBytes - this.Width;
    }
    Compressor compressor = new Compressor(data, 9);
    writer.WriteBytes(compressor.Compress());
    if (!hasAlpha)
    {
      return BitWriter.EncodeVariableLength(20u, writer.Buffer);
    }
    return BitWriter.EncodeVariableLength(36u, writer.Buffer);
  }
}
