/*
 * Reads a set of equal-sized tiles through one shared bitmap. It reads flags first, then tile
 * width and height and a maximum tile index, and validates them. It then builds one bitmap wide
 * enough to hold every tile side by side, calls anhw on it with the MMR flag, template and four
 * adaptive offsets, and cuts it into tiles at steps of the tile width. Tiles() and TileCount()
 * hold results only after __n5feceb66ffc86f38d952786c has run.
 */
using System;
using LanvoDex.Actions;

internal class TileSetBuilder : BuilderBase
{
	private FlagStore flags;

	private short tileWidth;

	private short tileHeight;

	private int maxTileIndex;

	private Bitmap2[] tiles;

	private int tileCount;

	private PixelSampler sampler;

	public TileSetBuilder(Document document)
		: base(document)
	{
		this.flags = new FlagStore();
		this.sampler = new PixelSampler();
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		this.ReadFlags();
		this.tileWidth = BitReader.apbj();
		this.tileHeight = BitReader.apbj();
		short[] maxIndexBytes = new short[4];
		BitReader.apbb(maxIndexBytes);
		this.maxTileIndex = this.sampler.pyq(maxIndexBytes);
		// Rejects negative sizes and any index whose count (index plus one) or total strip width
		// (count times tile width) would overflow int.
		if (this.tileWidth < 0 || this.tileHeight < 0 || this.maxTileIndex < 0 || this.maxTileIndex == int.MaxValue || ((long)this.maxTileIndex + 1L) * (long)this.tileWidth > (long)int.MaxValue)
		{
			throw new Exception("Invalid pattern dictionary size.");
		}
		bool isMmr = this.flags.GetFlagValue(PdfNamedAction.b("", 9)) == 1;
		int template = this.flags.GetFlagValue(PdfNamedAction.b("", 9));
		if (!isMmr)
		{
			this.kor.abog(template, null);
			this.kor.aboh();
		}
		short[] adaptiveX = new short[4];
		short[] adaptiveY = new short[4];
		adaptiveX[0] = (short)(-this.tileWidth);
		adaptiveY[0] = 0;
		adaptiveX[1] = -3;
		adaptiveY[1] = -1;
		adaptiveX[2] = 2;
		adaptiveY[2] = -2;
		adaptiveX[3] = -2;
		adaptiveY[3] = -2;
		this.tileCount = this.maxTileIndex + 1;
		Bitmap2 collective = new Bitmap2(this.tileCount * this.tileWidth, this.tileHeight, this.kor, this.koq, this.kos);
		collective.anhw(0);
		collective.anhw(isMmr, template, false, false, null, adaptiveX, adaptiveY, (int)(StackCounter.ndc() - 7L));
		this.tiles = new Bitmap2[this.tileCount];
		// Example: width 8 and maximum index 3 give 4 tiles in a 32-pixel-wide bitmap, cut at x
		// offsets 0, 8, 16 and 24.
		int offset = 0;
		for (int i = 0; i < this.tileCount; i++)
		{
			this.tiles[i] = collective.anhw(offset, 0, this.tileWidth, this.tileHeight);
			offset += this.tileWidth;
		}
	}

	internal Bitmap2[] Tiles()
	{
		return this.tiles;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int TileCount()
	{
		return this.tileCount;
	}

	private void ReadFlags()
	{
		short flagBits = BitReader.apbj();
		this.flags.setFlags((int)flagBits);
	}
}
