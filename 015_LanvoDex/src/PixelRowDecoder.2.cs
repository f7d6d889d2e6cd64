internal partial class PixelRowDecoder {
 /// <summary>
 /// Decodes rows of three-byte pixel groups. Each group's first byte and its two following bytes, u
 /// and v, go to fro, which writes one pixel. pixelPadding is the count of pixels skipped at each
 /// row end. Both do-while loops run their body before testing, so width and height are taken to be
 /// at least one.
 /// </summary>
 private static void DecodeStripRows(PixelRowDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width, int height, byte[] source, int sourceIndex, int sourcePadding) {
  // sourcePadding arrives as a pixel count and becomes a byte count at three bytes per pixel, so 5
  // becomes 15.
  sourcePadding *= 3;
  do {
   count = width;
   do {
    int u = source[sourceIndex + 1];
    int v = source[sourceIndex + 2];
    decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    pixelIndex++;
    sourceIndex += 3;
   } while ((count = count - 1) != 0);
   pixelIndex += pixelPadding;
   sourceIndex += sourcePadding;
  } while ((height = height - 1) != 0);
 }
 /// <summary>
 /// Decodes 4-wide, 2-high blocks of 10 bytes. Bytes 0-3 feed the top row and bytes 4-7 feed the
 /// row below. Bytes 8 and 9 are the u and v that all eight pixels share. pixelIndex walks the
 /// upper row of each pair and nextRow walks the lower one.
 /// </summary>
 private static void DecodeHalfBlockRows(PixelRowDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width, int height, byte[] source, int sourceIndex, int sourcePadding) {
  int u;
  int v;
  bool fallThrough;
  // Start of the second row, one full stride (width plus padding) below pixelIndex.
  int nextRow = pixelIndex + width + pixelPadding;
  // After a pass, pixelIndex sits width pixels into its row, and this skip lands it two strides
  // on. With width 8 and padding 2, 8 + 12 = 20 = 2 * 10.
  int rowSkip = 2 * pixelPadding + width;
  // Four skipped columns cost one 10-byte block, so 8 becomes 20. The integer division truncates,
  // so 6 gives 15.
  sourcePadding = sourcePadding * 10 / 4;
  // The fast path handles only sizes that divide evenly into whole blocks, so it needs no
  // per-pixel bounds checks.
  if ((height & 3) == 0 && (width & 3) == 0) {
   while (height >= 2) {
    count = width >> 2;
    do {
     u = source[sourceIndex + 8];
     v = source[sourceIndex + 9];
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
     decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
     decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
     decoder.fro(out pixels[pixelIndex + 3], (int) (source[sourceIndex + 3]), u, v);
     decoder.fro(out pixels[nextRow], (int) (source[sourceIndex + 4]), u, v);
     decoder.fro(out pixels[nextRow + 1], (int) (source[sourceIndex + 5]), u, v);
     decoder.fro(out pixels[nextRow + 2], (int) (source[sourceIndex + 6]), u, v);
     decoder.fro(out pixels[nextRow + 3], (int) (source[sourceIndex + 7]), u, v);
     pixelIndex += 4;
     nextRow += 4;
     sourceIndex += 10;
    } while ((count = count - 1) != 0);
    pixelIndex += rowSkip;
    nextRow += rowSkip;
    sourceIndex += sourcePadding;
    height -= 2;
   }
   return;
  }
  // The general path handles ragged right and bottom edges. A partial block still consumes all 10
  // source bytes.
  while (height > 0) {
   count = width;
   while (count > 0) {
    u = source[sourceIndex + 8];
    v = source[sourceIndex + 9];
    fallThrough = false;
    // The fallThrough flag imitates switch fall-through. A count of 4 or more writes columns 3, 2,
    // 1 and 0, a count of 3 writes columns 2 to 0, and so on. Within each block, pixels are
    // written from right to left.
    if (count >= 4) {
     // On a lone final row there is no lower row, so the writes to nextRow are skipped.
     if (height != 1) {
      decoder.fro(out pixels[nextRow + 3], (int) (source[sourceIndex + 7]), u, v);
     }
     decoder.fro(out pixels[pixelIndex + 3], (int) (source[sourceIndex + 3]), u, v);
     fallThrough = true;
    }
    if (count == 3 || fallThrough) {
     if (height != 1) {
      decoder.fro(out pixels[nextRow + 2], (int) (source[sourceIndex + 6]), u, v);
     }
     decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
     fallThrough = true;
    }
    if (count == 2 || fallThrough) {
     if (height != 1) {
      decoder.fro(out pixels[nextRow + 1], (int) (source[sourceIndex + 5]), u, v);
     }
     decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
     fallThrough = true;
    }
    if (count == 1 || fallThrough) {
     if (height != 1) {
      decoder.fro(out pixels[nextRow], (int) (source[sourceIndex + 4]), u, v);
     }
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    }
    // Advancing by the partial count keeps the pointers exactly width past the row start. With
    // width 6, the pointers move 4 and then 2, so rowSkip still lands on the next pair.
    if (count >= 4) {
     pixelIndex += 4;
     nextRow += 4;
     count -= 4;
    } else {
     pixelIndex += count;
     nextRow += count;
     count = 0;
    }
    sourceIndex += 10;
   }
   // Once two or fewer rows remain, they were covered by this pass, so the method stops before
   // stepping past the end.
   if (height <= 2) {
    return;
   }
   height -= 2;
   pixelIndex += rowSkip;
   nextRow += rowSkip;
   sourceIndex += sourcePadding;
  }
 }
 /// <summary>
 /// Decodes a single row at a time from 6-byte groups. Four first bytes feed four adjacent pixels,
 /// and bytes 4 and 5 are the shared u and v. When width is not a multiple of four, one extra group
 /// supplies the last 1 to 3 pixels.
 /// </summary>
 private static void DecodeQuadRows(PixelRowDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width, int height, byte[] source, int sourceIndex, int sourcePadding) {
  int u;
  int v;
  int rest;
  do {
   // Only whole groups of four are counted here. The remainder is handled after this loop.
   count = width >> 2;
   do {
    u = source[sourceIndex + 4];
    v = source[sourceIndex + 5];
    decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
    decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
    decoder.fro(out pixels[pixelIndex + 3], (int) (source[sourceIndex + 3]), u, v);
    pixelIndex += 4;
    sourceIndex += 6;
   } while ((count = count - 1) != 0);
   // A partial group still reads u and v from offsets 4 and 5 and consumes a full 6 bytes.
   if ((width & 3) != 0) {
    u = source[sourceIndex + 4];
    v = source[sourceIndex + 5];
    rest = width & 3;
    if (rest == 3) {
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
     decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
     decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
    } else if (rest == 2) {
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
     decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
    } else if (rest == 1) {
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    }
    pixelIndex += rest;
    sourceIndex += 6;
   }
   pixelIndex += pixelPadding;
   // Padding columns convert at 6 bytes per 4 pixels, so 4 becomes 6. The conversion is recomputed
   // each row because sourcePadding itself is not changed.
   sourceIndex += sourcePadding * 6 / 4;
  } while ((height = height - 1) != 0);
 }
 /// <summary>
 /// Decodes 1-wide, 2-high column pairs of 4 bytes each. The first two bytes feed the upper and
 /// lower pixel, and the last two are the shared u and v. An odd final row is decoded alone from
 /// the same 4-byte layout, using only the first byte of each group.
 /// </summary>
 private static void DecodePairRows(PixelRowDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width, int height, byte[] source, int sourceIndex, int sourcePadding) {
  int u;
  int v;
  // nextRow tracks the same column one stride below pixelIndex.
  int nextRow = pixelIndex + width + pixelPadding;
  // Each skipped column is one 4-byte pair; 5 becomes 20 bytes.
  sourcePadding = sourcePadding * 4;
  while (height >= 2) {
   count = width;
   do {
    u = source[sourceIndex + 2];
    v = source[sourceIndex + 3];
    decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    decoder.fro(out pixels[nextRow], (int) (source[sourceIndex + 1]), u, v);
    pixelIndex++;
    nextRow++;
    sourceIndex += 4;
   } while ((count = count - 1) != 0);
   // This moves both pointers two strides ahead, matching rowSkip in DecodeHalfBlockRows.
   pixelIndex += pixelPadding * 2 + width;
   nextRow += pixelPadding * 2 + width;
   sourceIndex += sourcePadding;
   height -= 2;
  }
  // The upper-row byte is used and the lower-row byte is stepped over, since sourceIndex still
  // advances 4 per column.
  if (height == 1) {
   count = width;
   do {
    u = source[sourceIndex + 2];
    v = source[sourceIndex + 3];
    decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
    pixelIndex++;
    sourceIndex += 4;
   } while ((count = count - 1) != 0);
  }
 }
 /// <summary>
 /// Decodes 4x4 blocks of 18 bytes. Bytes 0-15 are the sixteen pixels row by row, four per row, and
 /// bytes 16 and 17 are the shared u and v. Four pointers, pixelIndex and row1 to row3, track the
 /// block's four output rows.
 /// </summary>
 private static void DecodeBlockRows(PixelRowDecoder decoder, int[] pixels, int pixelIndex, int pixelPadding, int count, int reserved, int width, int height, byte[] source, int sourceIndex, int sourcePadding) {
  int u;
  int v;
  bool rowFallThrough;
  bool columnFallThrough;
  int row1 = pixelIndex + width + pixelPadding;
  int row2 = row1 + width + pixelPadding;
  int row3 = row2 + width + pixelPadding;
  // From width pixels into row 0, one padding reaches row 1, and three more strides reach row 4.
  // This gives 3 * width + 4 * padding, so width 8 and padding 2 add 32 to 8, reaching 40 = 4 *
  // 10.
  int blockSkip = 3 * width + 4 * pixelPadding;
  // Four skipped columns cost one 18-byte block, so 4 becomes 18. The division truncates other
  // counts.
  sourcePadding = sourcePadding * 18 / 4;
  // The fast path needs both dimensions divisible by four so that every block is whole.
  if ((height & 3) == 0 && (width & 3) == 0) {
   while (height >= 4) {
    count = width >> 2;
    do {
     u = source[sourceIndex + 16];
     v = source[sourceIndex + 17];
     decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
     decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
     decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
     decoder.fro(out pixels[pixelIndex + 3], (int) (source[sourceIndex + 3]), u, v);
     decoder.fro(out pixels[row1], (int) (source[sourceIndex + 4]), u, v);
     decoder.fro(out pixels[row1 + 1], (int) (source[sourceIndex + 5]), u, v);
     decoder.fro(out pixels[row1 + 2], (int) (source[sourceIndex + 6]), u, v);
     decoder.fro(out pixels[row1 + 3], (int) (source[sourceIndex + 7]), u, v);
     decoder.fro(out pixels[row2], (int) (source[sourceIndex + 8]), u, v);
     decoder.fro(out pixels[row2 + 1], (int) (source[sourceIndex + 9]), u, v);
     decoder.fro(out pixels[row2 + 2], (int) (source[sourceIndex + 10]), u, v);
     decoder.fro(out pixels[row2 + 3], (int) (source[sourceIndex + 11]), u, v);
     decoder.fro(out pixels[row3], (int) (source[sourceIndex + 12]), u, v);
     decoder.fro(out pixels[row3 + 1], (int) (source[sourceIndex + 13]), u, v);
     decoder.fro(out pixels[row3 + 2], (int) (source[sourceIndex + 14]), u, v);
     decoder.fro(out pixels[row3 + 3], (int) (source[sourceIndex + 15]), u, v);
     pixelIndex += 4;
     row1 += 4;
     row2 += 4;
     row3 += 4;
     sourceIndex += 18;
    } while ((count = count - 1) != 0);
    pixelIndex += blockSkip;
    row1 += blockSkip;
    row2 += blockSkip;
    row3 += blockSkip;
    sourceIndex += sourcePadding;
    height -= 4;
   }
   return;
  }
  // At edges, columnFallThrough selects how many columns of the block to write and rowFallThrough
  // selects how many rows. Each uses switch-style cascading. With height 2, only row1 and
  // pixelIndex are written for each chosen column.
  while (height > 0) {
   count = width;
   while (count > 0) {
    u = source[sourceIndex + 16];
    v = source[sourceIndex + 17];
    rowFallThrough = false;
    columnFallThrough = false;
    if (count >= 4) {
     if (height >= 4) {
      decoder.fro(out pixels[row3 + 3], (int) (source[sourceIndex + 15]), u, v);
      rowFallThrough = true;
     }
     if (height == 3 || rowFallThrough) {
      decoder.fro(out pixels[row2 + 3], (int) (source[sourceIndex + 11]), u, v);
      rowFallThrough = true;
     }
     if (height == 2 || rowFallThrough) {
      decoder.fro(out pixels[row1 + 3], (int) (source[sourceIndex + 7]), u, v);
      rowFallThrough = true;
     }
     if (height == 1 || rowFallThrough) {
      decoder.fro(out pixels[pixelIndex + 3], (int) (source[sourceIndex + 3]), u, v);
     }
     columnFallThrough = true;
    }
    if (count == 3 || columnFallThrough) {
     // rowFallThrough is cleared for each column so the row cascade restarts from the current
     // height.
     rowFallThrough = false;
     if (height >= 4) {
      decoder.fro(out pixels[row3 + 2], (int) (source[sourceIndex + 14]), u, v);
      rowFallThrough = true;
     }
     if (height == 3 || rowFallThrough) {
      decoder.fro(out pixels[row2 + 2], (int) (source[sourceIndex + 10]), u, v);
      rowFallThrough = true;
     }
     if (height == 2 || rowFallThrough) {
      decoder.fro(out pixels[row1 + 2], (int) (source[sourceIndex + 6]), u, v);
      rowFallThrough = true;
     }
     if (height == 1 || rowFallThrough) {
      decoder.fro(out pixels[pixelIndex + 2], (int) (source[sourceIndex + 2]), u, v);
     }
     columnFallThrough = true;
    }
    if (count == 2 || columnFallThrough) {
     rowFallThrough = false;
     if (height >= 4) {
      decoder.fro(out pixels[row3 + 1], (int) (source[sourceIndex + 13]), u, v);
      rowFallThrough = true;
     }
     if (height == 3 || rowFallThrough) {
      decoder.fro(out pixels[row2 + 1], (int) (source[sourceIndex + 9]), u, v);
      rowFallThrough = true;
     }
     if (height == 2 || rowFallThrough) {
      decoder.fro(out pixels[row1 + 1], (int) (source[sourceIndex + 5]), u, v);
      rowFallThrough = true;
     }
     if (height == 1 || rowFallThrough) {
      decoder.fro(out pixels[pixelIndex + 1], (int) (source[sourceIndex + 1]), u, v);
     }
     columnFallThrough = true;
    }
    if (count == 1 || columnFallThrough) {
     rowFallThrough = false;
     if (height >= 4) {
      decoder.fro(out pixels[row3], (int) (source[sourceIndex + 12]), u, v);
      rowFallThrough = true;
     }
     if (height == 3 || rowFallThrough) {
      decoder.fro(out pixels[row2], (int) (source[sourceIndex + 8]), u, v);
      rowFallThrough = true;
     }
     if (height == 2 || rowFallThrough) {
      decoder.fro(out pixels[row1], (int) (source[sourceIndex + 4]), u, v);
      rowFallThrough = true;
     }
     if (height == 1 || rowFallThrough) {
      decoder.fro(out pixels[pixelIndex], (int) (source[sourceIndex]), u, v);
     }
    }
    // A partial block advances the pointers by its actual count, so after a row of blocks they sit
    // exactly width into their rows and blockSkip stays valid.
    if (count >= 4) {
     pixelIndex += 4;
     row1 += 4;
     row2 += 4;
     row3 += 4;
     count -= 4;
    } else {
     pixelIndex += count;
     row1 += count;
     row2 += count;
     row3 += count;
     count = 0;
    }
    sourceIndex += 18;
   }
   // When four or fewer rows remained, this band finished them. Otherwise the method drops four
   // rows and moves to the next band.
   if (height <= 4) {
    return;
   }
   height -= 4;
   pixelIndex += blockSkip;
   row1 += blockSkip;
   row2 += blockSkip;
   row3 += blockSkip;
   sourceIndex += sourcePadding;
  }
 }
}
