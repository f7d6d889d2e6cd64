/*
 * Renders a tiled pixel image after the base execution step. Six integers are read, and the first
 * four of them are taken from 4-short groups: width, height, an origin and two step values. A
 * buffer set of patterns is then fetched. For each cell, a pattern index is built one bit at a
 * time from generated bit planes, and the chosen pattern is drawn at a rotated sample position.
 * Coordinates are shifted right by 8 before use, so they carry 8 fractional bits. The result is
 * either blended into an existing output buffer or passed on through ItemProcessor.apiv.
 */
using System;
using LanvoDex.Actions;

internal class PixelRenderer : RasterizerBase
{
	private const int FlagKeySeed = 17;

	internal PixelRenderer(ExecutionContext context, bool renderToBuffer) : base(context)
	{
		this.flagStore = new FlagStore();
		this.hasher = new Hasher();
		this.renderToBuffer = renderToBuffer;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// The flags must be loaded before any GetFlagValue call below.
		this.LoadFlags();
		short[] data = new short[4];
		ItemProcessor.apiv(data);
		int width = this.hasher.qeu(data);
		data = new short[4];
		ItemProcessor.apiv(data);
		int height = this.hasher.qeu(data);
		data = new short[4];
		ItemProcessor.apiv(data);
		int originX = this.hasher.qeu(data);
		data = new short[4];
		ItemProcessor.apiv(data);
		int originY = this.hasher.qeu(data);
		data = new short[2];
		ItemProcessor.apiv(data);
		int stepU = this.hasher.qev(data);
		data = new short[2];
		ItemProcessor.apiv(data);
		int stepV = this.hasher.qev(data);
		int[] counts = ItemCounter.njm();
		InstructionBase instruction = ItemProcessor.apiz(counts[0]);
		BufferSet buffers = (BufferSet)(object)instruction;

		int bitCount = 0;
		int patternCount = buffers.adzn();
		// Finds the smallest bitCount with 2^bitCount at least patternCount. For example, 5
		// patterns gives sizes 1, 2 and 4, so 3 bits. With a single pattern, bitCount is 0 and
		// every code stays 0.
		for (int size = 1; size < patternCount; size <<= 1)
		{
			bitCount++;
		}

		PixelBuffer target = buffers.adzo()[0];
		int offsetX = target.anpp();
		int offsetY = target.anpq();
		bool smooth = this.flagStore.GetFlagValue(PdfNamedAction.b("", FlagKeySeed)) != 0;
		int mode = this.flagStore.GetFlagValue(PdfNamedAction.b("", FlagKeySeed));
		if (!smooth)
		{
			this.kux.abwf(mode, (Handle)null);
			this.kux.abwg();
		}

		int fill = this.flagStore.GetFlagValue(PdfNamedAction.b("", FlagKeySeed));
		target = new PixelBuffer(this.qej, this.qek, this.kux, this.kuw, this.kuy);
		target.anpq(fill);
		bool masked = this.flagStore.GetFlagValue(PdfNamedAction.b("", FlagKeySeed)) != 0;
		PixelBuffer mask = null;
		// Cells whose sample position falls outside the qej by qek area, or at or before zero
		// after adding the first pattern's offset, are marked 1 in the mask and are not drawn
		// later.
		if (masked)
		{
			mask = new PixelBuffer(width, height, this.kux, this.kuw, this.kuy);
			mask.anpq(0);
			for (int row = 0; row < height; row++)
			{
				for (int column = 0; column < width; column++)
				{
					// Each row steps by (stepV, stepU) and each column by (stepU, -stepV), which
					// rotates and scales the grid. For example, origin (0,0) with stepU=256 and
					// stepV=0 maps column 2 of row 1 to (512, 256), that is, pixel (2,1).
					int sourceX = originX + row * stepV + column * stepU;
					int sourceY = originY + row * stepU - column * stepV;
					if ((sourceX + offsetX) >> 8 <= 0
						|| sourceX >> 8 >= this.qej
						|| (sourceY + offsetY) >> 8 <= 0
						|| sourceY >> 8 >= this.qek)
					{
						mask.anpq(row, column, 1);
					}
				}
			}
		}

		// Checked multiplication throws OverflowException instead of allocating a wrapped size.
		int[] codes = new int[checked(width * height)];
		short[] offsetsX = new short[4];
		short[] offsetsY = new short[4];
		offsetsX[0] = (short)(mode <= 1 ? 3 : 2);
		offsetsY[0] = -1;
		offsetsX[1] = -3;
		offsetsY[1] = -1;
		offsetsX[2] = 2;
		offsetsY[2] = -2;
		offsetsX[3] = -2;
		offsetsY[3] = -2;
		// Planes are read from the highest bit down. Each bit is XORed with the previously stored
		// low bit before it is shifted in, which decodes a Gray code: plane bits 1 then 1 give 1
		// and then binary 10, that is, 2.
		for (int bit = bitCount - 1; bit >= 0; bit--)
		{
			PixelBuffer plane = new PixelBuffer(width, height, this.kux, this.kuw, this.kuy);
			plane.anpq(smooth, mode, false, masked, mask, offsetsX, offsetsY, -1);
			int index = 0;
			for (int row = 0; row < height; row++)
			{
				for (int column = 0; column < width; column++)
				{
					int value = plane.anpr(column, row) ^ (codes[index] & 1);
					codes[index] = codes[index] << 1 | value;
					index++;
				}
			}
		}

		int color = this.flagStore.GetFlagValue(PdfNamedAction.b("", FlagKeySeed));
		int codeIndex = 0;
		for (int row = 0; row < height; row++)
		{
			int sampleX = originX + row * stepV;
			int sampleY = originY + row * stepU;
			for (int column = 0; column < width; column++)
			{
				if (!masked || mask.anpr(row, column) != 1)
				{
					// The code is clamped to the valid pattern range, because a code can reach
					// 2^bitCount - 1, which may exceed patternCount - 1.
					int patternIndex = Math.Max(0, Math.Min(codes[codeIndex], patternCount - 1));
					PixelBuffer source = buffers.adzo()[patternIndex];
					target.anpq(source, sampleX >> 8, sampleY >> 8, (long)color);
				}
				sampleX += stepU;
				sampleY -= stepV;
				codeIndex++;
			}
		}

		// In buffer mode the result is blended at qel, qem into the wrapper's buffer and is not
		// passed on.
		if (this.renderToBuffer)
		{
			BufferWrapper wrapper = ItemProcessor.apiu(ItemCounter.njn());
			PixelBuffer output = wrapper.tjs();
			int blendMode = this.qen.GetFlagValue(PdfNamedAction.b("", FlagKeySeed));
			output.anpq(target, this.qel, this.qem, (long)blendMode);
			return;
		}
		target.anpo = ItemCounter.njh();
		ItemProcessor.apiv(target);
	}

	private void LoadFlags()
	{
		short flags = ItemProcessor.apjd();
		this.flagStore.setFlags(flags);
	}

	private FlagStore flagStore;

	private Hasher hasher;

	private bool renderToBuffer;
}
