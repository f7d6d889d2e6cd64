internal partial class spr᷿ {
    /// <summary>
    /// Fills a raster from 4x4 blocks, each stored as 16 Y bytes in row-major order followed by one
    /// cb byte and one cr byte. It calls image.ᜀ once per output pixel with that pixel's Y and the
    /// block's shared cb and cr. The x argument is overwritten and reused as a block counter.
    /// </summary>
    private static void PutYCbCr44Tile(spr᷿ image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int fromSkew) {
        int stride = width + toSkew;
        // Jumps from the end of a finished band's top row to the start of the next band four rows
        // down: 4*stride minus the width already walked. With width 8 and toSkew 2, stride is 10
        // and the jump is 24 + 8 = 32, giving 8 + 32 = 40 in all.
        int increment = 3 * width + 4 * toSkew;
        // Turns a skew counted in pixels into bytes, at 18 bytes per 4 pixels of block width, so a
        // skew of 8 pixels becomes 36 bytes, two whole blocks.
        fromSkew = fromSkew * 18 / 4;
        // The unclipped path is taken only when both dimensions are multiples of 4, so every block
        // it reads is written in full.
        if ((height & 3) == 0 && (width & 3) == 0) {
            for (; height >= 4; height -= 4) {
                x = width >> 2;
                do {
                    int cb = data[dataOffset + 16];
                    int cr = data[dataOffset + 17];
                    for (int row = 0; row < 4; row++) {
                        for (int column = 0; column < 4; column++) {
                            image.ᜀ(out raster[offset + row * stride + column], data[dataOffset + row * 4 + column], cb, cr);
                        }
                    }
                    offset += 4;
                    dataOffset += 18;
                } while (--x != 0);
                offset += increment;
                dataOffset += fromSkew;
            }
            return;
        }
        // Clipped path for edges. It writes only the rows and columns that fit, but still steps
        // dataOffset by a whole 18-byte block, because the source holds full blocks even past the
        // edge.
        while (height > 0) {
            int rows = height < 4 ? height : 4;
            for (x = width; x > 0; ) {
                int cb = data[dataOffset + 16];
                int cr = data[dataOffset + 17];
                int columns = x < 4 ? x : 4;
                for (int column = columns - 1; column >= 0; column--) {
                    for (int row = rows - 1; row >= 0; row--) {
                        image.ᜀ(out raster[offset + row * stride + column], data[dataOffset + row * 4 + column], cb, cr);
                    }
                }
                // Advancing offset by only the columns written leaves it exactly at the row end,
                // so the later increment lands on the next band.
                if (x < 4) {
                    offset += x;
                    x = 0;
                } else {
                    offset += 4;
                    x -= 4;
                }
                dataOffset += 18;
            }
            // Returns after the last band; otherwise height drops by 4 and both offsets move to
            // the next band.
            if (height <= 4) {
                return;
            }
            height -= 4;
            offset += increment;
            dataOffset += fromSkew;
        }
    }
    /// <summary>
    /// Uses the same scheme for blocks 4 wide and 2 tall: 8 Y bytes, then cb at 8 and cr at 9,
    /// making 10 bytes per block.
    /// </summary>
    private static void PutYCbCr42Tile(spr᷿ image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int fromSkew) {
        int stride = width + toSkew;
        // Equals 2*stride minus width, which moves from the end of a band's top row to the first
        // row of the next two-row band.
        int increment = 2 * toSkew + width;
        // 10 bytes cover 4 pixels of width, so a skew of 4 pixels becomes 10 bytes.
        fromSkew = fromSkew * 10 / 4;
        if ((height & 3) == 0 && (width & 3) == 0) {
            for (; height >= 2; height -= 2) {
                x = width >> 2;
                do {
                    int cb = data[dataOffset + 8];
                    int cr = data[dataOffset + 9];
                    for (int row = 0; row < 2; row++) {
                        for (int column = 0; column < 4; column++) {
                            image.ᜀ(out raster[offset + row * stride + column], data[dataOffset + row * 4 + column], cb, cr);
                        }
                    }
                    offset += 4;
                    dataOffset += 10;
                } while (--x != 0);
                offset += increment;
                dataOffset += fromSkew;
            }
            return;
        }
        while (height > 0) {
            // A final odd row takes only the upper Y row of each block.
            int rows = height == 1 ? 1 : 2;
            for (x = width; x > 0; ) {
                int cb = data[dataOffset + 8];
                int cr = data[dataOffset + 9];
                int columns = x < 4 ? x : 4;
                for (int column = columns - 1; column >= 0; column--) {
                    for (int row = rows - 1; row >= 0; row--) {
                        image.ᜀ(out raster[offset + row * stride + column], data[dataOffset + row * 4 + column], cb, cr);
                    }
                }
                if (x < 4) {
                    offset += x;
                    x = 0;
                } else {
                    offset += 4;
                    x -= 4;
                }
                dataOffset += 10;
            }
            if (height <= 2) {
                return;
            }
            height -= 2;
            offset += increment;
            dataOffset += fromSkew;
        }
    }
    /// <summary>
    /// Handles blocks one row tall and 4 wide: 4 Y bytes, then cb and cr, making 6 bytes per block.
    /// The do-while runs before checking, so height is expected to be at least 1.
    /// </summary>
    private static void PutYCbCr41Tile(spr᷿ image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int fromSkew) {
        do {
            x = width >> 2;
            while (x-- > 0) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                for (int column = 0; column < 4; column++) {
                    image.ᜀ(out raster[offset + column], data[dataOffset + column], cb, cr);
                }
                offset += 4;
                dataOffset += 6;
            }
            // A trailing part block writes width & 3 pixels, yet dataOffset still moves a full 6
            // bytes.
            if ((width & 3) != 0) {
                int remainder = width & 3;
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                for (int column = remainder - 1; column >= 0; column--) {
                    image.ᜀ(out raster[offset + column], data[dataOffset + column], cb, cr);
                }
                offset += remainder;
                dataOffset += 6;
            }
            offset += toSkew;
            // A skew of 4 pixels becomes 6 bytes, exactly one block.
            dataOffset += fromSkew * 6 / 4;
        } while (--height != 0);
    }
    /// <summary>
    /// Each pixel has its own 3-byte unit of Y, cb and cr, so the skew scales by 3 and no blocking
    /// is needed. Width and height are expected to be at least 1.
    /// </summary>
    private static void PutYCbCr11Tile(spr᷿ image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int fromSkew) {
        fromSkew *= 3;
        do {
            x = width;
            do {
                int cb = data[dataOffset + 1];
                int cr = data[dataOffset + 2];
                image.ᜀ(out raster[offset], data[dataOffset], cb, cr);
                offset++;
                dataOffset += 3;
            } while (--x != 0);
            offset += toSkew;
            dataOffset += fromSkew;
        } while (--height != 0);
    }
    private static void PutYCbCr12Tile(spr᷿ image, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] data, int dataOffset, int fromSkew) {
        // Converts a skew counted in pixels to bytes. Each column is one 4-byte unit, so 6
        // pixels become 24 bytes.
        fromSkew = fromSkew * 4;
        // Each unit holds the Y for one pixel and for the pixel directly below it, so the second Y
        // goes one stride further into the raster.
        int stride = width + toSkew;
        while (height >= 2) {
            x = width;
            do {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                image.ᜀ(out raster[offset], data[dataOffset], cb, cr);
                image.ᜀ(out raster[offset + stride], data[dataOffset + 1], cb, cr);
                offset++;
                dataOffset += 4;
            } while (--x != 0);
            // The row walk already moved offset by width; adding width and two skews makes
            // 2*stride, the start of the next pair of rows.
            offset += toSkew * 2 + width;
            dataOffset += fromSkew;
            height -= 2;
        }
        // An odd last row uses only the upper Y of each unit, but still steps 4 bytes per unit.
        if (height == 1) {
            x = width;
            do {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                image.ᜀ(out raster[offset], data[dataOffset], cb, cr);
                offset++;
                dataOffset += 4;
            } while (--x != 0);
        }
    }
}
