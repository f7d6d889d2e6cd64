/// <summary>
/// Decodes a grid of gray values and paints pattern bitmaps into a region. ReadFlags must fill
/// flagSet before any GetFlagValue lookup, and the grid size, origin and steps are then read in a
/// fixed order. Gray values are decoded plane by plane and clamped, and each one selects a pattern
/// that is combined into the region at its grid position. The region is then stored, or it is
/// combined into an existing bitmap when isInverted is set.
/// </summary>
internal class GlyphRasterizer : FlagStreamBase
{
  private FlagRegister flagSet;
  private PackedReader pointTransform;
  private bool isInverted;

  internal GlyphRasterizer(ContentStream contentStream, bool inverted)
    : base(contentStream)
  {
    this.flagSet = new FlagRegister();
    this.pointTransform = new PackedReader();
    this.isInverted = inverted;
  }

  public override void __n5feceb66ffc86f38d952786c()
  {
    base.__n5feceb66ffc86f38d952786c();
    this.ReadFlags();

    short[] buffer = new short[4];
    ene.acrf(buffer);
    int gridWidth = this.pointTransform.sou(buffer);
    buffer = new short[4];
    ene.acrf(buffer);
    int gridHeight = this.pointTransform.sou(buffer);
    buffer = new short[4];
    ene.acrf(buffer);
    int gridX = this.pointTransform.sou(buffer);
    buffer = new short[4];
    ene.acrf(buffer);
    int gridY = this.pointTransform.sou(buffer);
    buffer = new short[2];
    ene.acrf(buffer);
    int stepX = this.pointTransform.sov(buffer);
    buffer = new short[2];
    ene.acrf(buffer);
    int stepY = this.pointTransform.sov(buffer);

    // Rejects negative sizes, and cell counts above int.MaxValue, before grayValues is sized; a
    // 70000 x 70000 grid throws.
    if (gridWidth < 0 || gridHeight < 0 || (long) gridWidth * (long) gridHeight > int.MaxValue)
      throw new System.IO.InvalidDataException();

    int[] referredSegments = ena.rae();
    ImageResource resource = ene.acri(referredSegments[0]);
    MeshBuilder patterns = (MeshBuilder) (object) resource;

    // This computes ceil(log2) of the pattern count: 5 patterns give 3 bits, and one pattern gives
    // 0 bits, so every gray value stays 0.
    int bitsPerValue = 0;
    for (int limit = 1; limit < patterns.VertexCount(); limit <<= 1)
      ++bitsPerValue;

    BitmapBuffer firstPattern = patterns.GetPatches()[0];
    int patternWidth = firstPattern.xsn();
    int patternHeight = firstPattern.xso();
    bool useMmr = this.flagSet.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) != 0;
    int template = this.flagSet.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
    if (!useMmr)
    {
      this.enc.mcw(template, (ContentResources) null);
      this.enc.mdi();
    }

    int defaultPixel = this.flagSet.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
    BitmapBuffer region = new BitmapBuffer(this.eni, this.enj, this.enc, this.enb, this.end);
    region.xso(defaultPixel);
    bool skipEnabled = this.flagSet.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15)) != 0;
    BitmapBuffer skipMap = null;
    // Positions are in 1/256-pixel units. A cell is skipped when its pattern lies wholly left of
    // or above the region, or starts at or past eni or enj.
    if (skipEnabled)
    {
      skipMap = new BitmapBuffer(gridWidth, gridHeight, this.enc, this.enb, this.end);
      skipMap.xso(0);
      for (int row = 0; row < gridHeight; ++row)
      {
        for (int col = 0; col < gridWidth; ++col)
        {
          int x = gridX + row * stepY + col * stepX;
          int y = gridY + row * stepX - col * stepY;
          if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= this.eni || (y + patternHeight) >> 8 <= 0 || y >> 8 >= this.enj)
            skipMap.xso(row, col, 1);
        }
      }
    }

    int[] grayValues = new int[gridWidth * gridHeight];
    short[] atX = new short[4];
    short[] atY = new short[4];
    atX[0] = (short) (template <= 1 ? 3 : 2);
    atY[0] = (short) -1;
    atX[1] = (short) -3;
    atY[1] = (short) -1;
    atX[2] = (short) 2;
    atY[2] = (short) -2;
    atX[3] = (short) -2;
    atY[3] = (short) -2;
    // Planes run from most significant first. XOR with the previous bit turns Gray code into
    // binary, because & binds tighter than ^: plane bits 1, 1 give 1 and then 0, for a value of 2.
    for (int plane = bitsPerValue - 1; plane >= 0; --plane)
    {
      BitmapBuffer bitPlane = new BitmapBuffer(gridWidth, gridHeight, this.enc, this.enb, this.end);
      bitPlane.xso(useMmr, template, false, skipEnabled, skipMap, atX, atY, -1);
      int cellIndex = 0;
      for (int row = 0; row < gridHeight; ++row)
      {
        for (int col = 0; col < gridWidth; ++col)
        {
          int bit = bitPlane.xsn(col, row) ^ grayValues[cellIndex] & 1;
          grayValues[cellIndex] = grayValues[cellIndex] << 1 | bit;
          ++cellIndex;
        }
      }
    }

    int combinationOperator = this.flagSet.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
    int patternCount = patterns.VertexCount();
    int patternIndex = 0;
    // Each row starts at (gridX + row*stepY, gridY + row*stepX), and each column adds stepX to x
    // and subtracts stepY from y. patternIndex advances on skipped cells too, so it stays aligned
    // with grayValues.
    for (int row = 0; row < gridHeight; ++row)
    {
      int x = gridX + row * stepY;
      int y = gridY + row * stepX;
      for (int col = 0; col < gridWidth; ++col)
      {
        if (!skipEnabled || skipMap.xsn(row, col) != 1)
        {
          int grayValue = grayValues[patternIndex];
          // Out-of-range values are clamped: 7 with 5 patterns selects pattern 4.
          if (grayValue < 0)
            grayValue = 0;
          else if (grayValue >= patternCount)
            grayValue = patternCount - 1;
          BitmapBuffer pattern = patterns.GetPatches()[grayValue];
          region.xso(pattern, x >> 8, y >> 8, (long) combinationOperator);
        }
        x += stepX;
        y -= stepY;
        ++patternIndex;
      }
    }

    // Otherwise the region is combined into the bitmap reached through ena.rab, at enk and enl,
    // using the operator read from enm.
    if (!this.isInverted)
    {
      region.xsm = ena.qzv();
      ene.acrf(region);
    }
    else
    {
      Handle handle = ene.acrg(ena.rab());
      BitmapBuffer target = handle.ucj();
      int fieldValue = this.enm.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 15));
      target.xso(region, this.enk, this.enl, (long) fieldValue);
    }
  }

  /// <summary>
  /// Loads the flag word that every flagSet lookup reads.
  /// </summary>
  private void ReadFlags()
  {
    short flags = ene.acrn();
    this.flagSet.setFlags(flags);
  }
}
