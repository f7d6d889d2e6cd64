/*
 * Decodes a halftone region by reading the flag word and grid fields from the context, taking the
 * pattern collection from the first referred segment, and decoding one gray value per grid cell
 * from Gray-coded bitplanes. Each cell's value picks the pattern that is drawn into a new region
 * bitmap. ReadFlags must run first, because every later GetFlagValue call reads the stored flag
 * word. The packed flag given to the constructor decides whether the region is merged into the
 * page bitmap or handed back to the context.
 */
using LanvoDex.Actions;
using System.IO;

internal partial class BitmapTracer : FilterBase
{
  internal BitmapTracer(DecoderContext context, bool packed)
    : base(context)
  {
    this.flags = new FlagStore();
    this.sampler = new BitReader();
    this.isPacked = packed;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    int key = 2;
    base.__n5feceb66ffc86f38d952786c();
    this.ReadFlags();

    short[] buffer = new short[4];
    // Each field is read into a fresh buffer of four shorts (two for the vector) and assembled
    // big-endian by the sampler.
    this.Context.apus(buffer);
    int gridWidth = this.sampler.ReadInt32BigEndian(buffer);
    buffer = new short[4];
    this.Context.apus(buffer);
    int gridHeight = this.sampler.ReadInt32BigEndian(buffer);
    // The product is checked as a long so the gridWidth * gridHeight gray-value array cannot
    // overflow int.
    if (gridWidth < 0 || gridHeight < 0 || (long) gridWidth * gridHeight > int.MaxValue)
      throw new InvalidDataException("Invalid halftone grid size.");
    buffer = new short[4];
    this.Context.apus(buffer);
    int gridX = this.sampler.ReadInt32BigEndian(buffer);
    buffer = new short[4];
    this.Context.apus(buffer);
    int gridY = this.sampler.ReadInt32BigEndian(buffer);
    buffer = new short[2];
    this.Context.apus(buffer);
    int vectorX = this.sampler.ReadInt16BigEndian(buffer);
    buffer = new short[2];
    this.Context.apus(buffer);
    int vectorY = this.sampler.ReadInt16BigEndian(buffer);

    int[] referredSegments = this.CurrentFrame.nww();
    DecoderBase2 segment = this.Context.apuv(referredSegments[0]);
    PixelGrid patterns = (PixelGrid) segment;

    // This finds the smallest n with 2^n at least the pattern count: 5 patterns give 3 bits, and 1
    // pattern gives 0, so no plane is decoded and every cell uses pattern 0.
    int bitsPerValue = 0;
    int count = 1;
    while (count < patterns.aell())
    {
      ++bitsPerValue;
      count <<= 1;
    }

    BitmapRegion firstPattern = patterns.aelm()[0];
    int patternWidth = firstPattern.aobn();
    int patternHeight = firstPattern.aobo();
    bool mmr = this.flags.GetFlagValue(PdfNamedAction.b("", key)) != 0;
    int template = this.flags.GetFlagValue(PdfNamedAction.b("", key));
    if (!mmr)
    {
      this.ColorTable.achw(template, (PageInfo) null);
      this.ColorTable.acii();
    }

    int defaultPixel = this.flags.GetFlagValue(PdfNamedAction.b("", key));
    BitmapRegion region = new BitmapRegion(this.qse, this.qsf, this.ColorTable, this.DataSource, this.Options);
    region.aobo(defaultPixel);
    bool enableSkip = this.flags.GetFlagValue(PdfNamedAction.b("", key)) != 0;
    BitmapRegion skip = null;
    if (enableSkip)
    {
      skip = new BitmapRegion(gridWidth, gridHeight, this.ColorTable, this.DataSource, this.Options);
      skip.aobo(0);
      for (int row = 0; row < gridHeight; ++row)
      {
        for (int column = 0; column < gridWidth; ++column)
        {
          // Positions carry 8 fractional bits, as the >> 8 shifts show. Cells whose pattern falls
          // wholly outside the region are marked 1 in the skip bitmap, which is also passed to
          // each plane decode.
          int x = gridX + row * vectorY + column * vectorX;
          int y = gridY + row * vectorX - column * vectorY;
          if ((x + patternWidth) >> 8 <= 0 || (x >> 8) >= this.qse || (y + patternHeight) >> 8 <= 0 || (y >> 8) >= this.qsf)
            skip.aobo(row, column, 1);
        }
      }
    }

    int[] grayValues = new int[gridWidth * gridHeight];
    short[] atX = new short[4];
    short[] atY = new short[4];
    // The first atX offset is 3 for template 0 or 1 and 2 otherwise.
    atX[0] = (short) (template <= 1 ? 3 : 2);
    atY[0] = -1;
    atX[1] = -3;
    atY[1] = -1;
    atX[2] = 2;
    atY[2] = -2;
    atX[3] = -2;
    atY[3] = -2;

    // Planes run most significant first, and each bit is XORed with the value's previous bit to
    // turn Gray code into binary: bits 1 then 1 give 1, then 1 XOR 1 = 0, so the value is 2.
    for (int plane = bitsPerValue - 1; plane >= 0; --plane)
    {
      BitmapRegion bitplane = new BitmapRegion(gridWidth, gridHeight, this.ColorTable, this.DataSource, this.Options);
      bitplane.aobo(mmr, template, false, enableSkip, skip, atX, atY, -1);
      int index = 0;
      for (int row = 0; row < gridHeight; ++row)
      {
        for (int column = 0; column < gridWidth; ++column)
        {
          int bit = bitplane.aobn(column, row) ^ (grayValues[index] & 1);
          grayValues[index] = grayValues[index] << 1 | bit;
          ++index;
        }
      }
    }

    int combinationOperator = this.flags.GetFlagValue(PdfNamedAction.b("", key));
    int cell = 0;
    for (int row = 0; row < gridHeight; ++row)
    {
      // Each row starts at the origin plus row times (vectorY, vectorX), and each column steps by
      // (vectorX, -vectorY), which matches the skip test's formula.
      int x = gridX + row * vectorY;
      int y = gridY + row * vectorX;
      for (int column = 0; column < gridWidth; ++column)
      {
        if (!enableSkip || skip.aobn(row, column) != 1)
        {
          int patternIndex = grayValues[cell];
          if (patternIndex < 0 || patternIndex >= patterns.aell())
            throw new InvalidDataException("Invalid halftone pattern index.");
          BitmapRegion pattern = patterns.aelm()[patternIndex];
          region.aobo(pattern, x >> 8, y >> 8, (long) combinationOperator);
        }
        x += vectorX;
        y -= vectorY;
        ++cell;
      }
    }

    // When packed, the region is merged into the frame's page bitmap at qsg, qsh with the operator
    // read from qsi; otherwise it is tagged with nwo and stored in the context.
    if (this.isPacked)
    {
      BlockWriter writer = this.Context.aput(this.CurrentFrame.nwu());
      BitmapRegion pageBitmap = writer.txu();
      int pageOperator = this.qsi.GetFlagValue(PdfNamedAction.b("", key));
      pageBitmap.aobo(region, this.qsg, this.qsh, (long) pageOperator);
    }
    else
    {
      region.aobm = this.CurrentFrame.nwo();
      this.Context.apus(region);
    }
  }

  private void ReadFlags()
  {
    short value = this.Context.apva();
    this.flags.setFlags(value);
  }
}
