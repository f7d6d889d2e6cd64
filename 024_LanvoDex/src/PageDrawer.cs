/*
 * Decodes a region built from a grid of pattern images taken from the first referred segment. It
 * reads flags and grid geometry, builds each cell's gray value from bit planes, and pastes the
 * pattern that value selects into the region. The region is then combined into the associated page
 * image when linked, or otherwise stored under this segment's number.
 */
using System;

internal partial class PageDrawer : DecoderBase
{
	#region Constructors

	internal PageDrawer(DecoderContext context, bool isLinked)
		: base(context)
	{
		flags = new FlagTable();
		reader = new BitReader();
		this.isLinked = isLinked;
	}

	#endregion

	#region Public Methods

	public override void Decode()
	{
		base.Decode();
		ReadFlags();

		// Grid values are read from four shorts and vector components from two; positions carry 8
		// fractional bits, hence the later shifts by 8.
		short[] buffer = new short[4];
		Diagnostics.ReadBytes(buffer);
		int gridWidth = reader.ToInt32(buffer);

		buffer = new short[4];
		Diagnostics.ReadBytes(buffer);
		int gridHeight = reader.ToInt32(buffer);

		buffer = new short[4];
		Diagnostics.ReadBytes(buffer);
		int gridX = reader.ToInt32(buffer);

		buffer = new short[4];
		Diagnostics.ReadBytes(buffer);
		int gridY = reader.ToInt32(buffer);

		buffer = new short[2];
		Diagnostics.ReadBytes(buffer);
		int vectorX = reader.ToInt16(buffer);

		buffer = new short[2];
		Diagnostics.ReadBytes(buffer);
		int vectorY = reader.ToInt16(buffer);

		int[] referredSegments = Limits.GetReferredSegments();
		LoopInstructionBase segment = Diagnostics.GetSegment(referredSegments[0]);
		FrameSource patterns = (FrameSource)segment;

		// Finds the smallest bit count that indexes every pattern. For 5 patterns, count goes 1,
		// 2, 4, 8, giving 3 bits; one pattern gives 0 bits and no planes.
		int bitsPerValue = 0;
		int count = 1;
		while (count < patterns.GetPatternCount())
		{
			bitsPerValue++;
			count <<= 1;
		}

		ImageData region = patterns.GetPatterns()[0];
		int patternWidth = region.GetWidth();
		int patternHeight = region.GetHeight();
		bool useMmr = flags.GetFlagValue("") != 0;
		int template = flags.GetFlagValue("");
		if (!useMmr)
		{
			decoder.ResetContexts(template, null);
			decoder.ResetState();
		}

		int defaultPixel = flags.GetFlagValue("");
		region = new ImageData(regionWidth, regionHeight, decoder, arithmeticDecoder, mmrDecoder);
		region.Fill(defaultPixel);
		bool enableSkip = flags.GetFlagValue("") != 0;
		ImageData skip = null;
		// Cells whose pattern would lie wholly outside the region are marked 1 so that decoding
		// and pasting skip them.
		if (enableSkip)
		{
			skip = new ImageData(gridWidth, gridHeight, decoder, arithmeticDecoder, mmrDecoder);
			skip.Fill(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int x = gridX + row * vectorY + column * vectorX;
					int y = gridY + row * vectorX - column * vectorY;
					if ((x + patternWidth >> 8) <= 0 || (x >> 8) >= regionWidth || (y + patternHeight >> 8) <= 0 || (y >> 8) >= regionHeight)
					{
						skip.SetPixel(row, column, 1);
					}
				}
			}
		}

		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException("Invalid halftone grid size.");
		}

		int[] grayValues = new int[gridWidth * gridHeight];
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

		int index;
		// Planes are decoded from the most significant bit down, and each bit is XORed with the
		// value's current low bit. So plane bits 1, 1 give 1, then 0, which yields 2.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			ImageData bitPlane = new ImageData(gridWidth, gridHeight, decoder, arithmeticDecoder, mmrDecoder);
			bitPlane.DecodeGeneric(useMmr, template, false, enableSkip, skip, adaptiveX, adaptiveY, -1);
			index = 0;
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

		int combinationOperator = flags.GetFlagValue("");
		ImageData[] patternImages = patterns.GetPatterns();
		int patternCount = Math.Min(patterns.GetPatternCount(), patternImages.Length);
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			int x = gridX + row * vectorY;
			int y = gridY + row * vectorX;
			for (int column = 0; column < gridWidth; column++)
			{
				// The unsigned comparison rejects negative and out-of-range gray values, so those
				// cells paste nothing.
				if ((!enableSkip || skip.GetPixel(row, column) != 1) && (uint)grayValues[index] < (uint)patternCount)
				{
					ImageData pattern = patternImages[grayValues[index]];
					region.Combine(pattern, x >> 8, y >> 8, (long)combinationOperator);
				}
				x += vectorX;
				y -= vectorY;
				index++;
			}
		}

		// A linked drawer combines the region into the page image with the region's own operator
		// and does not store it.
		if (isLinked)
		{
			Renderer page = Diagnostics.FindPage(Limits.GetPageAssociation());
			ImageData pageImage = page.GetPageImage();
			int externalOperator = regionFlags.GetFlagValue("");
			pageImage.Combine(region, regionX, regionY, (long)externalOperator);
			return;
		}
		region.Number = Limits.GetSegmentNumber();
		Diagnostics.StoreImage(region);
	}

	#endregion

	#region Private Methods

	private void ReadFlags()
	{
		short value = Diagnostics.ReadByte();
		flags.setFlags(value);
	}

	#endregion
}
