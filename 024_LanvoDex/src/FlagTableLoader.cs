/*
 * Decodes a table of BitGrid symbols from the segment's byte stream. Decode first calls
 * ReadHeader, which loads the flag word into oyo, reads template offsets and sets oyl (exported
 * count) and oym (new count). It then gathers the symbols exported by referred segments whose
 * mma() is 0, decodes oym new symbols by one of two coding paths chosen by a flag, and keeps the
 * exported subset in oyn through alternating skip and export runs. Later loaders that refer to
 * this one read oyn and may reuse its retained oyp and oyq contexts.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class FlagTableLoader : DecoderBase
{
    /// <summary>
    /// Number of symbols this table exports, as set by ReadHeader; referring loaders add it to
    /// their imported count.
    /// </summary>
    [SpecialName]
    internal int GetBlockCount() => this.oyl;

    [SpecialName]
    internal void SetBlockCount(int count) => this.oyl = count;

    /// <summary>
    /// The offset arrays hold four pairs for the symbol template and two pairs for refinement,
    /// filled by ReadHeader.
    /// </summary>
    public FlagTableLoader(DecodeContext context)
    : base(context)
    {
      this.oyo = new FlagReader();
      this.oyr = new StreamInfo();
      this.oys = new CodeBuilder();
      this.oyt = new RowTable();
      this.oyu = new short[4];
      this.oyv = new short[4];
      this.oyw = new short[2];
      this.oyx = new short[2];
    }

    public override void Decode()
    {
      this.ReadHeader();

      int importedCount = 0;
      // Each referred segment with mma() of 0 contributes all of its exported symbols and is cast
      // to FlagTableLoader.
      int referredCount = this.kcq.mmc();
      int[] referredSegments = this.kcq.mmd();
      for (int index = 0; index < referredCount; index++)
      {
        DecoderBase segment = this.kcu.akvr(referredSegments[index]);
        if (segment.kcq.mma() == 0)
          importedCount += ((FlagTableLoader)segment).oyl;
      }

      int codeLength = 0;
      // codeLength is the bit count needed to index every symbol, ceil(log2(total)): for 5
      // imported plus 3 new, limit goes 1, 2, 4, giving 3; a total of 9 gives 4; a total of 0 or 1
      // gives 0.
      for (int limit = 1; limit < importedCount + this.oym; limit <<= 1)
        codeLength++;

      // Imported symbols come first, in referral order; new symbol i lands at importedCount + i,
      // so reference indices span both.
      BitGrid[] symbols = new BitGrid[importedCount + this.oym];
      int nextSymbol = 0;
      // Ends as the last referred table, the only one whose saved contexts can be reused below.
      FlagTableLoader lastDictionary = null;
      for (int index = 0; index < referredCount; index++)
      {
        DecoderBase segment = this.kcu.akvr(referredSegments[index]);
        if (segment.kcq.mma() == 0)
        {
          lastDictionary = (FlagTableLoader)segment;
          for (int j = 0; j < lastDictionary.oyl; j++)
            symbols[nextSymbol++] = lastDictionary.oyn[j];
        }
      }

      int[][] heightTable = null;
      int[][] widthTable = null;
      int[][] sizeTable = null;
      int[][] aggregateTable = null;
      bool useHuffman = this.oyo.GetFlagValue(PdfNamedAction.b("", 8)) != 0;
      int heightSelection = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      int widthSelection = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      int sizeSelection = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      int aggregateSelection = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      // A selection of 0 or 1 picks a fixed table from oyr; any other value leaves that table
      // null.
      if (useHuffman)
      {
        if (heightSelection == 0)
          heightTable = this.oyr.aejc;
        else if (heightSelection == 1)
          heightTable = this.oyr.aejd;

        if (widthSelection == 0)
          widthTable = this.oyr.aeja;
        else if (widthSelection == 1)
          widthTable = this.oyr.aejb;

        if (sizeSelection == 0)
          sizeTable = this.oyr.aeiz;

        if (aggregateSelection == 0)
          aggregateTable = this.oyr.aeiz;
      }

      int contextUsed = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      int template = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      // The arithmetic path prepares its contexts, reusing the last table's saved ones only when
      // contextUsed is set and such a table exists, then sets the code length before decoding
      // starts.
      if (!useHuffman)
      {
        if (contextUsed != 0 && lastDictionary != null)
          this.kcs.zak(template, lastDictionary.oyp);
        else
          this.kcs.zak(template, (ColorSpace2)null);
        this.kcs.zak(codeLength);
        this.kcs.zal();
      }

      int refineAggregate = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      int refinementTemplate = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      if (refineAggregate != 0)
      {
        if (contextUsed != 0 && lastDictionary != null)
          this.kcs.yzx(refinementTemplate, lastDictionary.oyq);
        else
          this.kcs.yzx(refinementTemplate, (ColorSpace2)null);
      }

      // widths is filled only on the Huffman path without refinement, where symbols of a height
      // class are cut from one shared bitmap.
      int[] widths = new int[this.oym];
      int height = 0;
      int symbolIndex = 0;
      // Each outer pass decodes one height class; height is cumulative, so each delta adds to the
      // previous class height.
      while (symbolIndex < this.oym)
      {
        int heightDelta;
        if (useHuffman)
          heightDelta = this.kcr.aejo(heightTable).zat();
        else
          heightDelta = this.kcs.yzx(this.kcs.yzw()).zat();
        height += heightDelta;
        int width = 0;
        int totalWidth = 0;
        int classStart = symbolIndex;

        // Width deltas are read until zau() reports false, which closes the class; width
        // accumulates within the class.
        while (true)
        {
          ByteReader widthDelta;
          if (useHuffman)
            widthDelta = this.kcr.aejo(widthTable);
          else
            widthDelta = this.kcs.yzx(this.kcs.yzx());
          if (!widthDelta.zau())
            break;

          width += widthDelta.zat();
          if (useHuffman && refineAggregate == 0)
          {
            widths[symbolIndex] = width;
            totalWidth += width;
          }
          else if (refineAggregate != 1)
          {
            // Plain symbol: decoded directly with the template and the oyu/oyv offsets.
            BitGrid symbol = new BitGrid(width, height, this.kcs, this.kcr, this.kct);
            symbol.ajjq(false, template, false, false, (BitGrid)null, this.oyu, this.oyv, 0);
            symbols[importedCount + symbolIndex] = symbol;
          }
          else
          {
            int instanceCount;
            if (useHuffman)
              instanceCount = this.kcr.aejo(aggregateTable).zat();
            else
              instanceCount = this.kcs.yzx(this.kcs.yzz()).zat();

            // A count other than 1 decodes the symbol as a composition of earlier symbols; a count
            // of exactly 1 refines a single reference symbol.
            if (instanceCount != 1)
            {
              BitGrid symbol = new BitGrid(width, height, this.kcs, this.kcr, this.kct);
              symbol.ajjq(useHuffman, true, instanceCount, 0, importedCount + symbolIndex, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, this.oyr.aeje, this.oyr.aejg, this.oyr.aejj, this.oyr.aejn, this.oyr.aejn, this.oyr.aejn, this.oyr.aejn, this.oyr.aeiz, refinementTemplate, this.oyw, this.oyx, this.kcu);
              symbols[importedCount + symbolIndex] = symbol;
            }
            else
            {
              int referenceIndex;
              int referenceDx;
              int referenceDy;
              if (useHuffman)
              {
                // The Huffman branch reads the index as codeLength raw bits, then the two offsets,
                // then calls akvp and zal before the refinement decode.
                referenceIndex = this.kcu.akvq(codeLength);
                referenceDx = this.kcr.aejo(this.oyr.aejn).zat();
                referenceDy = this.kcr.aejo(this.oyr.aejn).zat();
                this.kcu.akvp();
                this.kcs.zal();
              }
              else
              {
                referenceIndex = (int)this.kcs.zak((long)codeLength, this.kcs.zaj());
                referenceDx = this.kcs.yzx(this.kcs.zae()).zat();
                referenceDy = this.kcs.yzx(this.kcs.zaf()).zat();
              }

              // The reference may be any symbol already placed, imported or decoded earlier in
              // this table.
              BitGrid reference = symbols[referenceIndex];
              BitGrid symbol = new BitGrid(width, height, this.kcs, this.kcr, this.kct);
              symbol.ajjq(refinementTemplate, false, reference, referenceDx, referenceDy, this.oyw, this.oyx);
              symbols[importedCount + symbolIndex] = symbol;
            }
          }
          symbolIndex++;
        }

        // All widths of the class sit side by side in one collective bitmap of totalWidth by
        // height, which is split up after decoding.
        if (useHuffman && refineAggregate == 0)
        {
          int bitmapSize = this.kcr.aejo(sizeTable).zat();
          this.kcu.akvp();
          BitGrid collective = new BitGrid(totalWidth, height, this.kcs, this.kcr, this.kct);
          // A size of 0 means the bitmap is stored as raw bytes rather than coded.
          if (bitmapSize != 0)
          {
            collective.ajjq(true, 0, false, false, (BitGrid)null, (short[])null, (short[])null, bitmapSize);
          }
          else
          {
            int lastBits = totalWidth % 8;
            int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
            // totalWidth + 7 >> 3 equals bytesPerRow, so rawBytes holds exactly height rows of
            // bytes.
            short[] rawBytes = new short[height * (totalWidth + 7 >> 3)];
            this.kcu.akvn(rawBytes);
            short[][] byteRows = this.oyt.oyj(height, bytesPerRow);
            int source = 0;
            for (int row = 0; row < height; row++)
            {
              for (int column = 0; column < bytesPerRow; column++)
              {
                byteRows[row][column] = rawBytes[source];
                source++;
              }
            }

            int x = 0;
            int y = 0;
            for (int row = 0; row < height; row++)
            {
              for (int column = 0; column < bytesPerRow; column++)
              {
                short value = byteRows[row][column];
                // Bits are written most significant first; the last byte of a row also ends the
                // row, advancing y and resetting x.
                if (column != bytesPerRow - 1)
                {
                  for (int shift = 7; shift >= 0; shift--)
                  {
                    short mask = (short)(1 << shift);
                    int bit = (value & mask) >> shift;
                    collective.ajjq(x, y, bit);
                    x++;
                  }
                }
                else
                {
                  for (int shift = 7; shift >= lastBits; shift--)
                  {
                    short mask = (short)(1 << shift);
                    int bit = (value & mask) >> shift;
                    collective.ajjq(x, y, bit);
                    x++;
                  }
                  y++;
                  x = 0;
                }
              }
            }
          }

          // Symbols are cut left to right at cumulative offsets: widths 3 and 5 give slices
          // starting at x 0 and 3.
          int offset = 0;
          for (int index = classStart; index < symbolIndex; index++)
          {
            symbols[importedCount + index] = collective.ajjq(offset, 0, widths[index], height);
            offset += widths[index];
          }
        }
      }

      // Runs alternate between skipping and exporting, starting with a skip: over 5 symbols, runs
      // 2 and 3 drop symbols 0 and 1 and export 2 to 4.
      this.oyn = new BitGrid[this.oyl];
      int exportedCount = 0;
      int position = 0;
      bool export = false;
      while (position < importedCount + this.oym)
      {
        int runLength;
        if (useHuffman)
          runLength = this.kcr.aejo(this.oyr.aeiz).zat();
        else
          runLength = this.kcs.yzx(this.kcs.yzy()).zat();

        if (export)
        {
          for (int count = 0; count < runLength; count++)
            this.oyn[exportedCount++] = symbols[position++];
        }
        else
        {
          position += runLength;
        }
        export = !export;
      }

      // On the arithmetic path, a set retain flag stores copies of the contexts made by zaq, so a
      // later table that refers to this one can reuse them.
      int retainContext = this.oyo.GetFlagValue(PdfNamedAction.b("", 8));
      if (!useHuffman && retainContext == 1)
      {
        this.oyp = this.oyp.zaq();
        if (refineAggregate == 1)
          this.oyq = this.oyq.zaq();
      }
      this.kcu.akvp();
    }

    /// <summary>
    /// Reads two flag bytes into oyo; offsets are read only when the first flag is 0, one pair if
    /// the second flag is set, else four. Refinement offsets (two pairs) are read only for
    /// aggregate refinement with the other flag 0. Two 4-byte counts follow, setting oyl and then
    /// oym.
    /// </summary>
    private void ReadHeader()
    {
      short[] flagBytes = new short[2];
      this.kcu.akvn(flagBytes);
      int flags = this.oys.paa(flagBytes);
      this.oyo.setFlags(flags);
      int huffmanFlag = this.oyo.GetFlagValue(PdfNamedAction.b("", 14));
      int templateFlag = this.oyo.GetFlagValue(PdfNamedAction.b("", 14));
      if (huffmanFlag == 0)
      {
        if (templateFlag != 0)
        {
          this.oyu[0] = this.kcx();
          this.oyv[0] = this.kcx();
        }
        else
        {
          this.oyu[0] = this.kcx();
          this.oyv[0] = this.kcx();
          this.oyu[1] = this.kcx();
          this.oyv[1] = this.kcx();
          this.oyu[2] = this.kcx();
          this.oyv[2] = this.kcx();
          this.oyu[3] = this.kcx();
          this.oyv[3] = this.kcx();
        }
      }

      int aggregateFlag = this.oyo.GetFlagValue(PdfNamedAction.b("", 14));
      int refinementFlag = this.oyo.GetFlagValue(PdfNamedAction.b("", 14));
      if (aggregateFlag != 0 && refinementFlag == 0)
      {
        this.oyw[0] = this.kcx();
        this.oyx[0] = this.kcx();
        this.oyw[1] = this.kcx();
        this.oyx[1] = this.kcx();
      }

      short[] exportedBytes = new short[4];
      this.kcu.akvn(exportedBytes);
      int exportedCount = this.oys.ozz(exportedBytes);
      this.oyl = exportedCount;
      short[] newBytes = new short[4];
      this.kcu.akvn(newBytes);
      int newCount = this.oys.ozz(newBytes);
      this.oym = newCount;
    }

    public BitGrid[] GetBlocks() => this.oyn;
}
