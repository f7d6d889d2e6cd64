/*
 * Decodes a halftone region. It reads the grid size, origin and step vectors, decodes gray-value
 * bit planes into one value per grid cell, and then stamps the matching pattern glyph from the
 * first referred segment at each cell. The result is either combined into the page bitmap or
 * stored as a new segment. The flag word is read right after the base decode, because every later
 * flag lookup and field read depends on that order.
 */
using System.IO;
using LanvoDex.Actions;

internal class ImageRasterizer : RasterizerBase
{
	private FlagTable flags;
	private FlagCodec reader;
	private bool isPacked;

	internal ImageRasterizer(Jbig2Document2 document, bool isPacked) : base(document)
	{
		flags = new FlagTable();
		reader = new FlagCodec();
		this.isPacked = isPacked;
	}

	public override void Decode()
	{
		base.Decode();
		ReadFlags();

		// Each field comes from a fresh buffer passed to ByteUtil.WriteShorts and converted by
		// reader: four elements for the Int32 fields and two for the Int16 steps.
		short[] buffer = new short[4];
		ByteUtil.WriteShorts(buffer);
		int gridWidth = reader.ToInt32(buffer);
		buffer = new short[4];
		ByteUtil.WriteShorts(buffer);
		int gridHeight = reader.ToInt32(buffer);
		buffer = new short[4];
		ByteUtil.WriteShorts(buffer);
		int gridX = reader.ToInt32(buffer);
		buffer = new short[4];
		ByteUtil.WriteShorts(buffer);
		int gridY = reader.ToInt32(buffer);
		buffer = new short[2];
		ByteUtil.WriteShorts(buffer);
		int stepX = reader.ToInt16(buffer);
		buffer = new short[2];
		ByteUtil.WriteShorts(buffer);
		int stepY = reader.ToInt16(buffer);

		// Negative sizes are rejected, and the product is computed as long, so a grid too large
		// for the gray-value array fails here instead of overflowing the allocation below.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidDataException("Invalid halftone grid size.");
		}

		int[] referredSegments = Counter2.GetReferredSegments();
		PathBuilder3 patterns = (PathBuilder3)(object)ByteUtil.FindRegionByNumber(referredSegments[0]);

		// Finds the smallest bit count whose power of two reaches RowCount: for 5 patterns, count
		// runs 1, 2, 4, 8, giving 3; a single pattern gives 0, so no planes are read and every
		// gray value stays 0.
		int bitsPerValue = 0;
		int count = 1;
		while (count < patterns.RowCount)
		{
			bitsPerValue++;
			count <<= 1;
		}

		BitmapSurface pattern = patterns.Glyphs[0];
		int patternWidth = pattern.GetWidth();
		int patternHeight = pattern.GetHeight();

		bool useMmr = flags.GetFlagValue(PdfNamedAction.b("", 18)) != 0;
		int template = flags.GetFlagValue(PdfNamedAction.b("", 18));
		if (!useMmr)
		{
			Renderer.Reset(template, (RenderSlot)null);
			Renderer.ResetContext();
		}

		int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 18));
		BitmapSurface region = new BitmapSurface(RegionWidth, RegionHeight, Renderer, Reader, Layout2);
		region.Clear(defaultPixel);

		bool enableSkip = flags.GetFlagValue(PdfNamedAction.b("", 18)) != 0;
		BitmapSurface skip = null;
		if (enableSkip)
		{
			skip = new BitmapSurface(gridWidth, gridHeight, Renderer, Reader, Layout2);
			skip.Clear(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					// Cell positions carry 8 fractional bits, hence the shifts by 8; a cell whose
					// pattern falls wholly outside the region is marked in skip, so plane decoding
					// and stamping pass over it.
					int x = gridX + row * stepY + col * stepX;
					int y = gridY + row * stepX - col * stepY;
					if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= RegionWidth
						|| ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= RegionHeight)
					{
						skip.SetPixel(row, col, 1);
					}
				}
			}
		}

		int[] grayValues = new int[gridWidth * gridHeight];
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

		int index;
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			BitmapSurface bitPlane = new BitmapSurface(gridWidth, gridHeight, Renderer, Reader, Layout2);
			bitPlane.ReadGenericRegion(useMmr, template, false, enableSkip, skip, atX, atY, -1);
			index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int col = 0; col < gridWidth; col++)
				{
					// & binds before ^, so each new bit is the decoded pixel XOR the previous low
					// bit, which undoes Gray coding while the planes are shifted in from most to
					// least significant.
					int bit = bitPlane.GetPixel(col, row) ^ grayValues[index] & 1;
					grayValues[index] = grayValues[index] << 1 | bit;
					index++;
				}
			}
		}

		int combinationOperator = flags.GetFlagValue(PdfNamedAction.b("", 18));
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int col = 0; col < gridWidth; col++)
			{
				int grayValue = grayValues[index];
				// Gray values at or beyond RowCount are ignored, so Glyphs is never indexed out of
				// range.
				if ((!enableSkip || skip.GetPixel(row, col) != 1) && grayValue >= 0 && grayValue < patterns.RowCount)
				{
					BitmapSurface glyph = patterns.Glyphs[grayValue];
					region.Combine(glyph, x >> 8, y >> 8, combinationOperator);
				}
				x += stepX;
				y -= stepY;
				index++;
			}
		}

		if (isPacked)
		{
			PageHandle page = ByteUtil.FindRegionSegment(Counter2.GetPageAssociation());
			BitmapSurface pageBitmap = page.GetPageBitmap();
			int pageOperator = RegionFlags.GetFlagValue(PdfNamedAction.b("", 18));
			pageBitmap.Combine(region, RegionX, RegionY, pageOperator);
		}
		else
		{
			region.SegmentNumber = Counter2.GetSegmentNumber();
			ByteUtil.AddSegment(region);
		}
	}

	private void ReadFlags()
	{
		short value = ByteUtil.ReadShort();
		flags.setFlags(value);
	}
}
