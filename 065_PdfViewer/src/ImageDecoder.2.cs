internal partial class ImageDecoder {
    /// <summary>
    /// Decodes blocks of 2 by 2 pixels stored as 6 bytes: the top-left, top-right, bottom-left and
    /// bottom-right brightness bytes, then cb and cr, which all four pixels share. The incoming
    /// cols value is ignored because each row pair resets it to width.
    /// </summary>
    private static void UnpackBlock6Bytes(ImageDecoder decoder, int[] pixels, int offset, int scanPad, int cols, int unused, int width, int rows, byte[] data, int dataOffset, int padding) {
        // Converts the padding count into bytes, counting one 6-byte block per 2 units. Integer
        // division drops an odd unit first: padding 3 gives 3 / 2 * 6 = 6 bytes.
        padding = padding / 2 * 6;
        // The pixel row stride is width + scanPad, so nextRow points at the pixel directly below
        // offset.
        int nextRow = offset + width + scanPad;
        for (; rows >= 2; rows -= 2) {
            // Each pass writes two pixels on each of the two rows and advances the pixel cursors
            // by 2 and the data cursor by one 6-byte block.
            for (cols = width; cols >= 2; offset += 2, nextRow += 2, dataOffset += 6, cols -= 2) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                decoder.ConvertYCbCr(out pixels[nextRow], data[dataOffset + 2], cb, cr);
                decoder.ConvertYCbCr(out pixels[nextRow + 1], data[dataOffset + 3], cb, cr);
            }
            // With an odd width, the last block covers only its left column. Bytes 1 and 3 are
            // skipped, but the whole 6-byte block is still consumed so that the next row pair
            // starts on a block boundary.
            if (cols == 1) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                decoder.ConvertYCbCr(out pixels[nextRow], data[dataOffset + 2], cb, cr);
                offset++;
                nextRow++;
                dataOffset += 6;
            }
            // Across the columns, offset has already moved by width. Adding width + 2 * scanPad
            // makes the total move two full rows, 2 * (width + scanPad), skipping the lower row
            // that nextRow wrote. Example: width 3 and scanPad 1 move offset by 8.
            offset += scanPad * 2 + width;
            nextRow += scanPad * 2 + width;
            dataOffset += padding;
        }
        // An odd final row reads only the top brightness bytes of each block, 0 and 1, plus the
        // chroma bytes. Bytes 2 and 3 are ignored, and no padding is added after this row because
        // nothing follows it.
        if (rows == 1) {
            for (cols = width; cols >= 2; offset += 2, dataOffset += 6, cols -= 2) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
            }
            if (cols == 1) {
                int cb = data[dataOffset + 4];
                int cr = data[dataOffset + 5];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
            }
        }
    }
    /// <summary>
    /// Decodes blocks of one row by 2 pixels stored as 4 bytes: two brightness bytes, then cb and
    /// cr. The outer do-while loop runs at least once, so rows must be at least 1; width 1 makes
    /// cols 0, so no whole block is decoded and only the half block is written.
    /// </summary>
    private static void UnpackBlock4Bytes(ImageDecoder decoder, int[] pixels, int offset, int scanPad, int cols, int unused, int width, int rows, byte[] data, int dataOffset, int padding) {
        // The multiplication comes before the division, so an odd count keeps its half block:
        // padding 3 gives 3 * 4 / 2 = 6 bytes.
        padding = padding * 4 / 2;
        do {
            cols = width >> 1;
            while (cols-- > 0) {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                offset += 2;
                dataOffset += 4;
            }
            // As in the 6-byte layout, an odd width uses only the first brightness byte of the
            // final block but still advances the data cursor past all 4 bytes.
            if ((width & 1) != 0) {
                int cb = data[dataOffset + 2];
                int cr = data[dataOffset + 3];
                decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                offset++;
                dataOffset += 4;
            }
            // Across the columns, offset has already moved by width, so adding scanPad makes the
            // row stride width + scanPad.
            offset += scanPad;
            dataOffset += padding;
        } while (--rows != 0);
    }
    /// <summary>
    /// Decodes blocks of 4 by 4 pixels stored as 18 bytes: 16 brightness bytes in row-major order
    /// (row 0 at bytes 0 to 3, row 3 at bytes 12 to 15), then cb and cr, which all 16 pixels share.
    /// Partial blocks at the right or bottom edge still occupy a full 18 bytes.
    /// </summary>
    private static void UnpackBlock18Bytes(ImageDecoder decoder, int[] pixels, int offset, int scanPad, int cols, int unused, int width, int rows, byte[] data, int dataOffset, int padding) {
        // row1, row2 and row3 point at the pixels one, two and three strides of width + scanPad
        // below offset.
        int row1 = offset + width + scanPad;
        int row2 = row1 + width + scanPad;
        int row3 = row2 + width + scanPad;
        // After a row of blocks, offset has moved by width. Adding 3 * width + 4 * scanPad
        // completes four strides of width + scanPad. Example: width 8 and scanPad 2 give rowStep
        // 32, for a total move of 40 = 4 * 10.
        int rowStep = 3 * width + 4 * scanPad;
        // Converts the padding count into bytes at 18 bytes per 4 units: padding 8 gives 8 * 18 /
        // 4 = 36 bytes, which is two blocks.
        padding = padding * 18 / 4;
        // When both dimensions are multiples of 4, every block is whole, so this path writes all
        // 16 pixels without any edge checks.
        if ((rows & 3) == 0 && (width & 3) == 0) {
            for (; rows >= 4; rows -= 4) {
                cols = width >> 2;
                do {
                    int cb = data[dataOffset + 16];
                    int cr = data[dataOffset + 17];
                    decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 2], data[dataOffset + 2], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 3], data[dataOffset + 3], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row1], data[dataOffset + 4], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row1 + 1], data[dataOffset + 5], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row1 + 2], data[dataOffset + 6], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row1 + 3], data[dataOffset + 7], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row2], data[dataOffset + 8], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row2 + 1], data[dataOffset + 9], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row2 + 2], data[dataOffset + 10], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row2 + 3], data[dataOffset + 11], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row3], data[dataOffset + 12], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row3 + 1], data[dataOffset + 13], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row3 + 2], data[dataOffset + 14], cb, cr);
                    decoder.ConvertYCbCr(out pixels[row3 + 3], data[dataOffset + 15], cb, cr);
                    offset += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    dataOffset += 18;
                } while (--cols != 0);
                offset += rowStep;
                row1 += rowStep;
                row2 += rowStep;
                row3 += rowStep;
                dataOffset += padding;
            }
            return;
        }
        // This general path handles blocks cut off at the right or bottom edge. Each block writes
        // only min(cols, 4) columns and min(rows, 4) rows of its 4 by 4 area.
        while (rows > 0) {
            for (cols = width; cols > 0; dataOffset += 18) {
                int cb = data[dataOffset + 16];
                int cr = data[dataOffset + 17];
                bool lowerRowWritten = false;
                bool columnWritten = false;
                // The column tests cascade from the rightmost column down to column 0. Once one
                // column is written, columnWritten forces every column to its left to be written
                // too. Within each column, lowerRowWritten cascades the same way from row 3 up to
                // row 0. Example: with cols 2 and rows 3, columns 1 and 0 are written on rows 0 to
                // 2, and bytes 3, 7, 11 and 12 to 15 are skipped.
                if (cols > 3) {
                    lowerRowWritten = false;
                    if (rows > 3) {
                        decoder.ConvertYCbCr(out pixels[row3 + 3], data[dataOffset + 15], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 3 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row2 + 3], data[dataOffset + 11], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 2 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row1 + 3], data[dataOffset + 7], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 1 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[offset + 3], data[dataOffset + 3], cb, cr);
                    }
                    columnWritten = true;
                }
                // Reached directly when exactly 3 columns remain, or through the cascade from
                // column 3.
                if (cols == 3 || columnWritten) {
                    lowerRowWritten = false;
                    if (rows > 3) {
                        decoder.ConvertYCbCr(out pixels[row3 + 2], data[dataOffset + 14], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 3 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row2 + 2], data[dataOffset + 10], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 2 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row1 + 2], data[dataOffset + 6], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 1 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[offset + 2], data[dataOffset + 2], cb, cr);
                    }
                    columnWritten = true;
                }
                // Reached directly when exactly 2 columns remain, or through the cascade from
                // column 3 or 2.
                if (cols == 2 || columnWritten) {
                    lowerRowWritten = false;
                    if (rows > 3) {
                        decoder.ConvertYCbCr(out pixels[row3 + 1], data[dataOffset + 13], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 3 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row2 + 1], data[dataOffset + 9], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 2 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row1 + 1], data[dataOffset + 5], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 1 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                    }
                    columnWritten = true;
                }
                // Column 0 is written for every block, because cols is at least 1 inside this
                // loop.
                if (cols == 1 || columnWritten) {
                    lowerRowWritten = false;
                    if (rows > 3) {
                        decoder.ConvertYCbCr(out pixels[row3], data[dataOffset + 12], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 3 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row2], data[dataOffset + 8], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 2 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[row1], data[dataOffset + 4], cb, cr);
                        lowerRowWritten = true;
                    }
                    if (rows == 1 || lowerRowWritten) {
                        decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                    }
                }
                // The pixel cursors move by the number of columns actually written, while the loop
                // header always moves dataOffset by a full 18 bytes. After a short final block,
                // the row cursors therefore have moved exactly width in total, which keeps rowStep
                // correct.
                if (cols >= 4) {
                    offset += 4;
                    row1 += 4;
                    row2 += 4;
                    row3 += 4;
                    cols -= 4;
                } else {
                    offset += cols;
                    row1 += cols;
                    row2 += cols;
                    row3 += cols;
                    cols = 0;
                }
            }
            // A block row with 4 or fewer remaining rows is the last one, so the method returns
            // without adding rowStep or padding.
            if (rows <= 4) {
                return;
            }
            rows -= 4;
            offset += rowStep;
            row1 += rowStep;
            row2 += rowStep;
            row3 += rowStep;
            dataOffset += padding;
        }
    }
    /// <summary>
    /// Decodes blocks 4 pixels wide and 2 rows tall, stored as 10 bytes: four top-row brightness
    /// bytes, four lower-row brightness bytes, then cb and cr, which all eight pixels share.
    /// </summary>
    private static void UnpackBlock10Bytes(ImageDecoder decoder, int[] pixels, int offset, int scanPad, int cols, int unused, int width, int rows, byte[] data, int dataOffset, int padding) {
        int nextRow = offset + width + scanPad;
        // After a block row, offset has moved by width, so adding width + 2 * scanPad completes
        // two strides of width + scanPad.
        int rowStep = 2 * scanPad + width;
        // Converts the padding count into bytes at 10 bytes per 4 units: padding 8 gives 8 * 10 /
        // 4 = 20 bytes, which is two blocks.
        padding = padding * 10 / 4;
        // This full-block path requires the row count to be a multiple of 4 even though each block
        // is 2 rows tall. The loop still advances two rows per pass.
        if ((rows & 3) == 0 && (width & 3) == 0) {
            for (; rows >= 2; rows -= 2) {
                cols = width >> 2;
                do {
                    int cb = data[dataOffset + 8];
                    int cr = data[dataOffset + 9];
                    decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 2], data[dataOffset + 2], cb, cr);
                    decoder.ConvertYCbCr(out pixels[offset + 3], data[dataOffset + 3], cb, cr);
                    decoder.ConvertYCbCr(out pixels[nextRow], data[dataOffset + 4], cb, cr);
                    decoder.ConvertYCbCr(out pixels[nextRow + 1], data[dataOffset + 5], cb, cr);
                    decoder.ConvertYCbCr(out pixels[nextRow + 2], data[dataOffset + 6], cb, cr);
                    decoder.ConvertYCbCr(out pixels[nextRow + 3], data[dataOffset + 7], cb, cr);
                    offset += 4;
                    nextRow += 4;
                    dataOffset += 10;
                } while (--cols != 0);
                offset += rowStep;
                nextRow += rowStep;
                dataOffset += padding;
            }
            return;
        }
        // This general path writes min(cols, 4) columns per block and skips the lower row when
        // only one row remains. The whole 10-byte block is always consumed.
        while (rows > 0) {
            for (cols = width; cols > 0; dataOffset += 10) {
                int cb = data[dataOffset + 8];
                int cr = data[dataOffset + 9];
                bool columnWritten = false;
                // The column cascade works as in the 18-byte decoder: writing column 3 forces
                // columns 2, 1 and 0. Example: with cols 3 and rows 1, only bytes 0 to 2 plus the
                // chroma bytes are read.
                if (cols > 3) {
                    if (rows != 1) {
                        decoder.ConvertYCbCr(out pixels[nextRow + 3], data[dataOffset + 7], cb, cr);
                    }
                    decoder.ConvertYCbCr(out pixels[offset + 3], data[dataOffset + 3], cb, cr);
                    columnWritten = true;
                }
                if (cols == 3 || columnWritten) {
                    if (rows != 1) {
                        decoder.ConvertYCbCr(out pixels[nextRow + 2], data[dataOffset + 6], cb, cr);
                    }
                    decoder.ConvertYCbCr(out pixels[offset + 2], data[dataOffset + 2], cb, cr);
                    columnWritten = true;
                }
                if (cols == 2 || columnWritten) {
                    if (rows != 1) {
                        decoder.ConvertYCbCr(out pixels[nextRow + 1], data[dataOffset + 5], cb, cr);
                    }
                    decoder.ConvertYCbCr(out pixels[offset + 1], data[dataOffset + 1], cb, cr);
                    columnWritten = true;
                }
                if (cols == 1 || columnWritten) {
                    if (rows != 1) {
                        decoder.ConvertYCbCr(out pixels[nextRow], data[dataOffset + 4], cb, cr);
                    }
                    decoder.ConvertYCbCr(out pixels[offset], data[dataOffset], cb, cr);
                }
                // The pixel cursors advance by the number of columns written, up to 4. The data
                // cursor advances a full 10 bytes in the loop header.
                if (cols >= 4) {
                    offset += 4;
                    nextRow += 4;
                    cols -= 4;
                } else {
                    offset += cols;
                    nextRow += cols;
                    cols = 0;
                }
            }
            // Two or fewer remaining rows means this was the final block row, so neither rowStep
            // nor padding is applied.
            if (rows <= 2) {
                return;
            }
            rows -= 2;
            offset += rowStep;
            nextRow += rowStep;
            dataOffset += padding;
        }
    }
}
