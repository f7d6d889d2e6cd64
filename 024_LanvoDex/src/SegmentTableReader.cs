/*
 * Decodes one region segment. It reads the flag words, gathers symbol bitmaps from referred-to
 * regions, and optionally reads code tables from the stream. A BitmapSurface then decodes the
 * region, and the result is either stored as a new segment or composed onto a page surface. Each
 * step reads the stream in sequence, so the order of the steps must be kept.
 */
#region Namespaces

using System.Collections;
using LanvoDex.Actions;

#endregion

/// <summary>
/// Reads a region segment together with its symbol code tables.
/// </summary>
internal partial class SegmentTableReader : RasterizerBase
{
  #region Constructors

  /// <summary>
  /// isEnabled later chooses between storing the decoded region as a segment and drawing it onto
  /// the page.
  /// </summary>
  public SegmentTableReader(Jbig2Document2 document, bool isEnabled)
    : base(document)
  {
    primaryFlags = new PrimaryFlags();
    secondaryFlags = new SecondaryFlags();
    sampleA = new short[2];
    sampleB = new short[2];
    lookupTable = new LookupTable2();
    flagCodec = new FlagCodec();
    tableBuilder = new TableBuilder();
    this.isEnabled = isEnabled;
  }

  #endregion

  #region Methods

  /// <summary>
  /// Reads the segment and renders or stores the decoded region.
  /// </summary>
  public override void __n5feceb66ffc86f38d952786c()
  {
    int nameKey = 17;

    // The base read and ReadRegionFlags must run first, because every later GetFlagValue call
    // reads from primaryFlags or secondaryFlags.
    base.__n5feceb66ffc86f38d952786c();
    ReadRegionFlags();

    short[] flagBytes = new short[4];
    ByteUtil.WriteShorts(flagBytes);
    flagValue = flagCodec.pzv(flagBytes);

    int referenceCount = Counter2.neg();
    int[] references = Counter2.neh();
    ArrayList sourceRegions = new ArrayList();
    int symbolCount = 0;

    // Only regions whose Counter2.nee() is zero contribute. Their pyq() values add up to
    // symbolCount, which sizes the symbol array.
    for (int g = 0; g < referenceCount; g++)
    {
      ImageHandle region = ByteUtil.FindRegionByNumber(references[g]);
      if (region.Counter2.nee() == 0)
      {
        sourceRegions.Add(region);
        symbolCount += ((ListItem)(object)region).pyq();
      }
    }

    int symbolBits = 0;
    // symbolBits becomes the smallest b with 2^b at least symbolCount. For example, 5 symbols give
    // 3 bits, and 0 or 1 symbols give 0.
    for (int size = 1; size < symbolCount; size <<= 1)
    {
      symbolBits++;
    }

    int symbolIndex = 0;
    BitmapSurface[] symbols = new BitmapSurface[symbolCount];
    // Symbols are concatenated in reference order, so each region's pyt() array must hold no more
    // items than its pyq() count.
    foreach (ImageHandle region in sourceRegions)
    {
      if (region.Counter2.nee() != 0)
        continue;

      BitmapSurface[] regionSymbols = ((ListItem)(object)region).pyt();
      for (int t = 0; t < regionSymbols.Length; t++)
      {
        symbols[symbolIndex++] = regionSymbols[t];
      }
    }

    int[][] firstTable = null;
    int[][] secondTable = null;
    int[][] thirdTable = null;
    int[][] fourthTable = null;
    int[][] fifthTable = null;
    int[][] sixthTable = null;
    int[][] seventhTable = null;
    int[][] eighthTable = null;

    // When this flag is set, eight successive selectors choose the lookup tables. A selector value
    // with no matching branch leaves that table null.
    bool useTables = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey)) != 0;

    if (useTables)
    {
      int selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        firstTable = lookupTable.ahqk;
      else if (selector == 1)
        firstTable = lookupTable.ahql;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        secondTable = lookupTable.ahqm;
      else if (selector == 1)
        secondTable = lookupTable.ahqn;
      else if (selector == 2)
        secondTable = lookupTable.ahqo;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        thirdTable = lookupTable.ahqp;
      else if (selector == 1)
        thirdTable = lookupTable.ahqq;
      else if (selector == 2)
        thirdTable = lookupTable.ahqr;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        fourthTable = lookupTable.ahqs;
      else if (selector == 1)
        fourthTable = lookupTable.ahqt;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        fifthTable = lookupTable.ahqs;
      else if (selector == 1)
        fifthTable = lookupTable.ahqt;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        sixthTable = lookupTable.ahqs;
      else if (selector == 1)
        sixthTable = lookupTable.ahqt;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        seventhTable = lookupTable.ahqs;
      else if (selector == 1)
        seventhTable = lookupTable.ahqt;

      selector = secondaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
      if (selector == 0)
        eighthTable = lookupTable.ahqf;
    }

    int[][] lengthTable = tableBuilder.pxy(36, 4);
    int[][] codeTable = tableBuilder.pxy(symbolCount + 1, 4);

    if (useTables)
    {
      // Rows 0 to 31 map each value to itself. Rows 32 to 34 carry the values 259, 515 and 523
      // with third columns 2, 3 and 7. Each of these rows gets a four-bit length read from the
      // stream.
      ByteUtil.AlignToByte();

      for (int i = 0; i < 32; i++)
      {
        lengthTable[i] = new int[] { i, ByteUtil.ReadBits(4), 0, 0 };
      }
      lengthTable[32] = new int[] { 259, ByteUtil.ReadBits(4), 2, 0 };
      lengthTable[33] = new int[] { 515, ByteUtil.ReadBits(4), 3, 0 };
      lengthTable[34] = new int[] { 523, ByteUtil.ReadBits(4), 7, 0 };
      lengthTable[35] = new int[] { 0, 0, lookupTable.ahqe };
      lengthTable = lookupTable.ahqu(lengthTable, 35);

      for (int i = 0; i < symbolCount; i++)
      {
        codeTable[i] = new int[] { i, 0, 0, 0 };
      }

      // Each decoded value either sets a length or runs: 256 or less is the length of the next
      // symbol, 257 to 512 copies the previous length (value minus 256) times, and above 512
      // writes (value minus 512) zero lengths. Runs stop at symbolCount. For example, 260 copies
      // the previous length to four symbols.
      int index = 0;
      while (index < symbolCount)
      {
        int code = Reader.ahqu(lengthTable).abpu();
        if (code <= 512)
        {
          if (code <= 256)
          {
            codeTable[index++][1] = code;
          }
          else
          {
            // repeat the previous length
            if (index == 0)
              throw new System.IO.InvalidDataException("Code length repeat without a previous length.");
            code -= 256;
            while (code != 0 && index < symbolCount)
            {
              codeTable[index][1] = codeTable[index - 1][1];
              index++;
              code--;
            }
          }
        }
        else
        {
          // run of zero lengths
          code -= 512;
          while (code != 0 && index < symbolCount)
          {
            codeTable[index++][1] = 0;
            code--;
          }
        }
      }

      // The extra final row gets length 0 and ahqe before ahqu rebuilds codeTable.
      codeTable[symbolCount][1] = 0;
      codeTable[symbolCount][2] = lookupTable.ahqe;
      codeTable = lookupTable.ahqu(codeTable, symbolCount);
      ByteUtil.AlignToByte();
    }
    else
    {
      // Without tables no code table is passed, and the renderer receives symbolBits instead.
      codeTable = null;
      Renderer.abpl(symbolBits);
      Renderer.abpm();
    }

    // These primary-flag fields are read in a fixed order and passed straight to the surface.
    // slotValue also goes to the renderer when useRenderSlot is set.
    bool useRenderSlot = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey)) != 0;
    int optionA = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    int optionB = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    int optionC = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    bool optionFlag = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey)) != 0;
    int optionD = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    int optionE = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    int slotValue = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));

    if (useRenderSlot)
    {
      Renderer.aboy(slotValue, (RenderSlot)null);
    }

    BitmapSurface surface = new BitmapSurface(pzk, pzl, Renderer, Reader, Layout2);
    surface.anio(useTables, useRenderSlot, flagValue, optionA, symbolCount, codeTable, symbolBits, symbols,
      optionB, optionC, optionFlag, optionD, optionE,
      firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, eighthTable,
      slotValue, sampleA, sampleB, ByteUtil);

    // Disabled: the region becomes a new segment tagged with Counter2.nec(). Enabled: it is
    // composed onto the page found through Counter2.nei(), at pzm and pzn, with a value taken from
    // pzo.
    if (!isEnabled)
    {
      surface.anim = Counter2.nec();
      ByteUtil.AddSegment(surface);
    }
    else
    {
      PageHandle page = ByteUtil.FindRegionSegment(Counter2.nei());
      BitmapSurface pageSurface = page.tes();
      int value = pzo.GetFlagValue(PdfNamedAction.b("", nameKey));
      pageSurface.anio(surface, pzm, pzn, (long)value);
    }

    ByteUtil.AlignToByte();
  }

  /// <summary>
  /// Reads the primary and secondary region flags.
  /// </summary>
  private void ReadRegionFlags()
  {
    // The secondary word is read only when its flag is set. Four sample values follow only when
    // the sample flag is set and the mode is zero.
    int nameKey = 14;

    short[] flagBytes = new short[2];
    ByteUtil.WriteShorts(flagBytes);
    int flags = flagCodec.pzw(flagBytes);
    primaryFlags.setFlags(flags);

    bool hasSecondary = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey)) != 0;
    if (hasSecondary)
    {
      short[] secondaryBytes = new short[2];
      ByteUtil.WriteShorts(secondaryBytes);
      flags = flagCodec.pzw(secondaryBytes);
      secondaryFlags.setFlags(flags);
    }

    bool sampleFlag = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey)) != 0;
    int sampleMode = primaryFlags.GetFlagValue(PdfNamedAction.b("", nameKey));
    if (sampleFlag && sampleMode == 0)
    {
      // Reads alternate between sampleA and sampleB, filling index 0 of both before index 1.
      sampleA[0] = kpx();
      sampleB[0] = kpx();
      sampleA[1] = kpx();
      sampleB[1] = kpx();
    }
  }

  #endregion
}
