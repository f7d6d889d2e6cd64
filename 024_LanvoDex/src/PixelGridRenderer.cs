/*
 * Decodes a region built from a grid of patterns. It reads the grid size, origin and step vector,
 * decodes a gray value for each cell as bitplanes, and stamps the pattern with that index from the
 * referenced pattern set at the cell's position. The finished region is either combined into the
 * page bitmap at once or stored with its segment number.
 */
using LanvoDex.Actions;
using System;

internal partial class PixelGridRenderer : DecoderBase
{
	/// <summary>
	/// The immediate argument decides whether Decode draws into the page or stores the region.
	/// </summary>
	internal PixelGridRenderer(DecodeContext context, bool immediate) : base(context)
	{
		this.flags = new FlagStore();
		this.converter = new ChecksumProvider();
		this.immediate = immediate;
	}

	public override void Decode()
	{
		base.Decode();
		this.ReadFlags();
		short[] buffer = new short[4];
		this.reader.Read(buffer);
		int gridWidth = this.converter.ToInt32(buffer);
		buffer = new short[4];
		this.reader.Read(buffer);
		int gridHeight = this.converter.ToInt32(buffer);
		// Rejects negative sizes and cell counts that overflow int, because grayValues is
		// allocated with width times height. For example, 70000 by 70000 exceeds int.MaxValue.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException();
		}
		buffer = new short[4];
		this.reader.Read(buffer);
		int gridX = this.converter.ToInt32(buffer);
		buffer = new short[4];
		this.reader.Read(buffer);
		int gridY = this.converter.ToInt32(buffer);
		buffer = new short[2];
		this.reader.Read(buffer);
		int vectorX = this.converter.ToInt16(buffer);
		buffer = new short[2];
		this.reader.Read(buffer);
		int vectorY = this.converter.ToInt16(buffer);
		int[] referredSegments = this.header.GetReferredSegments();
		// The first referred segment must be the pattern set; otherwise the cast throws.
		FieldNodeBase segment = this.reader.GetSegment(referredSegments[0]);
		GlyphSet patternSet = (GlyphSet)segment;
		// bitsPerValue is the ceiling of log2 of the pattern count. For 5 patterns, count goes 1,
		// 2, 4, 8, giving 3 bits. A single pattern gives 0 planes, so every gray value is 0.
		int bitsPerValue = 0;
		int count = 1;
		while (count < patternSet.GetPatternCount())
		{
			bitsPerValue++;
			count <<= 1;
		}
		// Every pattern is taken to have the first pattern's size for the skip test.
		FieldWidget firstPattern = patternSet.GetPatterns()[0];
		int patternWidth = firstPattern.GetWidth();
		int patternHeight = firstPattern.GetHeight();
		bool useMmr = this.flags.GetFlagValue(PdfNamedAction.b("", 4)) != 0;
		int template = this.flags.GetFlagValue(PdfNamedAction.b("", 4));
		if (!useMmr)
		{
			this.arithmeticDecoder.Reset(template, (FieldAction)null);
			this.arithmeticDecoder.Start();
		}
		int defaultPixel = this.flags.GetFlagValue(PdfNamedAction.b("", 4));
		// The region is filled with the default pixel before any pattern is combined into it.
		FieldWidget region = new FieldWidget(this.regionWidth, this.regionHeight, this.arithmeticDecoder, this.mmrDecoder, this.huffmanDecoder);
		region.Fill(defaultPixel);
		bool enableSkip = this.flags.GetFlagValue(PdfNamedAction.b("", 4)) != 0;
		FieldWidget skipBitmap = null;
		if (enableSkip)
		{
			skipBitmap = new FieldWidget(gridWidth, gridHeight, this.arithmeticDecoder, this.mmrDecoder, this.huffmanDecoder);
			skipBitmap.Fill(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// Positions are in 1/256 pixel units, hence the shifts by 8. Cells lying
					// wholly outside the region are marked for skipping.
					int x = gridX + row * vectorY + column * vectorX;
					int y = gridY + row * vectorX - column * vectorY;
					if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= this.regionWidth || (y + patternHeight) >> 8 <= 0 || y >> 8 >= this.regionHeight)
					{
						skipBitmap.SetPixel(row, column, 1);
					}
				}
			}
		}
		int[] grayValues = new int[gridWidth * gridHeight];
		short[] templateX = new short[4];
		short[] templateY = new short[4];
		templateX[0] = (short)((template <= 1) ? 3 : 2);
		templateY[0] = -1;
		templateX[1] = -3;
		templateY[1] = -1;
		templateX[2] = 2;
		templateY[2] = -2;
		templateX[3] = -2;
		templateY[3] = -2;
		// Planes are decoded from the most significant bit down, and each bit is XORed with the
		// previous low bit. For example, planes 1 then 1 give 1, then 1 XOR 1 = 0, so the value is
		// binary 10, which is 2.
		for (int bit = bitsPerValue - 1; bit >= 0; bit--)
		{
			FieldWidget plane = new FieldWidget(gridWidth, gridHeight, this.arithmeticDecoder, this.mmrDecoder, this.huffmanDecoder);
			plane.DecodeRegion(useMmr, template, false, enableSkip, skipBitmap, templateX, templateY, -1);
			count = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int value = plane.GetPixel(column, row) ^ (grayValues[count] & 1);
					grayValues[count] = grayValues[count] << 1 | value;
					count++;
				}
			}
		}
		int combinationOperator = this.flags.GetFlagValue(PdfNamedAction.b("", 4));
		// Gray values past the last pattern are clamped to it.
		int lastPattern = patternSet.GetPatternCount() - 1;
		count = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Each row starts from the origin offset by the row step, and each column then adds
			// vectorX to x and subtracts vectorY from y.
			int x = gridX + row * vectorY;
			int y = gridY + row * vectorX;
			for (int column = 0; column < gridWidth; column++)
			{
				if (!enableSkip || skipBitmap.GetPixel(row, column) != 1)
				{
					FieldWidget pattern = patternSet.GetPatterns()[Math.Min(grayValues[count], lastPattern)];
					region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
				}
				x += vectorX;
				y -= vectorY;
				count++;
			}
		}
		// Immediate regions are merged into the page bitmap at the region offset using the
		// region's own combination flag.
		if (this.immediate)
		{
			ResourceHandle page = this.reader.GetPage(this.header.GetPageNumber());
			FieldWidget pageBitmap = page.GetBitmap();
			int pageOperator = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 4));
			pageBitmap.Combine(region, this.regionX, this.regionY, pageOperator);
			return;
		}
		region.SegmentNumber = this.header.GetSegmentNumber();
		this.reader.AddRegion(region);
	}

	/// <summary>
	/// Consumes one byte from the reader, so it must run before the grid fields are read.
	/// </summary>
	private void ReadFlags()
	{
		short value = this.reader.ReadByte();
		this.flags.setFlags(value);
	}
}
