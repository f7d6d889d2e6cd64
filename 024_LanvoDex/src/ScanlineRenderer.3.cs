/*
 * Decodes a halftone region. It reads the grid size, grid origin and step vectors, then decodes
 * one gray-scale value per grid cell as a series of bit planes. For each cell it stamps the
 * pattern tile selected by that value onto a region bitmap. The tiles come from the first
 * referred-to segment, and their count sets how many planes are read. The flags are read first
 * because the coding method, template, default pixel, skipping and combination operator all come
 * from them. The finished region is either combined into the page bitmap or stored under this
 * segment's number, depending on isImmediate.
 */
using LanvoDex.Actions;
using System;

internal partial class ScanlineRenderer : BaseDecoder
{
	internal ScanlineRenderer(Context context, bool isImmediate)
		: base(context)
	{
		flags = new FlagSet();
		reader = new BitReader();
		this.isImmediate = isImmediate;
	}

	public override void Decode()
	{
		base.Decode();
		ReadFlags();
		// Each field is read into a fresh buffer: four elements for the 32-bit grid size and
		// origin, and two for the 16-bit step values.
		short[] buffer = new short[4];
		ProgressTracker.ReadBytes(buffer);
		int gridWidth = reader.ToInt32(buffer);
		buffer = new short[4];
		ProgressTracker.ReadBytes(buffer);
		int gridHeight = reader.ToInt32(buffer);
		buffer = new short[4];
		ProgressTracker.ReadBytes(buffer);
		int gridX = reader.ToInt32(buffer);
		buffer = new short[4];
		ProgressTracker.ReadBytes(buffer);
		int gridY = reader.ToInt32(buffer);
		buffer = new short[2];
		ProgressTracker.ReadBytes(buffer);
		int stepX = reader.ToInt16(buffer);
		buffer = new short[2];
		ProgressTracker.ReadBytes(buffer);
		int stepY = reader.ToInt16(buffer);
		// Negative sizes and products beyond the int range are rejected because gridWidth *
		// gridHeight later sizes the grayImage array.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException("Invalid halftone grid size.");
		}
		int[] referredSegments = LimitProvider.GetReferredToSegments();
		DecoderBase segment = ProgressTracker.FindSegment(referredSegments[0]);
		TileSet patterns = (TileSet)segment;
		int bitsPerValue = 0;
		// Computes the number of planes as the smallest bit count covering the pattern count; for
		// example, 5 patterns go through 1, 2, 4 and 8, giving 3 planes. A single pattern gives 0
		// planes, so every gray value stays 0.
		int count = 1;
		while (count < patterns.GetSize())
		{
			bitsPerValue++;
			count <<= 1;
		}
		// The first tile's size stands for every pattern in the skip test.
		Glyph pattern = patterns.GetBitmaps()[0];
		int patternWidth = pattern.GetWidth();
		int patternHeight = pattern.GetHeight();
		bool useMmr = flags.GetFlagValue(PdfNamedAction.b("", 18)) != 0;
		int template = flags.GetFlagValue(PdfNamedAction.b("", 18));
		// The arithmetic decoder's statistics are reset and decoding is started only for non-MMR
		// coding.
		if (!useMmr)
		{
			ArithmeticDecoder.ResetGenericStats(template, null);
			ArithmeticDecoder.Start();
		}
		int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 18));
		Glyph region = new Glyph(RegionWidth, RegionHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
		// Fills the region with the default pixel before any tiles are combined into it.
		region.Clear(defaultPixel);
		bool enableSkip = flags.GetFlagValue(PdfNamedAction.b("", 18)) != 0;
		Glyph skipBitmap = null;
		if (enableSkip)
		{
			skipBitmap = new Glyph(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
			skipBitmap.Clear(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					// Grid positions carry 8 fractional bits, hence the shifts by 8. A cell is
					// marked to skip when its tile lies wholly outside the region.
					int x = gridX + row * stepY + col * stepX;
					int y = gridY + row * stepX - col * stepY;
					if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= RegionWidth || (y + patternHeight) >> 8 <= 0 || y >> 8 >= RegionHeight)
					{
						skipBitmap.SetPixel(row, col, 1);
					}
				}
			}
		}
		int[] grayImage = new int[gridWidth * gridHeight];
		short[] templateX = new short[4];
		short[] templateY = new short[4];
		// Sets the template pixel offsets for the gray planes; the first X offset is 3 for
		// templates 0 and 1 and 2 otherwise.
		templateX[0] = (short)(template <= 1 ? 3 : 2);
		templateY[0] = -1;
		templateX[1] = -3;
		templateY[1] = -1;
		templateX[2] = 2;
		templateY[2] = -2;
		templateX[3] = -2;
		templateY[3] = -2;
		int index;
		// Planes are decoded most significant first, and each bit is XORed with the low bit
		// already accumulated, which turns Gray code into binary. For example, plane bits 1 then 1
		// give 1, then 1 XOR 1 = 0, so the value is binary 10, or 2.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			Glyph grayBitmap = new Glyph(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
			grayBitmap.ReadBitmap(useMmr, template, false, enableSkip, skipBitmap, templateX, templateY, -1);
			index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					int bit = grayBitmap.GetPixel(col, row) ^ (grayImage[index] & 1);
					grayImage[index] = grayImage[index] << 1 | bit;
					index++;
				}
			}
		}
		int combinationOperator = flags.GetFlagValue(PdfNamedAction.b("", 18));
		int maxPatternIndex = patterns.GetBitmaps().Length - 1;
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int col = 0; col < gridWidth; col++)
			{
				if (!enableSkip || skipBitmap.GetPixel(row, col) != 1)
				{
					int grayValue = grayImage[index];
					// Gray values outside the pattern range are clamped to the last pattern.
					if (grayValue < 0 || grayValue > maxPatternIndex)
					{
						grayValue = maxPatternIndex;
					}
					Glyph tile = patterns.GetBitmaps()[grayValue];
					region.Combine(tile, x >> 8, y >> 8, combinationOperator);
				}
				// Moving along a row adds stepX to x and subtracts stepY from y, matching the
				// positions used in the skip test.
				x += stepX;
				y -= stepY;
				index++;
			}
		}
		// An immediate region is combined into its page's bitmap at the region position, using the
		// operator from the region flags.
		if (isImmediate)
		{
			Node pageSegment = ProgressTracker.FindPageSegment(LimitProvider.GetPageAssociation());
			Glyph pageBitmap = pageSegment.GetPageBitmap();
			int externalOperator = RegionFlags.GetFlagValue(PdfNamedAction.b("", 18));
			pageBitmap.Combine(region, RegionX, RegionY, externalOperator);
		}
		else
		{
			region.BitmapNumber = LimitProvider.GetSegmentNumber();
			ProgressTracker.AppendBitmap(region);
		}
	}

	private void ReadFlags()
	{
		short value = ProgressTracker.ReadByte();
		flags.setFlags(value);
	}
}
