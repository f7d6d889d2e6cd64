/// <summary>
/// Decodes a region built from a grid of stored patterns. It reads the grid size, origin and step
/// from the header, decodes each grid cell's pattern index as gray-coded bit planes, and pastes the
/// chosen patterns into a new region plane. The pattern set comes from the first referred segment,
/// and the flags loaded by ReadFlags select the coding mode, template, default pixel, skip option
/// and combination operator. An immediate decoder combines the result straight into the page plane;
/// otherwise the plane is stored.
/// </summary>
internal class CodeBlockDecoder : BlockDecoderBase
{
	private bool immediate;
	private BitFlagStore flags = new BitFlagStore();
	private BitMixer mixer = new BitMixer();

	internal CodeBlockDecoder(StreamSource source, bool immediate) : base(source)
	{
		this.immediate = immediate;
	}

	public override void DecodeTile()
	{
		base.DecodeTile();
		// Flags must be loaded before any GetFlagValue call below.
		this.ReadFlags();

		// grid size, position and vector
		short[] buffer = new short[4];
		HeaderParser.ReadBytes(buffer);
		int gridWidth = mixer.ToInt32(buffer);
		buffer = new short[4];
		HeaderParser.ReadBytes(buffer);
		int gridHeight = mixer.ToInt32(buffer);
		buffer = new short[4];
		HeaderParser.ReadBytes(buffer);
		int gridX = mixer.ToInt32(buffer);
		buffer = new short[4];
		HeaderParser.ReadBytes(buffer);
		int gridY = mixer.ToInt32(buffer);
		buffer = new short[2];
		HeaderParser.ReadBytes(buffer);
		int stepX = mixer.ToInt16(buffer);
		buffer = new short[2];
		HeaderParser.ReadBytes(buffer);
		int stepY = mixer.ToInt16(buffer);

		int[] referredSegments = ParameterReader.GetReferredSegments();
		BandDescriptor descriptor = HeaderParser.FindSegment(referredSegments[0]);
		BandCollection patterns = (BandCollection)(object)descriptor;

		// number of bits needed to index a pattern
		int bitsPerValue = 0;
		// Finds the smallest bit count whose range covers the pattern count. For example, 5
		// patterns need 3 bits, and a single pattern needs 0, which leaves every index at 0.
		int i = 1;
		while (i < patterns.GetCount())
		{
			bitsPerValue++;
			i <<= 1;
		}

		BitPlane plane = patterns.GetPlanes()[0];
		int patternWidth = plane.Width();
		int patternHeight = plane.Height();
		bool useMmr = flags.GetFlagValue("") != 0;
		int template = flags.GetFlagValue("");
		if (!useMmr)
		{
			// The arithmetic decoder is reset and started only for non-MMR coding.
			ArithmeticDecoder.ResetContexts(template, (TileOptions)null);
			ArithmeticDecoder.Start();
		}

		int defaultPixel = flags.GetFlagValue("");
		plane = new BitPlane(RegionWidth, RegionHeight, ArithmeticDecoder, Reader, HuffmanDecoder);
		plane.SetFlag(defaultPixel);

		bool enableSkip = flags.GetFlagValue("") != 0;
		BitPlane skipPlane = null;
		if (enableSkip)
		{
			// mark the grid cells whose pattern lies outside the region
			skipPlane = new BitPlane(gridWidth, gridHeight, ArithmeticDecoder, Reader, HuffmanDecoder);
			skipPlane.SetFlag(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int x = gridX + row * stepY + col * stepX;
					int y = gridY + row * stepX - col * stepY;
					if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= RegionWidth
						|| ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= RegionHeight)
					{
						skipPlane.SetPixel(row, col, 1);
					}
				}
			}
		}

		// decode the gray-coded pattern indices plane by plane
		int[] grayValues = new int[checked(gridWidth * gridHeight)];
		short[] atX = new short[4];
		short[] atY = new short[4];
		atX[0] = (short)(template <= 1 ? 3 : 2);
		atY[0] = -1;
		atX[1] = -3;
		atY[1] = -1;
		atX[2] = 2;
		atY[2] = -2;
		atX[3] = -2;
		atY[3] = -2;

		for (int bitIndex = bitsPerValue - 1; bitIndex >= 0; bitIndex--)
		{
			BitPlane grayPlane = new BitPlane(gridWidth, gridHeight, ArithmeticDecoder, Reader, HuffmanDecoder);
			grayPlane.DecodeSegment(useMmr, template, false, enableSkip, skipPlane, atX, atY, -1);
			i = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					// Because & binds tighter than ^, each new bit is the plane pixel XOR the
					// previous decoded bit, which converts gray code to binary. For example, gray
					// bits 1,1 give 1 and then 10, which is index 2.
					int bit = grayPlane.GetPixel(col, row) ^ grayValues[i] & 1;
					grayValues[i] = grayValues[i] << 1 | bit;
					i++;
				}
			}
		}

		// render the patterns into the region
		int combinationOperator = flags.GetFlagValue("");
		i = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Positions carry 8 fraction bits, which the >> 8 below drops. Along a row, x grows by
			// stepX and y falls by stepY.
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int col = 0; col < gridWidth; col++)
			{
				if (!(enableSkip && skipPlane.GetPixel(row, col) == 1))
				{
					// Indices beyond the pattern set are clamped to the last pattern.
					int patternIndex = System.Math.Min(grayValues[i], patterns.GetCount() - 1);
					BitPlane pattern = patterns.GetPlanes()[patternIndex];
					plane.CombinePlane(pattern, x >> 8, y >> 8, combinationOperator);
				}
				x += stepX;
				y -= stepY;
				i++;
			}
		}

		if (this.immediate)
		{
			WaveletTransform page = HeaderParser.GetPage(ParameterReader.GetPageAssociation());
			BitPlane pagePlane = page.GetPlane();
			int regionOperator = RegionFlags.GetFlagValue("");
			pagePlane.CombinePlane(plane, RegionX, RegionY, regionOperator);
			return;
		}

		// In the non-immediate case, the plane is tagged with this segment's number and stored for
		// later segments.
		plane.Mode = ParameterReader.GetSegmentNumber();
		HeaderParser.StoreBitmap(plane);
	}

	private void ReadFlags()
	{
		short value = HeaderParser.ReadShort();
		flags.setFlags(value);
	}
}
