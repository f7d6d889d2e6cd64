internal partial class PixelDecoder {
/// <summary>
/// Expands 4x4 blocks of 18 bytes into raster. Each block holds 16 luminance bytes in row order, so
/// row r, column c is at position + 4*r + c, followed by one Cb and one Cr shared by all 16 pixels.
/// Each pixel is filled through the out argument of decoder.ᜀ, which gets that pixel's byte and the
/// block's Cb and Cr. Consecutive raster rows are width + toSkew elements apart.
/// </summary>
private static void DecodeWideBlock(PixelDecoder decoder, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int position, int fromSkew) {
    // offset, offset1, offset2 and offset3 address the four raster rows that one block row covers,
    // each one row stride below the previous.
    int offset1 = offset + width + toSkew;
    int offset2 = offset1 + width + toSkew;
    int offset3 = offset2 + width + toSkew;
    // After a block row, offset has already moved by width, so adding 3*width + 4*toSkew lands
    // four rows down. With width 8 and toSkew 2, offset goes 0 to 8, then 8 + 32 = 40 = 4*(8+2).
    int increment = 3 * width + 4 * toSkew;
    // Turns the source skew from columns into bytes at 18 bytes per 4 columns, so 8 columns become
    // 36 bytes. A remainder of 1 to 3 columns is dropped by the integer division.
    fromSkew = fromSkew / 4 * 18;
    // Fast path for a region made only of whole blocks. Width must be nonzero here, because the
    // inner do/while decrements x before it tests it.
    if ((height & 3) == 0 && (width & 3) == 0) {
        for (; height >= 4; height -= 4) {
            x = width >> 2;
            do {
                int cb = buffer[position + 16];
                int cr = buffer[position + 17];
                decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
                decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
                decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
                decoder.ᜀ(out raster[offset + 3], buffer[position + 3], cb, cr);
                decoder.ᜀ(out raster[offset1], buffer[position + 4], cb, cr);
                decoder.ᜀ(out raster[offset1 + 1], buffer[position + 5], cb, cr);
                decoder.ᜀ(out raster[offset1 + 2], buffer[position + 6], cb, cr);
                decoder.ᜀ(out raster[offset1 + 3], buffer[position + 7], cb, cr);
                decoder.ᜀ(out raster[offset2], buffer[position + 8], cb, cr);
                decoder.ᜀ(out raster[offset2 + 1], buffer[position + 9], cb, cr);
                decoder.ᜀ(out raster[offset2 + 2], buffer[position + 10], cb, cr);
                decoder.ᜀ(out raster[offset2 + 3], buffer[position + 11], cb, cr);
                decoder.ᜀ(out raster[offset3], buffer[position + 12], cb, cr);
                decoder.ᜀ(out raster[offset3 + 1], buffer[position + 13], cb, cr);
                decoder.ᜀ(out raster[offset3 + 2], buffer[position + 14], cb, cr);
                decoder.ᜀ(out raster[offset3 + 3], buffer[position + 15], cb, cr);
                offset += 4;
                offset1 += 4;
                offset2 += 4;
                offset3 += 4;
                position += 18;
            } while (--x != 0);
            offset += increment;
            offset1 += increment;
            offset2 += increment;
            offset3 += increment;
            position += fromSkew;
        }
        return;
    }
    // General path: blocks on the right and bottom edges are clipped so no pixel outside width by
    // height is written.
    while (height > 0) {
        for (x = width; x > 0; ) {
            int cb = buffer[position + 16];
            int cr = buffer[position + 17];
            bool inner;
            bool outer = false;
            // x is the number of columns still to fill. When x is 4 or more, this branch writes
            // column 3 and sets outer, which makes every later column test pass, so columns 3 down
            // to 0 are written. When x is 3, writing starts at column 2, and so on, like a switch
            // that falls through.
            if (x < 1 || x > 3) {
                inner = false;
                // height is the number of rows left. Because height > 0 inside the loop, this test
                // means four or more rows, so the whole column is written. Heights 3, 2 and 1 join
                // the cascade lower down and skip the rows below the region.
                if (height < 1 || height > 3) {
                    decoder.ᜀ(out raster[offset3 + 3], buffer[position + 15], cb, cr);
                    inner = true;
                }
                if (height == 3 || inner) {
                    decoder.ᜀ(out raster[offset2 + 3], buffer[position + 11], cb, cr);
                    inner = true;
                }
                if (height == 2 || inner) {
                    decoder.ᜀ(out raster[offset1 + 3], buffer[position + 7], cb, cr);
                    inner = true;
                }
                if (height == 1 || inner) {
                    decoder.ᜀ(out raster[offset + 3], buffer[position + 3], cb, cr);
                }
                outer = true;
            }
            if (x == 3 || outer) {
                inner = false;
                if (height < 1 || height > 3) {
                    decoder.ᜀ(out raster[offset3 + 2], buffer[position + 14], cb, cr);
                    inner = true;
                }
                if (height == 3 || inner) {
                    decoder.ᜀ(out raster[offset2 + 2], buffer[position + 10], cb, cr);
                    inner = true;
                }
                if (height == 2 || inner) {
                    decoder.ᜀ(out raster[offset1 + 2], buffer[position + 6], cb, cr);
                    inner = true;
                }
                if (height == 1 || inner) {
                    decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
                }
                outer = true;
            }
            if (x == 2 || outer) {
                inner = false;
                if (height < 1 || height > 3) {
                    decoder.ᜀ(out raster[offset3 + 1], buffer[position + 13], cb, cr);
                    inner = true;
                }
                if (height == 3 || inner) {
                    decoder.ᜀ(out raster[offset2 + 1], buffer[position + 9], cb, cr);
                    inner = true;
                }
                if (height == 2 || inner) {
                    decoder.ᜀ(out raster[offset1 + 1], buffer[position + 5], cb, cr);
                    inner = true;
                }
                if (height == 1 || inner) {
                    decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
                }
                outer = true;
            }
            if (x == 1 || outer) {
                inner = false;
                if (height < 1 || height > 3) {
                    decoder.ᜀ(out raster[offset3], buffer[position + 12], cb, cr);
                    inner = true;
                }
                if (height == 3 || inner) {
                    decoder.ᜀ(out raster[offset2], buffer[position + 8], cb, cr);
                    inner = true;
                }
                if (height == 2 || inner) {
                    decoder.ᜀ(out raster[offset1], buffer[position + 4], cb, cr);
                    inner = true;
                }
                if (height == 1 || inner) {
                    decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
                }
            }
            // offset moves only by the columns actually written, so across a row it advances
            // exactly width and increment stays valid. For width 6, it moves 4 and then 2.
            // position still skips a whole 18-byte block even when the block was clipped.
            if (x >= 4) {
                offset += 4;
                offset1 += 4;
                offset2 += 4;
                offset3 += 4;
                x -= 4;
            } else {
                offset += x;
                offset1 += x;
                offset2 += x;
                offset3 += x;
                x = 0;
            }
            position += 18;
        }
        // A final block row of 1 to 4 rows ends the decode here, before height could go to zero or
        // below.
        if (height <= 4) {
            return;
        }
        height -= 4;
        offset += increment;
        offset1 += increment;
        offset2 += increment;
        offset3 += increment;
        position += fromSkew;
    }
}
/// <summary>
/// Same scheme for 4x2 blocks of 10 bytes: the top row at position..+3, the bottom row at +4..+7,
/// then Cb at +8 and Cr at +9. offset1 is the raster row below offset.
/// </summary>
private static void DecodeBlockRows(PixelDecoder decoder, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int position, int fromSkew) {
    int offset1 = offset + width + toSkew;
    // After a block row, offset has moved width, so adding width + 2*toSkew reaches two rows down.
    // With width 8 and toSkew 2, offset goes 8 + 12 = 20 = 2*(8+2).
    int increment = 2 * toSkew + width;
    // Source skew in bytes at 10 bytes per 4 columns.
    fromSkew = fromSkew / 4 * 10;
    // Fast path for whole blocks only. Width must be nonzero for the do/while.
    if ((width & 3) == 0 && (height & 1) == 0) {
        for (; height >= 2; height -= 2) {
            x = width >> 2;
            do {
                int cb = buffer[position + 8];
                int cr = buffer[position + 9];
                decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
                decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
                decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
                decoder.ᜀ(out raster[offset + 3], buffer[position + 3], cb, cr);
                decoder.ᜀ(out raster[offset1], buffer[position + 4], cb, cr);
                decoder.ᜀ(out raster[offset1 + 1], buffer[position + 5], cb, cr);
                decoder.ᜀ(out raster[offset1 + 2], buffer[position + 6], cb, cr);
                decoder.ᜀ(out raster[offset1 + 3], buffer[position + 7], cb, cr);
                offset += 4;
                offset1 += 4;
                position += 10;
            } while (--x != 0);
            offset += increment;
            offset1 += increment;
            position += fromSkew;
        }
        return;
    }
    while (height > 0) {
        for (x = width; x > 0; ) {
            int cb = buffer[position + 8];
            int cr = buffer[position + 9];
            bool outer = false;
            // Column clipping falls through as in DecodeWideBlock. When only one row is left,
            // height != 1 fails and the bottom row of the block is not written.
            if (x < 1 || x > 3) {
                if (height != 1) {
                    decoder.ᜀ(out raster[offset1 + 3], buffer[position + 7], cb, cr);
                }
                decoder.ᜀ(out raster[offset + 3], buffer[position + 3], cb, cr);
                outer = true;
            }
            if (x == 3 || outer) {
                if (height != 1) {
                    decoder.ᜀ(out raster[offset1 + 2], buffer[position + 6], cb, cr);
                }
                decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
                outer = true;
            }
            if (x == 2 || outer) {
                if (height != 1) {
                    decoder.ᜀ(out raster[offset1 + 1], buffer[position + 5], cb, cr);
                }
                decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
                outer = true;
            }
            if (x == 1 || outer) {
                if (height != 1) {
                    decoder.ᜀ(out raster[offset1], buffer[position + 4], cb, cr);
                }
                decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            }
            // offset advances by the columns written, so it totals width per row. position always
            // steps a full 10-byte block.
            if (x >= 4) {
                offset += 4;
                offset1 += 4;
                x -= 4;
            } else {
                offset += x;
                offset1 += x;
                x = 0;
            }
            position += 10;
        }
        // One or two remaining rows finish the region here.
        if (height <= 2) {
            return;
        }
        height -= 2;
        offset += increment;
        offset1 += increment;
        position += fromSkew;
    }
}
/// <summary>
/// Each block is 4x1 pixels: 4 luminance bytes, then Cb and Cr. fromSkew is turned from columns
/// into bytes at 6 bytes per 4 columns. The do/while requires height to be at least 1.
/// </summary>
private static void DecodeBlockColumns(PixelDecoder decoder, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int position, int fromSkew) {
    fromSkew = fromSkew / 4 * 6;
    do {
        // Full 4-column blocks first. width >> 2 is zero for widths under 4, so those widths are
        // handled only by the partial block below.
        for (x = width >> 2; x > 0; x--) {
            int cb = buffer[position + 4];
            int cr = buffer[position + 5];
            decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
            decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
            decoder.ᜀ(out raster[offset + 3], buffer[position + 3], cb, cr);
            offset += 4;
            position += 6;
        }
        // The last block is partial but still spans 6 bytes. For width 7, one full block is
        // written, then remainder 3 writes offset+2, +1 and +0. offset then ends 7 past its row
        // start and position moves 6 more.
        if ((width & 3) != 0) {
            int cb = buffer[position + 4];
            int cr = buffer[position + 5];
            int remainder = width & 3;
            if (remainder == 3) {
                decoder.ᜀ(out raster[offset + 2], buffer[position + 2], cb, cr);
            }
            if (remainder >= 2) {
                decoder.ᜀ(out raster[offset + 1], buffer[position + 1], cb, cr);
            }
            decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            offset += remainder;
            position += 6;
        }
        // toSkew moves offset from the end of this row to the start of the next one.
        offset += toSkew;
        position += fromSkew;
    } while (--height != 0);
}
/// <summary>
/// 1x1 blocks of 3 bytes: luminance, Cb, Cr. Width and height must both be at least 1, since both
/// loops are do/while.
/// </summary>
private static void DecodeRunLiterals(PixelDecoder decoder, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int position, int fromSkew) {
    // 3 bytes per skipped source column.
    fromSkew *= 3;
    do {
        x = width;
        do {
            int cb = buffer[position + 1];
            int cr = buffer[position + 2];
            decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            offset++;
            position += 3;
        } while (--x != 0);
        // offset and position step past each row's skew before the next row starts.
        offset += toSkew;
        position += fromSkew;
    } while (--height != 0);
}
/// <summary>
/// 1x2 blocks of 4 bytes: the top pixel's luminance, the bottom pixel's luminance, then Cb and Cr.
/// offset2 is the raster row directly below offset. Width must be at least 1 because of the
/// do/while.
/// </summary>
private static void DecodeStripedBlock(PixelDecoder decoder, int[] raster, int offset, int toSkew, int x, int y, int width, int height, byte[] buffer, int position, int fromSkew) {
    // Each column is one 4-byte block, so 5 columns become 20 bytes.
    fromSkew = fromSkew * 4;
    int offset2 = offset + width + toSkew;
    while (height >= 2) {
        x = width;
        do {
            int cb = buffer[position + 2];
            int cr = buffer[position + 3];
            decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            decoder.ᜀ(out raster[offset2], buffer[position + 1], cb, cr);
            offset++;
            offset2++;
            position += 4;
        } while (--x != 0);
        // After a row pair, both offsets have moved width, so width + 2*toSkew brings each two
        // rows down. With width 5 and toSkew 3, offset goes 5 + 11 = 16 = 2*(5+3).
        offset += toSkew * 2 + width;
        offset2 += toSkew * 2 + width;
        position += fromSkew;
        height -= 2;
    }
    // For an odd height, the last row uses only each block's top luminance byte. position still
    // advances 4 bytes per block.
    if (height == 1) {
        x = width;
        do {
            int cb = buffer[position + 2];
            int cr = buffer[position + 3];
            decoder.ᜀ(out raster[offset], buffer[position], cb, cr);
            offset++;
            position += 4;
        } while (--x != 0);
    }
}
}
