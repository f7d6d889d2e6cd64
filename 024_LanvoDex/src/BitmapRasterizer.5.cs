partial class BitmapRasterizer:ReaderBase
{
   /// <summary>
   /// is_inline is kept in isFlagged, which decides at the end of Read whether the decoded bitmap
   /// is composed onto the page bitmap or stored in the stream decoder.
   /// </summary>
   internal BitmapRasterizer(ExecutionContext g, bool is_inline):base(g)
   {
      this.flags = new FlagSet();
      this.decoder = new CodeCodec();
      this.isFlagged = is_inline;
   }

   public override void Read()
   {
      base.Read();

      // ReadFlags has to run before any GetFlagValue call, because it loads the flag byte that
      // those calls read.
      ReadFlags();

      // Each of the next four fields is read as four shorts and joined by ToInt32: the grid column
      // count, the row count, and the origin x0 and y0.
      short[] w_image_params = new short[4];
      streamDecoder.ReadBytes(w_image_params);
      int column_width = decoder.ToInt32(w_image_params);

      short[] h_image_params = new short[4];
      streamDecoder.ReadBytes(h_image_params);
      int row_height = decoder.ToInt32(h_image_params);

      short[] x_image_params = new short[4];
      streamDecoder.ReadBytes(x_image_params);
      int x0 = decoder.ToInt32(x_image_params);

      short[] y_image_params = new short[4];
      streamDecoder.ReadBytes(y_image_params);
      int y0 = decoder.ToInt32(y_image_params);

      // These two-short fields give the step components x1 and y1, which move the cell position
      // from one grid cell to the next.
      short[] stroke_width = new short[2];
      streamDecoder.ReadBytes(stroke_width);
      int x1 = decoder.ToInt16(stroke_width);

      short[] stroke_color = new short[2];
      streamDecoder.ReadBytes(stroke_color);
      int y1 = decoder.ToInt16(stroke_color);

      // The first referred segment is cast to RasterPage and supplies the pattern list, so the
      // referral array must not be empty.
      int[] array_params = segmentHeader.GetReferredSegments();
      ContextualOperationBase ar = streamDecoder.FindSegment(array_params[0]);

      RasterPage rc = (RasterPage)(object)ar;

      // bitsPerValue ends as the number of bits needed to index every pattern: with 5 patterns, n
      // goes 1, 2, 4, 8 and bitsPerValue is 3; with 0 or 1 pattern it stays 0, so no planes are
      // decoded and every cell uses pattern 0.
      int bitsPerValue = 0;
      int n = 1;
      while (n < rc.GetPatternCount())
      {
         bitsPerValue++;
         n <<= 1;
      }

      BitRow firstPattern = rc.GetPatterns()[0];
      int patternWidth = firstPattern.GetWidth();
      int patternHeight = firstPattern.GetHeight();
      bool useMmr = flags.GetFlagValue("") != 0;
      int template = flags.GetFlagValue("");

      // The arithmetic decoder is reset and started only when MMR decoding is off.
      if (!useMmr)
      {
         arithmeticDecoder.ResetGenericContexts(template, (PdfFormField)null);
         arithmeticDecoder.Start();
      }

      int defaultPixel = flags.GetFlagValue("");
      // The region is filled with the default pixel first, so skipped or uncovered cells keep that
      // value.
      BitRow bitmap = new BitRow(regionWidth, regionHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
      bitmap.Fill(defaultPixel);

      bool enableSkip = flags.GetFlagValue("") != 0;
      BitRow skipBitmap = null;

      if (enableSkip)
      {
         skipBitmap = new BitRow(column_width, row_height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
         skipBitmap.Fill(0);

         for (int x = 0; x < row_height; x++)
         {
            for (int y = 0; y < column_width; y++)
            {
               // Grid positions carry 8 fractional bits, so they are shifted right by 8 before
               // being compared with the region size; a cell is marked when its pattern would lie
               // wholly outside the region. For example, gridX = -2560 with patternWidth 4 gives
               // (-2556) >> 8 = -10, which is <= 0.
               int gridX = x0 + x * y1 + y * x1;
               int gridY = y0 + x * x1 - y * y1;

               if (((gridX + patternWidth) >> 8) <= 0
                  || (gridX >> 8) >= regionWidth
                  || ((gridY + patternHeight) >> 8) <= 0
                  || (gridY >> 8) >= regionHeight)
               {
                  skipBitmap.SetPixel(x, y, 1);
               }
            }
         }
      }

      int[] grayValues = new int[column_width * row_height];
      short[] atX = new short[4];
      short[] atY = new short[4];

      // These are four adaptive pixel offsets for generic decoding, and only the first x offset
      // depends on the template.
      atX[0] = (short)(template <= 1 ? 3 : 2);
      atY[0] = -1;
      atX[1] = -3;
      atY[1] = -1;
      atX[2] = 2;
      atY[2] = -2;
      atX[3] = -2;
      atY[3] = -2;

      // Planes are decoded from the most significant bit down, and each bit is XORed with the
      // lowest bit gathered so far, turning Gray code into binary. For example, a value of 1
      // followed by a plane pixel of 1 gives bit 0 and a value of 2.
      for (int plane = bitsPerValue - 1; plane >= 0; plane--)
      {
         BitRow planeBitmap = new BitRow(column_width, row_height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
         planeBitmap.DecodeGeneric(useMmr, template, false, enableSkip, skipBitmap, atX, atY, -1);

         // n restarts for each plane, so each plane walks grayValues in the same row-major order.
         n = 0;
         for (int row = 0; row < row_height; row++)
         {
            for (int col = 0; col < column_width; col++)
            {
               int bit = planeBitmap.GetPixel(col, row) ^ (grayValues[n] & 1);
               grayValues[n] = (grayValues[n] << 1) | bit;
               n++;
            }
         }
      }

      int combinationOperator = flags.GetFlagValue("");
      n = 0;

      for (int row = 0; row < row_height; row++)
      {
         // cellX and cellY start at the row origin and step by (x1, -y1) per column, which repeats
         // the gridX and gridY formulas of the skip test.
         int cellX = x0 + row * y1;
         int cellY = y0 + row * x1;

         for (int col = 0; col < column_width; col++)
         {
            if (!(enableSkip && skipBitmap.GetPixel(row, col) == 1))
            {
               // The accumulated gray value indexes the pattern list directly, so it must be below
               // the pattern count.
               BitRow pattern = rc.GetPatterns()[grayValues[n]];
               bitmap.Compose(pattern, cellX >> 8, cellY >> 8, combinationOperator);
            }

            cellX += x1;
            cellY -= y1;
            n++;
         }
      }

      // In this case the region is composed onto the page bitmap at regionX and regionY with the
      // operator from regionFlags, and it is not stored. Otherwise it takes the segment number and
      // is appended to the stream decoder.
      if (this.isFlagged)
      {
         Handle pageSegment = streamDecoder.FindPageSegment(segmentHeader.GetPageAssociation());
         BitRow pageBitmap = pageSegment.GetPageBitmap();
         int externalOperator = regionFlags.GetFlagValue("");
         pageBitmap.Compose(bitmap, regionX, regionY, externalOperator);
         return;
      }

      bitmap.Number = segmentHeader.GetSegmentNumber();
      streamDecoder.AppendBitmap(bitmap);
   }

   private void ReadFlags()
   {
      // One byte from the stream holds all the flags that setFlags parses.
      short t = streamDecoder.ReadByte();
      flags.setFlags(t);
   }

}
