internal partial class BlockDecoder
{
  /// <summary>
  /// Decodes 4x4 tiles of 18 bytes each into pixels whose rows are width + stride apart. Each tile
  /// holds 16 index bytes in row-major order, followed by two colour bytes at offsets 16 and 17.
  /// Each pixel is written by jlp through an out argument from its index byte and the tile's two
  /// colour bytes.
  /// </summary>
  private static void DecodeWideBlock(BlockDecoder decoder, int[] pixels, int offset, int stride, int count, int reserved, int width, int height, byte[] data, int dataOffset, int padding)
  {
    int line = width + stride;
    // After a band of tiles, offset has moved width pixels along the top row. Adding 3 * width + 4
    // * stride lands on the first pixel four rows down, because 4 * line - width equals that. For
    // width 8 and stride 2, that is 24 + 8 = 32.
    int blockStep = 3 * width + 4 * stride;
    // Padding is given in pixels, and each tile spends 18 bytes on 4 columns, so 8 pixels become
    // 36 bytes.
    padding = padding * 18 / 4;
    // When both sizes are multiples of 4, every tile is full, so no clipping is needed.
    if ((height & 3) == 0 && (width & 3) == 0)
    {
      while (height >= 4)
      {
        count = width >> 2;
        do
        {
          int color0 = data[dataOffset + 16];
          int color1 = data[dataOffset + 17];
          for (int row = 0; row < 4; row++)
          {
            for (int col = 0; col < 4; col++)
              decoder.jlp(out pixels[offset + row * line + col], data[dataOffset + row * 4 + col], color0, color1);
          }
          offset += 4;
          dataOffset += 18;
        }
        while (--count != 0);
        offset += blockStep;
        dataOffset += padding;
        height -= 4;
      }
      return;
    }
    // Edge tiles are clipped to the remaining columns and rows, but they still consume all 18
    // bytes and keep the 4-wide index layout.
    while (height > 0)
    {
      count = width;
      while (count > 0)
      {
        int color0 = data[dataOffset + 16];
        int color1 = data[dataOffset + 17];
        int cols = count >= 4 ? 4 : count;
        int rows = height >= 4 ? 4 : height;
        for (int col = cols - 1; col >= 0; col--)
        {
          for (int row = rows - 1; row >= 0; row--)
            decoder.jlp(out pixels[offset + row * line + col], data[dataOffset + row * 4 + col], color0, color1);
        }
        offset += cols;
        count -= cols;
        dataOffset += 18;
      }
      // The last band may be shorter than four rows, so stopping here avoids stepping past it.
      if (height <= 4)
        return;
      height -= 4;
      offset += blockStep;
      dataOffset += padding;
    }
  }

  /// <summary>
  /// Uses the same scheme as DecodeWideBlock with 2x4 tiles of 10 bytes: 8 index bytes, then colour
  /// bytes at offsets 8 and 9. The padding is scaled by 10/4 in the same way.
  /// </summary>
  private static void DecodeNarrowBlock(BlockDecoder decoder, int[] pixels, int offset, int stride, int count, int reserved, int width, int height, byte[] data, int dataOffset, int padding)
  {
    int line = width + stride;
    // Moves from the end of one band to the start of the band two rows lower, which is 2 * line -
    // width.
    int rowStep = 2 * stride + width;
    padding = padding * 10 / 4;
    if ((height & 3) == 0 && (width & 3) == 0)
    {
      while (height >= 2)
      {
        count = width >> 2;
        do
        {
          int color0 = data[dataOffset + 8];
          int color1 = data[dataOffset + 9];
          for (int row = 0; row < 2; row++)
          {
            for (int col = 0; col < 4; col++)
              decoder.jlp(out pixels[offset + row * line + col], data[dataOffset + row * 4 + col], color0, color1);
          }
          offset += 4;
          dataOffset += 10;
        }
        while (--count != 0);
        offset += rowStep;
        dataOffset += padding;
        height -= 2;
      }
      return;
    }
    while (height > 0)
    {
      count = width;
      while (count > 0)
      {
        int color0 = data[dataOffset + 8];
        int color1 = data[dataOffset + 9];
        int cols = count >= 4 ? 4 : count;
        for (int col = cols - 1; col >= 0; col--)
        {
          // With a single row left, only the upper row of the tile exists in the image.
          if (height != 1)
            decoder.jlp(out pixels[offset + line + col], data[dataOffset + 4 + col], color0, color1);
          decoder.jlp(out pixels[offset + col], data[dataOffset + col], color0, color1);
        }
        offset += cols;
        count -= cols;
        dataOffset += 10;
      }
      if (height <= 2)
        return;
      height -= 2;
      offset += rowStep;
      dataOffset += padding;
    }
  }

  /// <summary>
  /// Decodes single-row runs of four pixels, each run taking 6 bytes: 4 index bytes, then two
  /// colour bytes.
  /// </summary>
  private static void DecodeDiagonalBlock(BlockDecoder decoder, int[] pixels, int offset, int stride, int count, int reserved, int width, int height, byte[] data, int dataOffset, int padding)
  {
    do
    {
      count = width >> 2;
      do
      {
        int color0 = data[dataOffset + 4];
        int color1 = data[dataOffset + 5];
        for (int col = 0; col < 4; col++)
          decoder.jlp(out pixels[offset + col], data[dataOffset + col], color0, color1);
        offset += 4;
        dataOffset += 6;
      }
      while (--count != 0);
      // A partial run at the end of a row still occupies a full 6-byte block.
      int rest = width & 3;
      if (rest != 0)
      {
        int color0 = data[dataOffset + 4];
        int color1 = data[dataOffset + 5];
        for (int col = rest - 1; col >= 0; col--)
          decoder.jlp(out pixels[offset + col], data[dataOffset + col], color0, color1);
        offset += rest;
        dataOffset += 6;
      }
      offset += stride;
      // Each 6-byte block covers 4 pixels, so padding in pixels is scaled to bytes as in the other decoders.
      dataOffset += padding * 6 / 4;
    }
    while (--height != 0);
  }

  /// <summary>
  /// Each pixel has its own 3 bytes, the index byte followed by its two colour bytes, so padding in
  /// pixels triples into bytes.
  /// </summary>
  private static void DecodeSimpleRow(BlockDecoder decoder, int[] pixels, int offset, int stride, int count, int reserved, int width, int height, byte[] data, int dataOffset, int padding)
  {
    padding *= 3;
    do
    {
      count = width;
      do
      {
        int color0 = data[dataOffset + 1];
        int color1 = data[dataOffset + 2];
        decoder.jlp(out pixels[offset], data[dataOffset], color0, color1);
        offset++;
        dataOffset += 3;
      }
      while (--count != 0);
      offset += stride;
      dataOffset += padding;
    }
    while (--height != 0);
  }

  /// <summary>
  /// Decodes two rows at once. Each 4-byte entry holds the index for the upper pixel, the index for
  /// the pixel directly below it, and two colour bytes.
  /// </summary>
  private static void DecodeHalfBlock(BlockDecoder decoder, int[] pixels, int offset, int stride, int count, int reserved, int width, int height, byte[] data, int dataOffset, int padding)
  {
    // Each skipped column is one 4-byte entry. For example, 5 becomes 20 bytes.
    padding = padding * 4;
    // next tracks the pixel one line below offset.
    int next = offset + width + stride;
    while (height >= 2)
    {
      count = width;
      do
      {
        int color0 = data[dataOffset + 2];
        int color1 = data[dataOffset + 3];
        decoder.jlp(out pixels[offset], data[dataOffset], color0, color1);
        decoder.jlp(out pixels[next], data[dataOffset + 1], color0, color1);
        offset++;
        next++;
        dataOffset += 4;
      }
      while (--count != 0);
      // Skips the row already filled through next, so both pointers advance two lines per pass.
      offset += stride * 2 + width;
      next += stride * 2 + width;
      dataOffset += padding;
      height -= 2;
    }
    // An odd height leaves one last row, which uses only the first index byte of each entry.
    if (height != 1)
      return;
    count = width;
    do
    {
      int color0 = data[dataOffset + 2];
      int color1 = data[dataOffset + 3];
      decoder.jlp(out pixels[offset], data[dataOffset], color0, color1);
      offset++;
      dataOffset += 4;
    }
    while (--count != 0);
  }
}
