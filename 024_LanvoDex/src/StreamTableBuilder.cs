/*
 * Decodes one region and either draws it onto a page buffer or stores it as its own result. The
 * work reads the coding flags, the table-selection flags and the refinement offsets through
 * ReadCodingFlags, then a header parsed into mwx. It gathers symbol bitmaps from referred segments
 * of type 0 and picks coding tables. When Huffman coding is on, it decodes per-symbol code
 * lengths. Finally it hands everything to BlockBuffer.aacl. The reads from gsq follow stream
 * order, so the base call, ReadCodingFlags and the header read must stay in this sequence.
 */
using System.Collections;

internal class StreamTableBuilder:CodecBase
{
  /// <summary>
  /// composeOnPage sets mwy, which chooses between composing the decoded region onto the page and
  /// storing it. mwz and mxa hold two offset pairs that ReadCodingFlags fills only for refinement
  /// template 0.
  /// </summary>
  public StreamTableBuilder(BuildContext context,bool composeOnPage)
    :base(context)
  {
    mwv = new FlagSet();
    mww = new FlagReader();
    mwz = new short[2];
    mxa = new short[2];
    mxb = new CodeTableSource();
    mxc = new BitReader();
    mxd = new LookupBuilder();
    mwy = composeOnPage;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    int key = 8;
    base.__n5feceb66ffc86f38d952786c();
    ReadCodingFlags();
    short[] header = new short[4];
    gsq.abhb(header);
    mwx = mxc.kcy(header);
    int referredCount = gsm.hwt();
    int[] referredSegments = gsm.hwu();
    IList codeTables = new ArrayList();
    IList dictionaries = new ArrayList();
    int symbolCount = 0;
    // A null referral list counts as empty, and the count is capped at the array length, so the
    // loop never indexes past the array.
    if (referredSegments == null)
      referredCount = 0;
    else if (referredCount > referredSegments.Length)
      referredCount = referredSegments.Length;
    for (int index = 0; index < referredCount; index++)
    {
      ActionInstructionBase segment = gsq.abhf(referredSegments[index]);
      int segmentType = segment.gsm.hwr();
      if (segmentType == 0)
      {
        dictionaries.Add(segment);
        symbolCount += ((TileDecoder) segment).PartCount();
      }
      else if (segmentType == 53)
      {
        codeTables.Add(segment);
      }
    }

    // symbolCodeLength is the smallest n with 2^n >= symbolCount. For example, 5 symbols step
    // capacity through 1, 2, 4 and 8, giving 3. A count of 0 or 1 gives 0.
    int symbolCodeLength = 0;
    int capacity = 1;
    while (capacity < symbolCount)
    {
      symbolCodeLength++;
      capacity <<= 1;
    }

    // Symbols are concatenated in referral order. The array was sized from the PartCount sums, so
    // each GetParts must return exactly that many parts.
    int symbolIndex = 0;
    BlockBuffer[] symbols = new BlockBuffer[symbolCount];
    foreach (ActionInstructionBase dictionary in dictionaries)
    {
      if (dictionary.gsm.hwr() == 0)
      {
        BlockBuffer[] parts = ((TileDecoder) dictionary).GetParts();
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
          symbols[symbolIndex] = parts[partIndex];
          symbolIndex++;
        }
      }
    }

    int[][] fsTable = null;
    int[][] dsTable = null;
    int[][] dtTable = null;
    int[][] rdwTable = null;
    int[][] rdhTable = null;
    int[][] rdxTable = null;
    int[][] rdyTable = null;
    int[][] rsizeTable = null;
    // Each selection value outside the listed cases leaves its table null. rsizeTable is set only
    // for selection 0.
    bool useHuffman = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
    if (useHuffman)
    {
      int selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        fsTable = mxb.vtw;
      else if (selection == 1)
        fsTable = mxb.vtx;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        dsTable = mxb.vty;
      else if (selection == 1)
        dsTable = mxb.vtz;
      else if (selection == 2)
        dsTable = mxb.vua;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        dtTable = mxb.vub;
      else if (selection == 1)
        dtTable = mxb.vuc;
      else if (selection == 2)
        dtTable = mxb.vud;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        rdwTable = mxb.vue;
      else if (selection == 1)
        rdwTable = mxb.vuf;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        rdhTable = mxb.vue;
      else if (selection == 1)
        rdhTable = mxb.vuf;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        rdxTable = mxb.vue;
      else if (selection == 1)
        rdxTable = mxb.vuf;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        rdyTable = mxb.vue;
      else if (selection == 1)
        rdyTable = mxb.vuf;

      selection = mww.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      if (selection == 0)
        rsizeTable = mxb.vtr;
    }

    // Rows 0 to 31 stand for the literal lengths 0 to 31, and each reads a 4-bit field. Rows 32 to
    // 34 carry the repeat and zero-run values. Row 35 is a closing row holding mxb.vtq, matching
    // the extra row set at symbolCount below.
    int[][] runCodes = mxd.kbe(36, 4);
    int[][] symbolCodes = mxd.kbe(symbolCount + 1, 4);
    if (useHuffman)
    {
      gsq.abhd();
      for (int position = 0; position < 32; position++)
      {
        int[] entry = new int[4];
        entry[0] = position;
        entry[1] = gsq.abhe(4);
        runCodes[position] = entry;
      }

      int[] repeatEntry = new int[4];
      repeatEntry[0] = 259;
      repeatEntry[1] = gsq.abhe(4);
      repeatEntry[2] = 2;
      runCodes[32] = repeatEntry;
      int[] shortZeroEntry = new int[4];
      shortZeroEntry[0] = 515;
      shortZeroEntry[1] = gsq.abhe(4);
      shortZeroEntry[2] = 3;
      runCodes[33] = shortZeroEntry;
      int[] longZeroEntry = new int[4];
      longZeroEntry[0] = 523;
      longZeroEntry[1] = gsq.abhe(4);
      longZeroEntry[2] = 7;
      runCodes[34] = longZeroEntry;
      int[] lastEntry = new int[3];
      lastEntry[2] = mxb.vtq;
      runCodes[35] = lastEntry;
      runCodes = mxb.vug(runCodes, 35);

      for (int position = 0; position < symbolCount; position++)
      {
        int[] entry = new int[4];
        entry[0] = position;
        symbolCodes[position] = entry;
      }

      // The decoded values drive the loop. A value up to 256 is a length for the current symbol. A
      // value from 257 to 512 repeats the previous length (value - 256) times, so 259 copies it 3
      // times. A value above 512 writes (value - 512) zeros, so 515 writes 3 zeros.
      int current = 0;
      while (current < symbolCount)
      {
        int code = gsn.vug(runCodes).rfe();
        if (code <= 256)
        {
          symbolCodes[current++][1] = code;
        }
        else if (code <= 512)
        {
          // A repeat needs an earlier length to copy, so a repeat on the first symbol is rejected.
          if (current == 0)
            throw new System.InvalidOperationException("Repeat code without a preceding code length.");
          code -= 256;
          // Both run loops stop at symbolCount, so a run that reaches past the last symbol is cut
          // short.
          while (code != 0 && current < symbolCount)
          {
            symbolCodes[current][1] = symbolCodes[current - 1][1];
            current++;
            code--;
          }
        }
        else
        {
          code -= 512;
          while (code != 0 && current < symbolCount)
          {
            symbolCodes[current++][1] = 0;
            code--;
          }
        }
      }

      // The extra row at index symbolCount gets length 0 and mxb.vtq, the same form as the closing
      // row of runCodes.
      symbolCodes[symbolCount][1] = 0;
      symbolCodes[symbolCount][2] = mxb.vtq;
      symbolCodes = mxb.vug(symbolCodes, symbolCount);
      gsq.abhd();
    }
    else
    {
      // Without Huffman coding there is no code table. gso is instead set up with the fixed
      // symbolCodeLength.
      symbolCodes = null;
      gso.rev(symbolCodeLength);
      gso.rew();
    }

    bool refine = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
    int stripSize = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    int referenceCorner = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    int transposition = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    bool combineFlag = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
    int combinationOperator = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    int offset = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    int refinementTemplate = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    // The refinement template is installed on gso only when refinement is on.
    if (refine)
      gso.rei(refinementTemplate, (BlockCallback) null);

    BlockBuffer region = new BlockBuffer(kcn, kco, gso, gsn, gsp);
    region.aacl(useHuffman, refine, mwx, stripSize, symbolCount, symbolCodes, symbolCodeLength, symbols, referenceCorner, transposition, combineFlag, combinationOperator, offset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rsizeTable, refinementTemplate, mwz, mxa, gsq);
    // In compose mode, the region is combined into the page buffer at kcp, kcq using the operator
    // from kcr. Otherwise it is tagged with gsm.hwp() and handed to gsq.abhb.
    if (mwy)
    {
      PageDescriptor page = gsq.abha(gsm.hwv());
      BlockBuffer pageBuffer = page.lpt();
      int composeOperator = kcr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
      pageBuffer.aacl(region, kcp, kcq, (long) composeOperator);
    }
    else
    {
      region.aacj = gsm.hwp();
      gsq.abhb(region);
    }
    gsq.abhd();
  }

  /// <summary>
  /// The second flag word is read only when the Huffman flag is set, because the stream holds it
  /// only then. The four offset values are read in the interleaved order mwz[0], mxa[0], mwz[1],
  /// mxa[1].
  /// </summary>
  private void ReadCodingFlags()
  {
    int key = 2;
    short[] flags = new short[2];
    gsq.abhb(flags);
    int value = mxc.kcz(flags);
    mwv.setFlags(value);
    bool useHuffman = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
    if (useHuffman)
    {
      short[] tableFlags = new short[2];
      gsq.abhb(tableFlags);
      value = mxc.kcz(tableFlags);
      mww.setFlags(value);
    }

    bool refine = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
    int refinementTemplate = mwv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
    if (refine && refinementTemplate == 0)
    {
      mwz[0] = gst();
      mxa[0] = gst();
      mwz[1] = gst();
      mxa[1] = gst();
    }
  }
}
