/*
 * Decodes a halftone region. It reads the grid size, origin and step vectors as decoded integers,
 * then builds one bit plane per value bit. Each plane's bit is XORed with the low bit of the value
 * so far, which turns the planes into per-cell pattern indices. Each indexed pattern from the
 * referred pattern dictionary is then drawn into the region at fixed-point grid positions, using 8
 * fractional bits. The finished region is either stored through LoopBodyProcessor.adgy or, when
 * the segment is immediate, combined straight into the page bitmap.
 */
using System;

internal partial class PatternBuilder : DecoderState
{
	internal PatternBuilder(DecodeContext context, bool isImmediate)
		: base(context)
	{
		accd = new FlagStore();
		acce = new CodeTable();
		accf = isImmediate;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// Flags must be loaded before any GetFlagValue call below.
		LoadFlags();

		short[] buffer = new short[4];
		LoopBodyProcessor.adgy(buffer);
		int gridWidth = acce.lpe(buffer);
		buffer = new short[4];
		LoopBodyProcessor.adgy(buffer);
		int gridHeight = acce.lpe(buffer);
		buffer = new short[4];
		LoopBodyProcessor.adgy(buffer);
		int gridX = acce.lpe(buffer);
		buffer = new short[4];
		LoopBodyProcessor.adgy(buffer);
		int gridY = acce.lpe(buffer);
		buffer = new short[2];
		LoopBodyProcessor.adgy(buffer);
		int stepX = acce.lpf(buffer);
		buffer = new short[2];
		LoopBodyProcessor.adgy(buffer);
		int stepY = acce.lpf(buffer);

		// The product is computed in long so that a huge grid is rejected instead of wrapping the
		// values array size.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
			throw new InvalidOperationException("Halftone grid size is out of range.");

		// Only the first referred segment is used, and it must be a pattern dictionary.
		int[] referred = CountSource.jhc();
		DecoderBase dictionary = LoopBodyProcessor.adhc(referred[0]);
		BitPlaneSet patterns = (BitPlaneSet)(object)dictionary;

		int bitsPerValue = 0;
		int count = 1;
		// Finds the smallest bit count whose power of two reaches the pattern count. For example,
		// 5 patterns run count through 1, 2, 4 and 8, which gives 3 bits. A single pattern gives 0
		// planes, so every index stays 0.
		while (count < patterns.uvh())
		{
			bitsPerValue++;
			count <<= 1;
		}

		BitPlane pattern = patterns.uvi()[0];
		// Every pattern's size is taken from the first one, for the skip test.
		int patternWidth = pattern.acca();
		int patternHeight = pattern.accb();
		bool useMmr = accd.GetFlagValue("") != 0;
		int template = accd.GetFlagValue("");
		// The arithmetic-decoder context is prepared only when MMR coding is not used.
		if (!useMmr)
		{
			hfc.syj(template, (NodeRef)null);
			hfc.syk();
		}

		int defaultPixel = accd.GetFlagValue("");
		BitPlane region = new BitPlane(lot, lou, hfc, hfb, hfd);
		// The region is filled with the default pixel before any pattern is drawn.
		region.accb(defaultPixel);
		bool enableSkip = accd.GetFlagValue("") != 0;
		BitPlane skip = null;
		if (enableSkip)
		{
			skip = new BitPlane(gridWidth, gridHeight, hfc, hfb, hfd);
			skip.accb(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// Grid positions carry 8 fractional bits. A cell is skipped when its pattern
					// lies entirely left of, right of, above or below the region measured by lot
					// and lou.
					int x = gridX + row * stepY + column * stepX;
					int y = gridY + row * stepX - column * stepY;
					if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= lot || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= lou)
						skip.accb(row, column, 1);
				}
			}
		}

		int[] values = new int[gridWidth * gridHeight];
		short[] atX = new short[4];
		short[] atY = new short[4];
		// Fixed adaptive-template pixel offsets; only the first x offset depends on the template.
		atX[0] = (short)(template <= 1 ? 3 : 2);
		atY[0] = -1;
		atX[1] = -3;
		atY[1] = -1;
		atX[2] = 2;
		atY[2] = -2;
		atX[3] = -2;
		atY[3] = -2;

		// Planes run from the most significant bit down, so each pass shifts earlier bits left.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			BitPlane bits = new BitPlane(gridWidth, gridHeight, hfc, hfb, hfd);
			bits.accb(useMmr, template, false, enableSkip, skip, atX, atY, -1);
			int index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// XOR with the previous lower bit turns the Gray-coded planes into a plain
					// binary index.
					int bit = bits.accc(column, row) ^ (values[index] & 1);
					values[index] = values[index] << 1 | bit;
					index++;
				}
			}
		}

		int combination = accd.GetFlagValue("");
		int valueIndex = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Each row starts at the origin moved by the row times the step vector. Each column
			// then adds stepX to x and subtracts stepY from y, matching the skip positions above.
			int x = gridX + row * stepY;
			int y = gridY + row * stepX;
			for (int column = 0; column < gridWidth; column++)
			{
				if (!enableSkip || skip.accc(row, column) != 1)
				{
					int patternIndex = values[valueIndex];
					// Indices are checked because the decoded values can exceed the dictionary
					// size.
					if (patternIndex < 0 || patternIndex >= patterns.uvh())
						throw new InvalidOperationException("Halftone pattern index is out of range.");
					BitPlane cell = patterns.uvi()[patternIndex];
					region.accb(cell, x >> 8, y >> 8, (long)combination);
				}
				x += stepX;
				y -= stepY;
				valueIndex++;
			}
		}

		// A non-immediate region is stored for later segments instead of being drawn onto the
		// page.
		if (!accf)
		{
			region.acbz = CountSource.jgx();
			LoopBodyProcessor.adgy(region);
			return;
		}

		ContextFactory pageInfo = LoopBodyProcessor.adgx(CountSource.jhd());
		BitPlane pageBitmap = pageInfo.ncv();
		int pageCombination = lox.GetFlagValue("");
		// Combines the region into the page bitmap at lov and low with the page's combination
		// operator.
		pageBitmap.accb(region, lov, low, (long)pageCombination);
	}

	private void LoadFlags()
	{
		short flags = LoopBodyProcessor.adhg();
		accd.setFlags(flags);
	}
}
