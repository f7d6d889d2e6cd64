/*
 * Decodes a symbol dictionary segment into a set of bitmaps. Decode first calls ReadHeader, which
 * loads the flag word, the pixel offset pairs and the exported and new symbol counts in stream
 * order. It then takes the exported images of each referred segment whose kol.ncz() is zero as
 * input symbols. New symbols are decoded one height class at a time, either through tables and kom
 * or through kon, depending on a flag. Alternating skip and export runs then choose which input
 * and new symbols land in images, which GetPages returns.
 */
using System;
using System.IO;

internal class FaxDecoder : DecoderBase
{
    /// <summary>
    /// Exposes exportedCount, which is the length of images once Decode has finished; other
    /// decoders read the field directly when they sum their inputs.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetPageCount()
    {
      return exportedCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPageCount(int A_0)
    {
      exportedCount = A_0;
    }

    /// <summary>
    /// Number of symbols this segment keeps in images; it is read in ReadHeader and checked in
    /// Decode against the input count plus newCount.
    /// </summary>
    internal int exportedCount;
    /// <summary>
    /// Number of symbols this segment decodes itself, in addition to the symbols inherited from
    /// referred segments.
    /// </summary>
    internal int newCount;
    internal BitImage[] images;
    internal FlagReader flags = new FlagReader();
    internal DecodeNode primaryNode;
    internal DecodeNode refinementNode;
    internal ArrayReader tables = new ArrayReader();
    internal BitPacker packer = new BitPacker();
    internal RowBuilder rowBuilder = new RowBuilder();
    /// <summary>
    /// Four offset pairs read in ReadHeader: all four when the second flag is zero, otherwise only
    /// the first. They are passed to DecodeRows for directly decoded symbols.
    /// </summary>
    internal short[] atX = new short[4];
    internal short[] atY = new short[4];
    /// <summary>
    /// Two offset pairs for refinement decoding, read only when refinement is on and its template
    /// is zero.
    /// </summary>
    internal short[] refAtX = new short[2];
    internal short[] refAtY = new short[2];

    public FaxDecoder(DecoderContext A_0) : base(A_0)
    {
    }

    public override void Decode()
    {
      ReadHeader();
      int inputCount = 0;
      // Referred segments are visited twice in the same order, first to size the symbol array and
      // then to fill it, so both passes must use the same ncz() filter.
      int segmentCount = kol.ndb();
      int[] segmentIds = kol.ndc();
      for (int s = 0; s < segmentCount; ++s)
      {
        DecoderBase segment = kop.apav(segmentIds[s]);
        if (segment.kol.ncz() == 0)
          inputCount += ((FaxDecoder)segment).exportedCount;
      }

      // The int.MaxValue test keeps inputCount + newCount from overflowing before it is used as an
      // array size. Exporting more symbols than exist is rejected.
      if (newCount < 0 || exportedCount < 0 || newCount > int.MaxValue - inputCount || exportedCount > inputCount + newCount)
        throw new InvalidDataException("Invalid symbol dictionary counts.");

      // codeLength is the bit width needed to index every symbol. For 5 symbols, n goes 1, 2, 4,
      // 8, so codeLength is 3; a total of 0 or 1 gives 0.
      int codeLength = 0;
      for (int n = 1; n < inputCount + newCount; n <<= 1)
        ++codeLength;

      BitImage[] symbols = new BitImage[inputCount + newCount];
      int symbolIndex = 0;
      // Ends up as the last referred segment that contributes inputs; its decode nodes may seed
      // this segment's contexts.
      FaxDecoder lastInput = null;
      for (int s = 0; s < segmentCount; ++s)
      {
        DecoderBase segment = kop.apav(segmentIds[s]);
        if (segment.kol.ncz() != 0)
          continue;
        lastInput = (FaxDecoder)segment;
        for (int p = 0; p < lastInput.exportedCount; ++p)
          symbols[symbolIndex++] = lastInput.images[p];
      }

      int[][] heightTable = null;
      int[][] widthTable = null;
      int[][] sizeTable = null;
      int[][] aggregateTable = null;
      // Each GetFlagValue call takes a successive field, so these calls must stay in this order.
      // The same holds for later flag reads.
      bool huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
      int heightSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      int widthSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      int sizeSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      int aggregateSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      // Any selector other than the ones matched leaves its table null.
      if (huffman)
      {
        if (heightSelect == 0)
          heightTable = tables.ahpd;
        else if (heightSelect == 1)
          heightTable = tables.ahpe;
        else
          heightTable = null;

        if (widthSelect == 0)
          widthTable = tables.ahpb;
        else if (widthSelect == 1)
          widthTable = tables.ahpc;
        else
          widthTable = null;

        if (sizeSelect == 0)
          sizeTable = tables.ahpa;
        else
          sizeTable = null;

        if (aggregateSelect == 0)
          aggregateTable = tables.ahpa;
        else
          aggregateTable = null;
      }

      int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      if (!huffman)
      {
        // Reuses the previous dictionary's node only when the context flag is set and an input
        // dictionary exists. Otherwise kon starts from a null node.
        if (contextUsed != 0 && lastInput != null)
          kon.abob(template, lastInput.primaryNode);
        else
          kon.abob(template, (DecodeNode)null);
        kon.abob(codeLength);
        kon.aboc();
      }

      int refinement = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      if (refinement != 0)
      {
        if (contextUsed != 0 && lastInput != null)
          kon.abno(refinementTemplate, lastInput.refinementNode);
        else
          kon.abno(refinementTemplate, (DecodeNode)null);
      }

      int[] widths = new int[newCount];
      int classHeight = 0;
      int decoded = 0;
      // Each outer pass is one height class. A height delta is added to classHeight, and widths
      // are then read as deltas until the width code's abol() returns false.
      while (decoded < newCount)
      {
        int heightDelta;
        if (huffman)
          heightDelta = kom.ahpp(heightTable).abok();
        else
          heightDelta = kon.abno(kon.abnn()).abok();
        classHeight += heightDelta;
        int symbolWidth = 0;
        int totalWidth = 0;
        // Marks the first symbol of this class, so that the collective bitmap can later be cut
        // back into exactly these symbols.
        int classStart = decoded;

        while (true)
        {
          BitCursor widthCode;
          if (huffman)
            widthCode = kom.ahpp(widthTable);
          else
            widthCode = kon.abno(kon.abno());
          if (!widthCode.abol())
            break;
          // A width code that continues after newCount symbols means the stream holds more symbols
          // than the header declared.
          if (decoded >= newCount)
            throw new InvalidDataException("Too many symbols in symbol dictionary.");

          int widthDelta = widthCode.abok();
          symbolWidth += widthDelta;
          // On this path only widths are recorded; the bitmaps come later from one collective
          // bitmap for the whole class.
          if (huffman && refinement == 0)
          {
            widths[decoded] = symbolWidth;
            totalWidth += symbolWidth;
          }
          else if (refinement == 1)
          {
            int instanceCount;
            if (huffman)
              instanceCount = kom.ahpp(aggregateTable).abok();
            else
              instanceCount = kon.abno(kon.abnq()).abok();

            // An instance count of 1 refines one existing symbol at an offset. Any other count
            // builds the symbol from that many placed instances through DecodeTile.
            if (instanceCount == 1)
            {
              int referenceIndex = 0;
              int offsetX = 0;
              int offsetY = 0;
              if (huffman)
              {
                referenceIndex = kop.apau(codeLength);
                offsetX = kom.ahpp(tables.ahpo).abok();
                offsetY = kom.ahpp(tables.ahpo).abok();
                kop.apat();
                kon.aboc();
              }
              else
              {
                referenceIndex = (int)kon.abob((long)codeLength, kon.aboa());
                offsetX = kon.abno(kon.abnv()).abok();
                offsetY = kon.abno(kon.abnw()).abok();
              }
              // A reference can point only to an input symbol or to a new symbol already decoded,
              // never to the current one or a later one.
              if (referenceIndex < 0 || referenceIndex >= inputCount + decoded)
                throw new InvalidDataException("Invalid symbol reference.");
              BitImage reference = symbols[referenceIndex];
              BitImage refined = new BitImage(symbolWidth, classHeight, kon, kom, koo);
              refined.DecodeRegion(refinementTemplate, false, reference, offsetX, offsetY, refAtX, refAtY);
              symbols[inputCount + decoded] = refined;
            }
            else
            {
              BitImage aggregate = new BitImage(symbolWidth, classHeight, kon, kom, koo);
              aggregate.DecodeTile(huffman, true, instanceCount, 0, inputCount + decoded, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, tables.ahpf, tables.ahph, tables.ahpk, tables.ahpo, tables.ahpo, tables.ahpo, tables.ahpo, tables.ahpa, refinementTemplate, refAtX, refAtY, kop);
              symbols[inputCount + decoded] = aggregate;
            }
          }
          else
          {
            // With neither table decoding nor refinement, each symbol's rows are decoded directly
            // with the template and the four offset pairs.
            BitImage symbol = new BitImage(symbolWidth, classHeight, kon, kom, koo);
            symbol.DecodeRows(false, template, false, false, (BitImage)null, atX, atY, 0);
            symbols[inputCount + decoded] = symbol;
          }
          ++decoded;
        }

        if (huffman && refinement == 0)
        {
          // A bitmapSize of zero means the class bitmap follows as raw packed bytes; a nonzero
          // size is handed to DecodeRows.
          int bitmapSize = kom.ahpp(sizeTable).abok();
          kop.apat();
          BitImage collective = new BitImage(totalWidth, classHeight, kon, kom, koo);
          if (bitmapSize != 0)
          {
            collective.DecodeRows(true, 0, false, false, (BitImage)null, (short[])null, (short[])null, bitmapSize);
          }
          else
          {
            int tailBits = totalWidth % 8;
            int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
            // This equals classHeight * rowBytes. For a total width of 13 and a height of 4,
            // rowBytes is 2 and 8 bytes are read.
            int dataLength = classHeight * (totalWidth + 7 >> 3);
            short[] data = new short[dataLength];
            kop.apar(data);
            short[][] rows = rowBuilder.pww(classHeight, rowBytes);
            int dataIndex = 0;
            for (int row = 0; row < classHeight; ++row)
            {
              for (int col = 0; col < rowBytes; ++col)
              {
                rows[row][col] = data[dataIndex];
                ++dataIndex;
              }
            }

            // Bits are unpacked starting at the high bit. The last byte of each row is handled
            // separately and then moves to the next pixel row.
            int pixelRow = 0;
            int pixelCol = 0;
            for (int row = 0; row < classHeight; ++row)
            {
              for (int col = 0; col < rowBytes; ++col)
              {
                if (col == rowBytes - 1)
                {
                  short value = rows[row][col];
                  for (int bit = 7; bit >= tailBits; --bit)
                  {
                    short mask = (short)(1 << bit);
                    int pixel = (value & mask) >> bit;
                    collective.SetPixel(pixelCol, pixelRow, pixel);
                    ++pixelCol;
                  }
                  ++pixelRow;
                  pixelCol = 0;
                }
                else
                {
                  short value = rows[row][col];
                  for (int bit = 7; bit >= 0; --bit)
                  {
                    short mask = (short)(1 << bit);
                    int pixel = (value & mask) >> bit;
                    collective.SetPixel(pixelCol, pixelRow, pixel);
                    ++pixelCol;
                  }
                }
              }
            }
          }

          // Slices the class bitmap left to right. With widths 3 and 5, the crops start at x = 0
          // and x = 3.
          int offset = 0;
          for (int k = classStart; k < decoded; ++k)
          {
            symbols[inputCount + k] = collective.Crop(offset, 0, widths[k], classHeight);
            offset += widths[k];
          }
        }
      }

      images = new BitImage[exportedCount];
      int exportIndex = 0;
      // Runs alternate and start in skip mode. With 5 symbols and runs 2 and 3, the first two are
      // skipped and the next three are exported.
      bool exporting = false;
      int index = 0;
      while (index < inputCount + newCount)
      {
        int runLength;
        if (huffman)
          runLength = kom.ahpp(tables.ahpa).abok();
        else
          runLength = kon.abno(kon.abnp()).abok();

        // A run may not pass the end of the combined symbol list, and an export run may not
        // overfill images.
        if (runLength < 0 || runLength > inputCount + newCount - index)
          throw new InvalidDataException("Invalid export run length.");
        if (exporting && runLength > exportedCount - exportIndex)
          throw new InvalidDataException("Too many exported symbols.");

        if (exporting)
        {
          for (int r = 0; r < runLength; ++r)
            images[exportIndex++] = symbols[index++];
        }
        else
        {
          index += runLength;
        }
        exporting = !exporting;
      }

      int contextRetained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
      // When the retain flag is 1 and kon was used, each node is replaced by the result of aboh().
      // The refinement node is replaced only when refinement was on. A later dictionary can then
      // reuse these nodes through lastInput.
      if (!huffman && contextRetained == 1)
      {
        primaryNode = primaryNode.aboh();
        if (refinement == 1)
          refinementNode = refinementNode.aboh();
      }
      kop.apat();
    }

    private void ReadHeader()
    {
      short[] flagBytes = new short[2];
      kop.apar(flagBytes);
      // The two flag bytes are combined by packer.pym into one value. Later GetFlagValue calls in
      // both methods extract fields from it.
      int flagValue = packer.pym(flagBytes);
      flags.setFlags(flagValue);
      int huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
      int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
      // Offset pairs follow only when the first flag is zero. The second flag then picks one pair
      // or four.
      if (huffman == 0)
      {
        if (template != 0)
        {
          atX[0] = kos();
          atY[0] = kos();
        }
        else
        {
          atX[0] = kos();
          atY[0] = kos();
          atX[1] = kos();
          atY[1] = kos();
          atX[2] = kos();
          atY[2] = kos();
          atX[3] = kos();
          atY[3] = kos();
        }
      }

      int refinement = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
      int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
      if (refinement != 0 && refinementTemplate == 0)
      {
        refAtX[0] = kos();
        refAtY[0] = kos();
        refAtX[1] = kos();
        refAtY[1] = kos();
      }

      // Both counts take four bytes each, exported first and new second, and are combined by
      // packer.pyl.
      short[] exportedBytes = new short[4];
      kop.apar(exportedBytes);
      exportedCount = packer.pyl(exportedBytes);

      short[] newBytes = new short[4];
      kop.apar(newBytes);
      newCount = packer.pyl(newBytes);
    }

    public BitImage[] GetPages()
    {
      return images;
    }
  }
