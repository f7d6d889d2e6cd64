/*
 * Decodes a halftone region: after reading its flags and grid parameters, it takes a pattern
 * collection from the first referred segment, decodes a grid of Gray-coded pattern indices one bit
 * plane at a time, and stamps the chosen pattern at each grid cell into a region block. Grid
 * positions and steps carry 8 fractional bits and are shifted right by 8 when used. The result is
 * either combined straight into the page block or passed to kiq.alyo, depending on the immediate
 * flag given to the constructor.
 */
using System;
using System.IO;

internal class PatternRenderer : CodeTableBase
{
  private NamedFlags flags;
  private FlagCoder flagCoder;
  private bool isImmediate;

  internal PatternRenderer(DecodeContext context, bool immediate)
    : base(context)
  {
    flags = new NamedFlags();
    flagCoder = new FlagCoder();
    isImmediate = immediate;
  }

  /// <summary>
  /// ReadFlags must run after the base call and before any GetFlagValue, because every flag lookup
  /// below reads what it stored.
  /// </summary>
  public override void __n5feceb66ffc86f38d952786c()
  {
    base.__n5feceb66ffc86f38d952786c();
    ReadFlags();

    // Grid width, height and origin come from four-element reads decoded by pif, and the two steps
    // from two-element reads decoded by pig, each into a fresh buffer.
    short[] buffer = new short[4];
    kiq.alyo(buffer);
    int gridWidth = flagCoder.pif(buffer);
    buffer = new short[4];
    kiq.alyo(buffer);
    int gridHeight = flagCoder.pif(buffer);
    buffer = new short[4];
    kiq.alyo(buffer);
    int gridX = flagCoder.pif(buffer);
    buffer = new short[4];
    kiq.alyo(buffer);
    int gridY = flagCoder.pif(buffer);
    buffer = new short[2];
    kiq.alyo(buffer);
    int stepX = flagCoder.pig(buffer);
    buffer = new short[2];
    kiq.alyo(buffer);
    int stepY = flagCoder.pig(buffer);
    // Rejects negative sizes and products above int.MaxValue before the grayValues allocation
    // below multiplies the two.
    if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
    {
      throw new InvalidDataException("Invalid halftone grid size.");
    }
    int[] referredSegments = kim.msb();
    // Only the first referred segment is used; an empty list throws IndexOutOfRangeException and a
    // codec that is not a TileGrid throws InvalidCastException.
    CodecBase codec = kiq.alys(referredSegments[0]);
    TileGrid patterns = (TileGrid)codec;

    // bitsPerValue is the smallest count whose power of two is not below abup(): 5 gives limits 1,
    // 2, 4, 8 and 3 bits, while 1 gives 0 bits, so no plane is decoded and every index stays 0.
    int bitsPerValue = 0;
    int patternLimit = 1;
    while (patternLimit < patterns.abup())
    {
      bitsPerValue++;
      patternLimit <<= 1;
    }

    CodeBlock region = patterns.abuq()[0];
    int patternWidth = region.akmi();
    int patternHeight = region.akmj();
    bool useMmr = (flags.GetFlagValue("ImageMask") == 0) ? false : true;
    int template = flags.GetFlagValue("BitsPerComponent");
    // Without MMR, kio is prepared with the template through zsu and then zsv before any block is
    // decoded.
    if (!useMmr)
    {
      kio.zsu(template, (BitSink)null);
      kio.zsv();
    }

    int defaultPixel = flags.GetFlagValue("ImageMask");
    region = new CodeBlock(pht, phu, kio, kin, kip);
    region.akmj(defaultPixel);
    bool enableSkip = (flags.GetFlagValue("SkipEnabled") == 0) ? false : true;
    CodeBlock skipBlock = null;
    // skipBlock marks with 1 each cell whose shifted pattern extent falls outside 0 to pht
    // horizontally or 0 to phu vertically; it is handed to plane decoding and those cells are not
    // drawn.
    if (enableSkip)
    {
      skipBlock = new CodeBlock(gridWidth, gridHeight, kio, kin, kip);
      skipBlock.akmj(0);
      for (int skipRow = 0; skipRow < gridHeight; skipRow++)
      {
        for (int skipCol = 0; skipCol < gridWidth; skipCol++)
        {
          int patternX = gridX + skipRow * stepY + skipCol * stepX;
          int patternY = gridY + skipRow * stepX - skipCol * stepY;
          if (patternX + patternWidth >> 8 <= 0 || patternX >> 8 >= pht
              || patternY + patternHeight >> 8 <= 0 || patternY >> 8 >= phu)
          {
            skipBlock.akmj(skipRow, skipCol, 1);
          }
        }
      }
    }

    int[] grayValues = new int[gridWidth * gridHeight];
    short[] atX = new short[4];
    short[] atY = new short[4];
    // atX[0] is 3 for template 1 or below and 2 otherwise; the other offsets are fixed.
    atX[0] = (short)(template <= 1 ? 3 : 2);
    atY[0] = -1;
    atX[1] = -3;
    atY[1] = -1;
    atX[2] = 2;
    atY[2] = -2;
    atX[3] = -2;
    atY[3] = -2;

    // Planes run from most to least significant, and each decoded bit is XORed with the low bit of
    // the value built so far, undoing Gray coding: plane bits 1 then 1 give 1, then 1^1=0, so the
    // value is 2.
    for (int plane = bitsPerValue - 1; plane >= 0; plane--)
    {
      CodeBlock bitPlane = new CodeBlock(gridWidth, gridHeight, kio, kin, kip);
      bitPlane.akmj(useMmr, template, false, enableSkip, skipBlock, atX, atY, -1);
      int planeIndex = 0;
      for (int planeRow = 0; planeRow < gridHeight; planeRow++)
      {
        for (int planeCol = 0; planeCol < gridWidth; planeCol++)
        {
          int bit = bitPlane.akmk(planeCol, planeRow) ^ grayValues[planeIndex] & 1;
          grayValues[planeIndex] = grayValues[planeIndex] << 1 | bit;
          planeIndex++;
        }
      }
    }

    int combination = flags.GetFlagValue("CombinationOperator");
    int cellIndex = 0;
    for (int row = 0; row < gridHeight; row++)
    {
      int cellX = gridX + row * stepY;
      int cellY = gridY + row * stepX;
      for (int col = 0; col < gridWidth; col++)
      {
        if (!(enableSkip && skipBlock.akmk(row, col) == 1))
        {
          int patternIndex = grayValues[cellIndex];
          int patternCount = patterns.abup();
          // Indices are clamped to the collection, so with 5 patterns a decoded 7 uses index 4.
          if (patternIndex >= patternCount)
          {
            patternIndex = patternCount - 1;
          }
          if (patternIndex < 0)
          {
            patternIndex = 0;
          }
          CodeBlock pattern = patterns.abuq()[patternIndex];
          // Cell positions are in 1/256 units, so a cellX of 640 is passed on as 2.
          region.akmj(pattern, cellX >> 8, cellY >> 8, combination);
        }
        // Along a row, x advances by stepX and y falls by stepY, matching the positions tested
        // when building skipBlock.
        cellX += stepX;
        cellY -= stepY;
        cellIndex++;
      }
    }

    // In immediate mode the region is combined into the page block at phv, phw with the operator
    // read from phx; otherwise it is tagged with kim.mrw() and handed to kiq.alyo.
    if (isImmediate)
    {
      SegmentHost pageHost = kiq.alyn(kim.msc());
      CodeBlock pageBlock = pageHost.sht();
      int pageCombination = phx.GetFlagValue("ImageMask");
      pageBlock.akmj(region, phv, phw, pageCombination);
    }
    else
    {
      region.akmh = kim.mrw();
      kiq.alyo(region);
    }
  }

  /// <summary>
  /// Reads one short through kiq.alyw and loads it into flags.
  /// </summary>
  private void ReadFlags()
  {
    short numbers;
    {
      numbers = kiq.alyw();
      flags.setFlags(numbers);
    }
  }
}
