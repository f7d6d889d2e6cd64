/*
 * Decodes a halftone region. It reads the grid size, origin and step vectors, builds a grid of
 * pattern indices from Gray-coded bit planes and stamps the chosen pattern for each cell into a
 * region bitmap. The region is then merged straight into the page bitmap in fast mode, or handed
 * to the decoder otherwise. Grid coordinates are in 1/256 pixel units, hence the shifts by 8.
 * ReadFlags must run before any flag lookup.
 */
using System;
using LanvoDex.Actions;

internal class TileRenderer : PageWriterBase
{
	private FlagSet flagSet;
	private BitSource bitSource;
	private bool fastMode;

	internal TileRenderer(ByteBuffer2 data, bool fastMode) : base(data)
	{
		flagSet = new FlagSet();
		bitSource = new BitSource();
		this.fastMode = fastMode;
	}

	public override void Decode()
	{
		base.Decode();
		ReadFlags();

		// Four 4-byte fields and then two 2-byte fields are read in a fixed order that must match
		// the stream layout.
		short[] buffer = new short[4];
		decoder.ReadBytes(buffer);
		int gridWidth = bitSource.ToInt32(buffer);
		buffer = new short[4];
		decoder.ReadBytes(buffer);
		int gridHeight = bitSource.ToInt32(buffer);
		buffer = new short[4];
		decoder.ReadBytes(buffer);
		int gridX = bitSource.ToInt32(buffer);
		buffer = new short[4];
		decoder.ReadBytes(buffer);
		int gridY = bitSource.ToInt32(buffer);
		buffer = new short[2];
		decoder.ReadBytes(buffer);
		int stepX = bitSource.ToInt16(buffer);
		buffer = new short[2];
		decoder.ReadBytes(buffer);
		int stepY = bitSource.ToInt16(buffer);

		// The product is checked in long arithmetic before grayValues allocates gridWidth *
		// gridHeight entries.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException("Invalid halftone grid size.");
		}

		int[] referredSegments = segmentHeader.GetReferredSegments();
		BaseCodec segment = decoder.GetSegment(referredSegments[0]);
		RasterGrid patterns = (RasterGrid)segment;
		int patternCount = patterns.RowCount();
		if (patternCount <= 0)
		{
			throw new InvalidOperationException("Halftone pattern dictionary is empty.");
		}

		// Finds the fewest bits whose range covers every pattern: 5 patterns take limit through 1,
		// 2, 4, 8, giving 3 bits, while a single pattern gives 0 bits, no bit planes and all
		// indices 0.
		int bitsPerValue = 0;
		int limit = 1;
		while (limit < patterns.RowCount())
		{
			bitsPerValue++;
			limit <<= 1;
		}

		// Every pattern is assumed to share the first one's size for the skip test.
		BlockDescriptor firstPattern = patterns.GetRows()[0];
		int patternWidth = firstPattern.GetWidth();
		int patternHeight = firstPattern.GetHeight();
		bool useMmr = flagSet.GetFlagValue(PdfNamedAction.DecryptString("", 18)) != 0;
		int template = flagSet.GetFlagValue(PdfNamedAction.DecryptString("", 18));
		// Arithmetic contexts are reset only when MMR coding is off.
		if (!useMmr)
		{
			contextDecoder.ResetContexts(template, (Marker2)null);
			contextDecoder.ResetDecoder();
		}

		int defaultPixel = flagSet.GetFlagValue(PdfNamedAction.DecryptString("", 18));
		BlockDescriptor region = new BlockDescriptor(regionWidth, regionHeight, contextDecoder, streamReader, contextStats);
		region.Fill(defaultPixel);
		bool enableSkip = flagSet.GetFlagValue(PdfNamedAction.DecryptString("", 18)) != 0;
		BlockDescriptor skipMap = null;

		// Marks cells whose pattern would lie wholly outside the region, so their bits are skipped
		// and nothing is drawn.
		if (enableSkip)
		{
			skipMap = new BlockDescriptor(gridWidth, gridHeight, contextDecoder, streamReader, contextStats);
			skipMap.Fill(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int x = gridX + row * stepY + column * stepX;
					int y = gridY + row * stepX - column * stepY;
					if (x + patternWidth >> 8 <= 0 || x >> 8 >= regionWidth || y + patternHeight >> 8 <= 0 || y >> 8 >= regionHeight)
					{
						skipMap.SetPixel(row, column, 1);
					}
				}
			}
		}

		int[] grayValues = new int[gridWidth * gridHeight];
		short[] atX = new short[4];
		short[] atY = new short[4];
		// The first adaptive-template pixel's x offset depends on the template value: 3 for
		// templates 0 and 1, 2 otherwise.
		atX[0] = (short)(template <= 1 ? 3 : 2);
		atY[0] = -1;
		atX[1] = -3;
		atY[1] = -1;
		atX[2] = 2;
		atY[2] = -2;
		atX[3] = -2;
		atY[3] = -2;

		// Planes arrive from the most significant down. XOR with the previous bit converts Gray
		// code to binary, so Gray bits 1,1 build 1, then 1 XOR 1 = 0, giving index 2.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			BlockDescriptor bitPlane = new BlockDescriptor(gridWidth, gridHeight, contextDecoder, streamReader, contextStats);
			bitPlane.DecodeGeneric(useMmr, template, false, enableSkip, skipMap, atX, atY, -1);
			int index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int bit = bitPlane.GetPixel(column, row) ^ grayValues[index] & 1;
					grayValues[index] = grayValues[index] << 1 | bit;
					index++;
				}
			}
		}

		int combinationOperator = flagSet.GetFlagValue(PdfNamedAction.DecryptString("", 18));
		int cell = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Each row starts at the origin plus the row times the step vector, and each column
			// adds stepX to x and subtracts stepY from y, the same placement the skip test uses.
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int column = 0; column < gridWidth; column++)
			{
				if (!enableSkip || skipMap.GetPixel(row, column) != 1)
				{
					int patternIndex = grayValues[cell];
					// Indices beyond the dictionary, such as 5 to 7 with 5 patterns and 3 bits,
					// are clamped to the last pattern.
					if (patternIndex < 0 || patternIndex >= patternCount)
					{
						patternIndex = patternCount - 1;
					}

					BlockDescriptor pattern = patterns.GetRows()[patternIndex];
					region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
				}

				x += stepX;
				y -= stepY;
				cell++;
			}
		}

		// Fast mode combines the region into the page bitmap at the region offset and returns
		// without registering it with the decoder.
		if (fastMode)
		{
			FontTableLoader page = decoder.GetPage(segmentHeader.GetPageNumber());
			BlockDescriptor pageBitmap = page.get_Glyphs();
			int pageOperator = regionFlags.GetFlagValue(PdfNamedAction.DecryptString("", 18));
			pageBitmap.Combine(region, regionX, regionY, pageOperator);
			return;
		}

		region.RegionInfo = segmentHeader.GetRegionInfo();
		decoder.AddRegion(region);
	}

	private void ReadFlags()
	{
		short flags = decoder.ReadShort();
		flagSet.setFlags(flags);
	}
}
