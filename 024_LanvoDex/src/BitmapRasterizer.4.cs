/*
 * Decodes a grid-based region. It reads the header flags and six grid parameters through
 * NativeBridge and takes a pattern set from the first referred resource. It then decodes one bit
 * plane per value bit, combines the planes into a gray value per grid cell, and draws the pattern
 * each value selects into a region buffer. ReadFlags must run before any flags.GetFlagValue
 * lookup, so the decode method calls it right after the base step. The finished region is either
 * combined onto a surface or handed back to NativeBridge, depending on the useCache value given to
 * the constructor.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapRasterizer : ImageBase
{
  /// <summary>
  /// Each instance gets fresh flag and code tables, and useCache selects the output path at the end
  /// of the decode method.
  /// </summary>
  internal BitmapRasterizer(ExecutionContext context, bool useCache)
    : base(context)
  {
    flags = new FlagTable();
    codes = new CodeTable();
    this.useCache = useCache;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    base.__n5feceb66ffc86f38d952786c();
    ReadFlags();

    // Width, height, X origin and Y origin come from four-element reads through codes.pii, then
    // the two steps come from two-element reads through codes.pij. The read order must match the
    // order of the data.
    short[] buffer = new short[4];
    NativeBridge.alyk(buffer);
    int gridWidth = codes.pii(buffer);
    buffer = new short[4];
    NativeBridge.alyk(buffer);
    int gridHeight = codes.pii(buffer);
    buffer = new short[4];
    NativeBridge.alyk(buffer);
    int gridX = codes.pii(buffer);
    buffer = new short[4];
    NativeBridge.alyk(buffer);
    int gridY = codes.pii(buffer);
    buffer = new short[2];
    NativeBridge.alyk(buffer);
    int stepX = codes.pij(buffer);
    buffer = new short[2];
    NativeBridge.alyk(buffer);
    int stepY = codes.pij(buffer);
    // Rejects negative sizes and any cell count past int.MaxValue, because that count sizes
    // grayValues below.
    if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
    {
      throw new InvalidDataException();
    }

    int[] referredSegments = ResourceProvider.msd();
    DecoderBase segment = NativeBridge.alyo(referredSegments[0]);
    ResourceSet patterns = (ResourceSet)(object)segment;

    // Finds the bits needed to index every pattern, the smallest n with 2^n at least the count.
    // For 5 patterns, count runs 1, 2, 4 and stops at 8, giving 3. A single pattern gives 0, so no
    // plane is decoded and every gray value stays 0.
    int bitsPerValue = 0;
    for (int count = 1; count < patterns.abup(); count <<= 1)
    {
      bitsPerValue++;
    }

    // Every pattern is taken to share the first pattern's size, which the skip test below uses.
    SampleBuffer firstPattern = patterns.abuq()[0];
    int patternWidth = firstPattern.akme();
    int patternHeight = firstPattern.akmf();
    bool useMmr = !(flags.GetFlagValue(PdfNamedAction.b("", 14)) == 0);
    int template = flags.GetFlagValue(PdfNamedAction.b("", 14));
    // Only the non-MMR path prepares kiq with the template before decoding.
    if (!useMmr)
    {
      kiq.zsu(template, (FilterInfo)null);
      kiq.zsv();
    }

    int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 14));
    SampleBuffer region = new SampleBuffer(phw, phx, kiq, kip, kir);
    region.akmf(defaultPixel);
    bool enableSkip = !(flags.GetFlagValue(PdfNamedAction.b("", 14)) == 0);
    SampleBuffer skip = null;
    // Cells whose pattern would fall wholly outside the region are marked 1, so both the plane
    // decoder and the drawing loop pass over them. The >> 8 shifts turn grid coordinates, which
    // carry 8 fractional bits, into pixels.
    if (enableSkip)
    {
      skip = new SampleBuffer(gridWidth, gridHeight, kiq, kip, kir);
      skip.akmf(0);
      for (int row = 0; row < gridHeight; row++)
      {
        for (int col = 0; col < gridWidth; col++)
        {
          int x = gridX + row * stepY + col * stepX;
          int y = gridY + row * stepX - col * stepY;
          if (x + patternWidth >> 8 <= 0 || x >> 8 >= phw || y + patternHeight >> 8 <= 0 || y >> 8 >= phx)
          {
            skip.akmf(row, col, 1);
          }
        }
      }
    }

    int[] grayValues = new int[gridWidth * gridHeight];
    short[] adaptiveX = new short[4];
    short[] adaptiveY = new short[4];
    // These are fixed adaptive pixel offsets for the plane decoder. Only the first X offset
    // depends on the template: 3 for templates 0 and 1, otherwise 2.
    adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
    adaptiveY[0] = -1;
    adaptiveX[1] = -3;
    adaptiveY[1] = -1;
    adaptiveX[2] = 2;
    adaptiveY[2] = -2;
    adaptiveX[3] = -2;
    adaptiveY[3] = -2;

    // Planes are read from most to least significant, and each decoded bit is XORed with the
    // previous bit of the same value. For example, bits 1 then 1 give 1, then 1 ^ 1 = 0, so the
    // value becomes binary 10, which is 2.
    for (int plane = bitsPerValue - 1; plane >= 0; plane--)
    {
      SampleBuffer bitPlane = new SampleBuffer(gridWidth, gridHeight, kiq, kip, kir);
      bitPlane.akmf(useMmr, template, false, enableSkip, skip, adaptiveX, adaptiveY, -1);
      int valueIndex = 0;
      for (int row = 0; row < gridHeight; row++)
      {
        for (int col = 0; col < gridWidth; col++)
        {
          int bit = bitPlane.akmg(col, row) ^ grayValues[valueIndex] & 1;
          grayValues[valueIndex] = grayValues[valueIndex] << 1 | bit;
          valueIndex++;
        }
      }
    }

    int combinationOperator = flags.GetFlagValue(PdfNamedAction.b("", 14));
    int cellIndex = 0;
    // Each row starts at the origin plus row times the step pair, then moves by (stepX, -stepY)
    // per column, matching the skip test. With origin 0, stepX 256 and stepY 0, column 2 lands at
    // pixel x 2.
    for (int row = 0; row < gridHeight; row++)
    {
      int x = gridX + row * stepY;
      int y = gridY + row * stepX;
      for (int col = 0; col < gridWidth; col++)
      {
        if (!(enableSkip && skip.akmg(row, col) == 1))
        {
          int grayValue = grayValues[cellIndex];
          // A gray value outside the pattern set is treated as corrupt data and stops decoding.
          if (grayValue < 0 || grayValue >= patterns.abup())
          {
            throw new InvalidDataException();
          }
          SampleBuffer cell = patterns.abuq()[grayValue];
          region.akmf(cell, x >> 8, y >> 8, (long)combinationOperator);
        }
        x += stepX;
        y -= stepY;
        cellIndex++;
      }
    }

    // With useCache, the region is combined onto the surface buffer at phy, phz using an operator
    // read from pia, and nothing is handed back. Otherwise the region is tagged and passed to
    // NativeBridge.alyk.
    if (useCache)
    {
      OutputSurface surface = NativeBridge.alyj(ResourceProvider.mse());
      SampleBuffer target = surface.shw();
      int operation = pia.GetFlagValue(PdfNamedAction.b("", 14));
      target.akmf(region, phy, phz, (long)operation);
      return;
    }
    region.akmd = ResourceProvider.mry();
    NativeBridge.alyk(region);
  }

  /// <summary>
  /// Loads one short from NativeBridge into the flag table, which every GetFlagValue call reads.
  /// </summary>
  private void ReadFlags()
  {
    short value = NativeBridge.alys();
    flags.setFlags(value);
  }
}
