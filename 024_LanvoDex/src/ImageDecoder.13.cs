/*
 * Decodes a segment whose failures are reported as invalid symbol dictionary data. ReadPageData
 * first calls ReadHeader, which reads the flags, the pixel offset pairs and two counts: pex for
 * exported symbols and pey for new ones. It then gathers the symbols exported by referred type 0
 * segments, decodes pey new symbols in classes of equal height using either Huffman tables (pfd)
 * or arithmetic contexts (kgx), and picks the exported ones into pez. Referred segment decoders
 * come from kgz by number, and their pex and pez must already be filled. GetEntries hands out pez.
 */
using System;
using System.Collections;

internal partial class ImageDecoder : BaseDecoder
{

  /// <summary>
  /// pfg/pfh hold up to four offset pairs for generic decoding and pfi/pfj two pairs for
  /// refinement; ReadHeader fills them.
  /// </summary>
  public ImageDecoder(ByteSource source) : base(source)
  {
    this.pfa  = new FlagStore();
    this.pfd  = new TableSet();
    this.pfe  = new CodeReader();
    this.pff = new GridBuilder(); 
    this.pfg = new short[4];
    this.pfh = new short[4];
    this.pfi = new short[2];
    this.pfj = new short[2];
  }

  internal int ItemCount
  {
    get
    {
      return this.pex;
    }
    set
    {
      this.pex = value;
    }
  }

  public override void ReadPageData()
  {
    this.ReadHeader();
    ArrayList tableSegments = new ArrayList();
    int inputCount = 0;
    int referredCount = kgv.mqj();
    int[] referredNumbers = kgv.mqk();
    int index;
    for (int refIndex = 0; refIndex < referredCount; refIndex++)
    {
      // A type 0 segment adds its exported count to the input symbols; a type 53 segment is
      // collected into tableSegments.
      BaseDecoder referred = kgz.alwi(referredNumbers[refIndex]);
      int segmentType = referred.kgv.mqh();
      if (segmentType == 0)
      {
        inputCount += ((ImageDecoder)referred).pex;
      }
      else if (segmentType == 53)
      {
        tableSegments.Add(referred);
      }
    }

    // Rejects negative counts, an input-plus-new total above int.MaxValue (summed as long), and
    // more exports than symbols, e.g. 10 input, 5 new and pex 16 throws.
    if (inputCount < 0 || this.pey < 0 || this.pex < 0 || (long)inputCount + this.pey > int.MaxValue || this.pex > inputCount + this.pey)
    {
      throw new InvalidOperationException("Invalid symbol dictionary data.");
    }

    int codeLength = 0;
    // codeLength is the bit width of a symbol ID, ceil(log2(total)): for a total of 5, index runs
    // 1, 2, 4 and stops at 8, giving 3; a total of 0 or 1 gives 0.
    for (index = 1; index < inputCount + this.pey; index <<= 1)
    {
      codeLength++;
    }

    // Input symbols fill the first inputCount slots in reference order; new symbol i goes to
    // inputCount + i. lastDictionary ends as the last type 0 segment referred to.
    Bitmap2[] symbols = new Bitmap2[inputCount + this.pey];
    int symbolPos = 0;
    ImageDecoder lastDictionary = null;
    for (index = 0; index < referredCount; index++)
    {
      BaseDecoder segment = kgz.alwi(referredNumbers[index]);
      if (segment.kgv.mqh() == 0)
      {
        lastDictionary = (ImageDecoder)segment;
        for (int k = 0; k < lastDictionary.pex; k++)
        {
          symbols[symbolPos++] = lastDictionary.pez[k];
        }
      }
    }

    int[][] heightTable = null;
    int[][] widthTable = null;
    int[][] sizeTable = null;
    int[][] aggregateTable = null;
    // The first flag value picks Huffman (nonzero) or arithmetic decoding; the four selectors that
    // follow choose a table from pfd by 0 or 1, any other value leaving it null.
    bool useHuffman = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4)) != 0;
    int heightSelection = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    int widthSelection = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    int sizeSelection = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    int aggregateSelection = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    if (useHuffman)
    {
      if (heightSelection == 0)
      {
        heightTable = this.pfd.afdm;
      }
      else if (heightSelection == 1)
      {
        heightTable = this.pfd.afdn;
      }
      else
      {
        heightTable = null;
      }

      if (widthSelection == 0)
      {
        widthTable = this.pfd.afdk;
      }
      else if (widthSelection == 1)
      {
        widthTable = this.pfd.afdl;
      }
      else
      {
        widthTable = null;
      }

      if (sizeSelection == 0)
      {
        sizeTable = this.pfd.afdj;
      }
      else
      {
        sizeTable = null;
      }

      if (aggregateSelection == 0)
      {
        aggregateTable = this.pfd.afdj;
      }
      else
      {
        aggregateTable = null;
      }
    }

    int contextUsed = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    int template = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    if (!useHuffman)
    {
      // Context state is taken from the last referred dictionary's pfb only when the reuse flag is
      // set and such a dictionary exists; otherwise a null record is passed.
      if (contextUsed != 0 && lastDictionary != null)
      {
        kgx.zqy(template, lastDictionary.pfb);
      }
      else
      {
        kgx.zqy(template, (CacheRecord)null);
      }
      kgx.zqy(codeLength);
      kgx.zqz();
    }

    int refineAggregate = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    int refinementTemplate = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    if (refineAggregate != 0)
    {
      // The refinement context follows the same rule, using the referred dictionary's pfc.
      if (contextUsed != 0 && lastDictionary != null)
      {
        kgx.zql(refinementTemplate, lastDictionary.pfc);
      }
      else
      {
        kgx.zql(refinementTemplate, (CacheRecord)null);
      }
    }

    // widths is filled only in Huffman mode without refinement, where a height class's symbols are
    // later cut from one shared bitmap.
    int[] widths = new int[this.pey];
    int height = 0;
    index = 0;
    // Each pass decodes one height class: height adds a delta to the previous class's height, so
    // deltas 8 then 2 give classes of height 8 and 10.
    while (index < this.pey)
    {
      int heightDelta;
      if (useHuffman)
      {
        heightDelta = kgw.afdy(heightTable).zrh();
      }
      else
      {
        heightDelta = kgx.zql(kgx.zqk()).zrh();
      }
      height += heightDelta;
      int width = 0;
      int totalWidth = 0;
      int firstIndex = index;
      // Widths are deltas within the class and restart from 0 for each class; the class ends when
      // the decoded width value's zri() is false.
      while (true)
      {
        ValueReader widthValue;
        if (useHuffman)
        {
          widthValue = kgw.afdy(widthTable);
        }
        else
        {
          widthValue = kgx.zql(kgx.zql());
        }
        if (!widthValue.zri())
        {
          break;
        }
        int widthDelta = widthValue.zrh();
        width += widthDelta;
        // Three cases: Huffman without refinement only records the width; a refinement flag other
        // than 1 decodes a generic bitmap with template and offsets pfg/pfh; flag 1 reads an
        // instance count first.
        if (useHuffman && refineAggregate == 0)
        {
          widths[index] = width;
          totalWidth += width;
        }
        else if (refineAggregate != 1)
        {
          Bitmap2 generic = new Bitmap2(width, height, kgx, kgw, kgy);
          generic.akjz(false, template, false, false, (Bitmap2)null, this.pfg, this.pfh, 0);
          symbols[inputCount + index] = generic;
        }
        else
        {
          int instanceCount;
          if (useHuffman)
          {
            instanceCount = kgw.afdy(aggregateTable).zrh();
          }
          else
          {
            instanceCount = kgx.zql(kgx.zqn()).zrh();
          }

          // Any count other than 1 decodes the symbol as an aggregate drawn from the inputCount +
          // index symbols already known.
          if (instanceCount != 1)
          {
            Bitmap2 aggregate = new Bitmap2(width, height, kgx, kgw, kgy);
            aggregate.akjz(useHuffman, true, instanceCount, 0, inputCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, this.pfd.afdo, this.pfd.afdq, this.pfd.afdt, this.pfd.afdx, this.pfd.afdx, this.pfd.afdx, this.pfd.afdx, this.pfd.afdj, refinementTemplate, this.pfi, this.pfj, kgz);
            symbols[inputCount + index] = aggregate;
          }
          else
          {
            int referenceIndex;
            int refDx;
            int refDy;
            if (useHuffman)
            {
              // In Huffman mode the reference ID is read as codeLength raw bits through kgz, then
              // the two deltas come from table afdx.
              referenceIndex = kgz.alwh(codeLength);
              refDx = kgw.afdy(this.pfd.afdx).zrh();
              refDy = kgw.afdy(this.pfd.afdx).zrh();
              kgz.alwg();
              kgx.zqz();
            }
            else
            {
              referenceIndex = (int)kgx.zqy((long)codeLength, kgx.zqx());
              refDx = kgx.zql(kgx.zqs()).zrh();
              refDy = kgx.zql(kgx.zqt()).zrh();
            }
            // The reference must be an input symbol or a new symbol decoded before this one, so
            // the index stays below inputCount + index.
            if (referenceIndex < 0 || referenceIndex >= inputCount + index)
            {
              throw new InvalidOperationException("Invalid symbol dictionary data.");
            }
            Bitmap2 reference = symbols[referenceIndex];
            Bitmap2 refined = new Bitmap2(width, height, kgx, kgw, kgy);
            refined.akjz(refinementTemplate, false, reference, refDx, refDy, this.pfi, this.pfj);
            symbols[inputCount + index] = refined;
          }
        }
        index++;
      }

      // After a Huffman class without refinement, a nonzero size means the class bitmap is stored
      // compressed with that size; zero means raw rows follow.
      if (useHuffman && refineAggregate == 0)
      {
        int bitmapSize = kgw.afdy(sizeTable).zrh();
        kgz.alwg();
        Bitmap2 collective = new Bitmap2(totalWidth, height, kgx, kgw, kgy);
        if (bitmapSize != 0)
        {
          collective.akjz(true, 0, false, false, (Bitmap2)null, (short[])null, (short[])null, bitmapSize);
        }
        else
        {
          int padding = totalWidth % 8;
          // bytesPerRow and byteCount both round each row up to whole bytes: totalWidth 13 and
          // height 4 give 2 bytes per row and 8 bytes.
          int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
          int byteCount = height * (totalWidth + 7 >> 3);
          short[] rawBytes = new short[byteCount];
          kgz.alwe(rawBytes);
          short[][] rows = this.pff.pev(height, bytesPerRow);
          int pos = 0;
          // Raw bytes are copied row-major into rows; pixels are then written from the most
          // significant bit of each byte.
          for (int row = 0; row < height; row++)
          {
            for (int col = 0; col < bytesPerRow; col++)
            {
              rows[row][col] = rawBytes[pos];
              pos++;
            }
          }

          int y = 0;
          int x = 0;
          for (int row = 0; row < height; row++)
          {
            for (int col = 0; col < bytesPerRow; col++)
            {
              if (col == bytesPerRow - 1)
              {
                short current = rows[row][col];
                for (int bit = 7; bit >= padding; bit--)
                {
                  short mask = (short)(1 << bit);
                  int pixel = (current & mask) >> bit;
                  collective.akjz(x, y, pixel);
                  x++;
                }
                y++;
                x = 0;
              }
              else
              {
                short current = rows[row][col];
                for (int bit = 7; bit >= 0; bit--)
                {
                  short mask = (short)(1 << bit);
                  int pixel = (current & mask) >> bit;
                  collective.akjz(x, y, pixel);
                  x++;
                }
              }
            }
          }
        }

        // The class bitmap is cut left to right by the recorded widths, e.g. widths 3 and 5 give
        // slices starting at x 0 and 3.
        int offset = 0;
        for (int k = firstIndex; k < index; k++)
        {
          symbols[inputCount + k] = collective.akjz(offset, 0, widths[k], height);
          offset += widths[k];
        }
      }
    }

    // Export flags come as alternating run lengths starting with a skipped run: runs 2, 3 over
    // five symbols skip symbols 0 and 1 and export 2 to 4. A zero run only flips the state.
    this.pez = new Bitmap2[this.pex];
    int exportPos = 0;
    index = 0;
    bool exporting = false;
    while (index < inputCount + this.pey)
    {
      int runLength;
      if (useHuffman)
      {
        runLength = kgw.afdy(this.pfd.afdj).zrh();
      }
      else
      {
        runLength = kgx.zql(kgx.zqm()).zrh();
      }

      // Each run must stay within the remaining symbols and, while exporting, within the space
      // left in pez.
      if (runLength < 0 || runLength > inputCount + this.pey - index || (exporting && runLength > this.pex - exportPos))
      {
        throw new InvalidOperationException("Invalid symbol dictionary data.");
      }

      if (exporting)
      {
        for (int k = 0; k < runLength; k++)
        {
          this.pez[exportPos++] = symbols[index++];
        }
      }
      else
      {
        index += runLength;
      }
      exporting = !exporting;
    }

    int contextRetained = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 4));
    // In arithmetic mode with the retain flag set to 1, pfb (and pfc when refinement is on) is
    // replaced by its zre() result, which a later dictionary can take up through its pfb and pfc.
    if (!useHuffman && contextRetained == 1)
    {
      this.pfb = this.pfb.zre();
      if (refineAggregate == 1)
      {
        this.pfc = this.pfc.zre();
      }
    }
    kgz.alwg();
  }

  /// <summary>
  /// Reads the header in stream order: two flag bytes, offset pairs only when the first flag read
  /// is zero (one pair if the template flag is nonzero, four if zero), two refinement pairs when
  /// refinement is on with template 0, then two 4-byte counts, exported first and new second.
  /// </summary>
  private void ReadHeader()
  {
    short[] flagBytes = new short[2];
    kgz.alwe(flagBytes);
    int flags = this.pfe.pgm(flagBytes);
    this.pfa.setFlags(flags);
    int huffmanFlag = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
    int templateFlag = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
    if (huffmanFlag == 0)
    {
      if (templateFlag != 0)
      {
        this.pfg[0] = this.khc();
        this.pfh[0] = this.khc();
      }
      else
      {
        this.pfg[0] = this.khc();
        this.pfh[0] = this.khc();
        this.pfg[1] = this.khc();
        this.pfh[1] = this.khc();
        this.pfg[2] = this.khc();
        this.pfh[2] = this.khc();
        this.pfg[3] = this.khc();
        this.pfh[3] = this.khc();
      }
    }

    int refinementFlag = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
    int refinementTemplateFlag = this.pfa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14));
    if (refinementFlag != 0 && refinementTemplateFlag == 0)
    {
      this.pfi[0] = this.khc();
      this.pfj[0] = this.khc();
      this.pfi[1] = this.khc();
      this.pfj[1] = this.khc();
    }

    short[] exportedBytes = new short[4];
    kgz.alwe(exportedBytes);
    int exportedCount = this.pfe.pgl(exportedBytes);
    this.pex = exportedCount;
    short[] newBytes = new short[4];
    kgz.alwe(newBytes);
    int newCount = this.pfe.pgl(newBytes);
    this.pey = newCount;
  }

  public Bitmap2[] GetEntries()
  {
    return this.pez;
  }
}
