/*
 * Decodes a grid of tile indices from the bit stream and paints the chosen tiles onto a new
 * bitmap. It reads the grid size, origin and step vectors, decodes one bit plane per index bit and
 * combines the planes into per-cell indices. Each tile is drawn at a position stepped from the
 * origin. The result is either composited onto the context's page bitmap or handed back to
 * BitReader.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class BitmapRasterizer : PdfWriterBase
{
	private FlagStore2 flagStore;

	private PixelSampler sampler;

	private bool renderToContext;

	internal BitmapRasterizer(Document A_0, bool A_1)
		: base(A_0)
	{
		flagStore = new FlagStore2();
		sampler = new PixelSampler();
		renderToContext = A_1;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		// ReadFlags must run first, because every GetFlagValue call below reads from flagStore.
		ReadFlags();
		short[] buffer = new short[4];
		BitReader.apbb(buffer);
		int gridWidth = sampler.pyq(buffer);
		buffer = new short[4];
		BitReader.apbb(buffer);
		int gridHeight = sampler.pyq(buffer);
		buffer = new short[4];
		BitReader.apbb(buffer);
		int originX = sampler.pyq(buffer);
		buffer = new short[4];
		BitReader.apbb(buffer);
		int originY = sampler.pyq(buffer);
		buffer = new short[2];
		BitReader.apbb(buffer);
		int stepX = sampler.pyr(buffer);
		buffer = new short[2];
		BitReader.apbb(buffer);
		int stepY = sampler.pyr(buffer);
		// The product is checked as a long so that indices can be allocated; 70000 by 70000 cells
		// would exceed int.MaxValue.
		if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
		{
			throw new InvalidOperationException("Halftone grid size is out of range.");
		}
		int[] stackValues = StackCounter.ndg();
		TileSetBuilder tileSet = (TileSetBuilder)BitReader.apbf(stackValues[0]);

		int bitsPerIndex = 0;
		int index = 1;
		// Counts the bits needed to index every tile. With 5 tiles, index goes 1, 2, 4, 8 and
		// bitsPerIndex ends at 3. With one tile there are 0 planes, so every index stays 0.
		while (index < tileSet.TileCount())
		{
			bitsPerIndex++;
			index <<= 1;
		}

		Bitmap2 target = tileSet.Tiles()[0];
		int tileWidth = target.anhv();
		int tileHeight = target.anhw();
		bool keepBackground = flagStore.GetFlagValue(PdfNamedAction.b("", 14)) != 0;
		int templateValue = flagStore.GetFlagValue(PdfNamedAction.b("", 14));
		if (!keepBackground)
		{
			kor.abog(templateValue, (ContentReference)null);
			kor.aboh();
		}

		int fillValue = flagStore.GetFlagValue(PdfNamedAction.b("", 14));
		target = new Bitmap2(pyf, pyg, kor, koq, kos);
		target.anhw(fillValue);
		bool useSkipMask = flagStore.GetFlagValue(PdfNamedAction.b("", 14)) != 0;
		Bitmap2 skipMask = null;
		if (useSkipMask)
		{
			skipMask = new Bitmap2(gridWidth, gridHeight, kor, koq, kos);
			skipMask.anhw(0);
			for (int x = 0; x < gridHeight; x++)
			{
				for (int y = 0; y < gridWidth; y++)
				{
					// The >> 8 drops 8 fractional bits from each position. A cell is masked when
					// its tile would lie wholly before, or wholly past, the target's extent on
					// either axis.
					int sampleX = originX + x * stepY + y * stepX;
					int sampleY = originY + x * stepX - y * stepY;
					if (sampleX + tileWidth >> 8 <= 0 || sampleX >> 8 >= pyf
						|| sampleY + tileHeight >> 8 <= 0 || sampleY >> 8 >= pyg)
					{
						skipMask.anhw(x, y, 1);
					}
				}
			}
		}

		int[] indices = new int[gridWidth * gridHeight];
		short[] offsetsX = new short[4];
		short[] offsetsY = new short[4];
		// Only the first X offset varies: it is 3 when templateValue is at most 1, and 2
		// otherwise.
		offsetsX[0] = (short)(templateValue <= 1 ? 3 : 2);
		offsetsY[0] = -1;
		offsetsX[1] = -3;
		offsetsY[1] = -1;
		offsetsX[2] = 2;
		offsetsY[2] = -2;
		offsetsX[3] = -2;
		offsetsY[3] = -2;

		// Planes come most significant first. Each pixel is XORed with the index's current low bit
		// before being shifted in, so pixels 1 then 1 give index 1, then 2.
		for (int plane = bitsPerIndex - 1; plane >= 0; plane--)
		{
			Bitmap2 planeBitmap = new Bitmap2(gridWidth, gridHeight, kor, koq, kos);
			planeBitmap.anhw(keepBackground, templateValue, false, useSkipMask, skipMask, offsetsX, offsetsY, -1);
			index = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					int bit = planeBitmap.anhx(column, row) ^ indices[index] & 1;
					indices[index] = indices[index] << 1 | bit;
					index++;
				}
			}
		}

		int drawMode = flagStore.GetFlagValue(PdfNamedAction.b("", 14));
		index = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			int posX = originX + row * stepY;
			int posY = originY + row * stepX;
			for (int column = 0; column < gridWidth; column++)
			{
				// Masked cells, and cells whose index falls outside the tile set, draw nothing but
				// still advance the position.
				if ((!useSkipMask || skipMask.anhx(row, column) != 1)
					&& indices[index] >= 0 && indices[index] < tileSet.TileCount())
				{
					Bitmap2 tile = tileSet.Tiles()[indices[index]];
					target.anhw(tile, posX >> 8, posY >> 8, (long)drawMode);
				}
				posX += stepX;
				posY -= stepY;
				index++;
			}
		}

		// Composites onto the page bitmap of the ndh context entry using its own combine flag;
		// otherwise the bitmap is tagged with ndb and passed to BitReader.
		if (renderToContext)
		{
			ContextEntry entry = BitReader.apba(StackCounter.ndh());
			Bitmap2 pageBitmap = entry.tdn();
			int combineMode = pyj.GetFlagValue(PdfNamedAction.b("", 14));
			pageBitmap.anhw(target, pyh, pyi, (long)combineMode);
			return;
		}
		target.anhu = StackCounter.ndb();
		BitReader.apbb(target);
	}

	private void ReadFlags()
	{
		short flags = BitReader.apbj();
		flagStore.setFlags(flags);
	}
}
