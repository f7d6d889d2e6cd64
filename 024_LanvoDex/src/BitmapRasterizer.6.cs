/*
 * Builds a bitmap from a grid of patterns, reading parameters from NativeMethods in a fixed order.
 * Each cell's gray index is decoded bit-plane by bit-plane into grayValues. The pattern for that
 * index is then drawn at a position stepped by the vector values. The result is either combined
 * into a target canvas fetched through HandleCache or stored back through NativeMethods.
 */
using System;
using LanvoDex.Actions;

internal class BitmapRasterizer : CodingBase
{
	private FlagTable flags;

	private ChecksumProvider reader;

	private bool isEnabled;

	internal BitmapRasterizer(DecodeContext context, bool enabled) : base(context)
	{
		flags = new FlagTable();
		reader = new ChecksumProvider();
		isEnabled = enabled;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// Flags must be loaded before the later GetFlagValue calls read them.
		LoadFlags();
		// The six header values are read in a fixed order: width, height, X and Y from four-short
		// buffers via ozl, then the two vector components from two-short buffers via ozm.
		short[] buffer = new short[4];
		NativeMethods.akvu(buffer);
		int gridWidth = reader.ozl(buffer);
		buffer = new short[4];
		NativeMethods.akvu(buffer);
		int gridHeight = reader.ozl(buffer);
		buffer = new short[4];
		NativeMethods.akvu(buffer);
		int gridX = reader.ozl(buffer);
		buffer = new short[4];
		NativeMethods.akvu(buffer);
		int gridY = reader.ozl(buffer);
		buffer = new short[2];
		NativeMethods.akvu(buffer);
		int vectorX = reader.ozm(buffer);
		buffer = new short[2];
		NativeMethods.akvu(buffer);
		int vectorY = reader.ozm(buffer);
		// Rejects negative sizes and any product above int.MaxValue before gridWidth * gridHeight
		// sizes the grayValues array.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException();
		}
		int[] indices = HandleCache.mlq();
		ByteCodeReader source = NativeMethods.akvy(indices[0]);
		GlyphTable patterns = (GlyphTable)source;
		int bitsPerValue = 0;
		// Counts the bits needed to index every pattern: for 5 patterns, index goes 1, 2, 4, 8, so
		// bitsPerValue is 3.
		int index = 1;
		while (index < patterns.abbp())
		{
			bitsPerValue++;
			index <<= 1;
		}
		// The first pattern's size is taken for the skip test before canvas is reused for the
		// output bitmap.
		Canvas2 canvas = patterns.abbq()[0];
		int patternWidth = canvas.ajjx();
		int patternHeight = canvas.ajjy();
		bool useMmr = flags.GetFlagValue(PdfNamedAction.b("", 12)) != 0;
		int template = flags.GetFlagValue(PdfNamedAction.b("", 12));
		if (!useMmr)
		{
			kce.zaf(template, (OutputTarget)null);
			kce.zag();
		}
		int defaultPixel = flags.GetFlagValue(PdfNamedAction.b("", 12));
		canvas = new Canvas2(oza, ozb, kce, kcd, kcf);
		canvas.ajjy(defaultPixel);
		bool enableSkip = flags.GetFlagValue(PdfNamedAction.b("", 12)) != 0;
		Canvas2 skipMask = null;
		if (enableSkip)
		{
			// Marks each cell whose pattern lies wholly outside the output canvas. Positions are
			// shifted right by 8 before being compared with oza and ozb, so those cells are
			// skipped during decoding and drawing.
			skipMask = new Canvas2(gridWidth, gridHeight, kce, kcd, kcf);
			skipMask.ajjy(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int cellX = gridX + row * vectorY + column * vectorX;
					int cellY = gridY + row * vectorX - column * vectorY;
					if (((cellX + patternWidth) >> 8) <= 0 || (cellX >> 8) >= oza || ((cellY + patternHeight) >> 8) <= 0 || (cellY >> 8) >= ozb)
					{
						skipMask.ajjy(row, column, 1);
					}
				}
			}
		}
		int[] grayValues = new int[gridWidth * gridHeight];
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		// The first adaptive X offset depends on the template: 3 for templates 0 and 1, and 2
		// otherwise.
		adaptiveX[0] = (short)((template <= 1) ? 3 : 2);
		adaptiveY[0] = -1;
		adaptiveX[1] = -3;
		adaptiveY[1] = -1;
		adaptiveX[2] = 2;
		adaptiveY[2] = -2;
		adaptiveX[3] = -2;
		adaptiveY[3] = -2;
		// Planes are decoded from the most significant bit down. Each new bit is shifted into the
		// value.
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			Canvas2 planeBitmap = new Canvas2(gridWidth, gridHeight, kce, kcd, kcf);
			planeBitmap.ajjy(useMmr, template, false, enableSkip, skipMask, adaptiveX, adaptiveY, -1);
			index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// Since & binds tighter than ^, each plane bit is XORed with the previous
					// decoded low bit, which undoes Gray coding.
					int bit = planeBitmap.ajjz(column, row) ^ grayValues[index] & 1;
					grayValues[index] = grayValues[index] << 1 | bit;
					index++;
				}
			}
		}
		int combinationOperator = flags.GetFlagValue(PdfNamedAction.b("", 12));
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			// Row origins advance by (vectorY, vectorX) and columns by (vectorX, -vectorY), which
			// matches the positions used in the skip test above.
			int cellX = gridX + row * vectorY;
			int cellY = gridY + row * vectorX;
			for (int column = 0; column < gridWidth; column++)
			{
				if (!enableSkip || skipMask.ajjz(row, column) != 1)
				{
					Canvas2[] patternArray = patterns.abbq();
					int grayValue = grayValues[index];
					// Out-of-range gray values are clamped to the pattern array bounds so indexing
					// cannot fail.
					if (grayValue < 0)
					{
						grayValue = 0;
					}
					else if (grayValue >= patternArray.Length)
					{
						grayValue = patternArray.Length - 1;
					}
					Canvas2 pattern = patternArray[grayValue];
					canvas.ajjy(pattern, cellX >> 8, cellY >> 8, combinationOperator);
				}
				cellX += vectorX;
				cellY -= vectorY;
				index++;
				}
		}
		if (isEnabled)
		{
			// When enabled, the canvas is merged into the target at ozc, ozd using an operator
			// from oze. Otherwise it is tagged and handed back through akvu.
			Handle handle = NativeMethods.akvt(HandleCache.mlr());
			Canvas2 target = handle.rvf();
			int operatorValue = oze.GetFlagValue(PdfNamedAction.b("", 12));
			target.ajjy(canvas, ozc, ozd, operatorValue);
		}
		else
		{
			canvas.ajjw = HandleCache.mll();
			NativeMethods.akvu(canvas);
		}
	}

	private void LoadFlags()
	{
		short value = NativeMethods.akwc();
		flags.setFlags(value);
	}
}
