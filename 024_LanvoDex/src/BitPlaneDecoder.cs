/// <summary>
/// Builds a region bitmap by tiling patterns from a referred dictionary segment across a rotated
/// grid, where each grid cell's pattern index is read bit plane by bit plane. The header fields
/// give grid size, origin and step vectors in units of 1/256 pixel, so positions are shifted right
/// by 8 to get pixels. An optional skip bitmap marks cells whose pattern would lie fully outside
/// the region; those cells are neither drawn nor checked. The result is either drawn straight onto
/// the page bitmap or kept as a segment.
/// </summary>
internal class BitPlaneDecoder : RegionSegment
{
    private bool inlineImage;

    private FlagStore regionFlags = new FlagStore();

    private Layout3 byteConverter = new Layout3();

    internal BitPlaneDecoder(sprᩯ decoder, bool inlineImage)
		: base(decoder)
	{
		this.inlineImage = inlineImage;
	}

    public override void ParseRegionHeader()
	{
		base.ParseRegionHeader();
		ReadRegionFlags();
		short[] array = new short[4];
		ArrayUtil.ᜀ(array);
		int gridWidth = byteConverter.ᜁ(array);
		array = new short[4];
		ArrayUtil.ᜀ(array);
		int gridHeight = byteConverter.ᜁ(array);
		array = new short[4];
		ArrayUtil.ᜀ(array);
		int gridX = byteConverter.ᜁ(array);
		array = new short[4];
		ArrayUtil.ᜀ(array);
		int gridY = byteConverter.ᜁ(array);
		array = new short[2];
		ArrayUtil.ᜀ(array);
		int stepX = byteConverter.ᜀ(array);
		array = new short[2];
		ArrayUtil.ᜀ(array);
		int stepY = byteConverter.ᜀ(array);
		// This runs before the gridWidth * gridHeight array below is allocated, so the product
		// cannot overflow int.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new System.IO.InvalidDataException();
		}
		int[] referredSegments = Clock.ᜁ();
		// The first referred segment is taken to be the pattern dictionary, and every pattern is
		// assumed to share the first one's size.
		Element4 element = ArrayUtil.ᜃ(referredSegments[0]);
		Segment dictionary = (Segment)element;
		int bitsPerValue = 0;
		// bitsPerValue becomes the ceiling of log2 of the pattern count: 5 patterns give sizes 1,
		// 2, 4, 8 and so 3 bits; a single pattern gives 0 planes, which leaves every gray value at
		// 0.
		int size = 1;
		while (size < dictionary.ᜃ())
		{
			bitsPerValue++;
			size <<= 1;
		}
		BufferSegment firstPattern = dictionary.ᜂ()[0];
		int patternWidth = firstPattern.ᜁ();
		int patternHeight = firstPattern.ᜀ();
		bool useMmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0)) != 0;
		int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0));
		if (!useMmr)
		{
			Canvas2.ᜀ(template, (Annotation2)null);
			Canvas2.ᜅ();
		}
		int defaultPixel = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0));
		BufferSegment regionBitmap = new BufferSegment(Width, Height, Canvas2, Brush3, Border2);
		regionBitmap.ᜀ(defaultPixel);
		bool enableSkip = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0)) != 0;
		BufferSegment skipBitmap = null;
		if (enableSkip)
		{
			skipBitmap = new BufferSegment(gridWidth, gridHeight, Canvas2, Brush3, Border2);
			skipBitmap.ᜀ(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int x = gridX + row * stepY + col * stepX;
					int y = gridY + row * stepX - col * stepY;
					// The cell is skipped when its pattern ends at or left of/above pixel 0, or
					// starts at or past the region's right or bottom edge.
					if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= Width || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= Height)
					{
						skipBitmap.ᜀ(row, col, 1);
					}
				}
			}
		}
		int[] grayScale = new int[gridWidth * gridHeight];
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
		adaptiveY[0] = -1;
		adaptiveX[1] = -3;
		adaptiveY[1] = -1;
		adaptiveX[2] = 2;
		adaptiveY[2] = -2;
		adaptiveX[3] = -2;
		adaptiveY[3] = -2;
		// Planes come most significant first. XOR with the previous plane's decoded bit, which is
		// the low bit so far, undoes a Gray coding, and the shift then appends that bit.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			BufferSegment planeBitmap = new BufferSegment(gridWidth, gridHeight, Canvas2, Brush3, Border2);
			planeBitmap.ᜀ(useMmr, template, false, enableSkip, skipBitmap, adaptiveX, adaptiveY, -1);
			int index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int bit = planeBitmap.ᜂ(col, row) ^ (grayScale[index] & 1);
					grayScale[index] = (grayScale[index] << 1) | bit;
					index++;
				}
			}
		}
		int combinationOperator = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0));
		int patternIndex = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Row origins advance by (stepY, stepX), while columns step by (stepX, -stepY), which
			// matches the skip test above.
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int col = 0; col < gridWidth; col++)
			{
				if (!enableSkip || skipBitmap.ᜂ(row, col) != 1)
				{
					int grayValue = grayScale[patternIndex];
					if (grayValue < 0 || grayValue >= dictionary.ᜃ())
					{
						throw new System.IO.InvalidDataException();
					}
					BufferSegment pattern = dictionary.ᜂ()[grayValue];
					regionBitmap.ᜀ(pattern, x >> 8, y >> 8, combinationOperator);
				}
				x += stepX;
				y -= stepY;
				patternIndex++;
			}
		}
		// An inline region is composited onto the page at its own location using an operator from
		// this segment's flags and is not stored.
		if (inlineImage)
		{
			Encoder2 page = ArrayUtil.ᜅ(Clock.ᜀ());
			BufferSegment pageBitmap = page.ᜂ();
			int pageOperator = Flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 0));
			pageBitmap.ᜀ(regionBitmap, XLocation, YLocation, pageOperator);
			return;
		}
		regionBitmap.ᜈ = Clock.ᜃ();
		ArrayUtil.ᜀ(regionBitmap);
    }

    private void ReadRegionFlags()
	{
        short flags = ArrayUtil.ᜉ();
        regionFlags.setFlags(flags);
    }
}
