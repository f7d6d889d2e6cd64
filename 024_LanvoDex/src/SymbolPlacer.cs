internal partial class SymbolPlacer : PlacerBase
{
	/// <summary>
	/// isDefiltered decides at the end of the main method whether the assembled block is combined
	/// into the writer's block or handed to Trace.akus.
	/// </summary>
	internal SymbolPlacer(DecodeContext inputStream, bool isDefiltered) : base(inputStream)
	{
		this.flags = new FlagStore();
		this.encoder = new CodewordCalculator();
		this.enableMasking = isDefiltered;
	}

	/// <summary>
	/// Reads grid size, origin and step vector, then decodes one pattern index per grid cell, bit
	/// plane by bit plane, and draws the indexed pattern at each cell.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		this.setColortransform();
		// Each value fills a fresh array through Trace.akus and decodes it; four-element arrays go
		// to oxq, two-element ones to oxr.
		short[] array = new short[4];
		Trace.akus(array);
		int gridWidth = this.encoder.oxq(array);
		array = new short[4];
		Trace.akus(array);
		int gridHeight = this.encoder.oxq(array);
		array = new short[4];
		Trace.akus(array);
		int gridX = this.encoder.oxq(array);
		array = new short[4];
		Trace.akus(array);
		int gridY = this.encoder.oxq(array);
		array = new short[2];
		Trace.akus(array);
		int vectorX = this.encoder.oxr(array);
		array = new short[2];
		Trace.akus(array);
		int vectorY = this.encoder.oxr(array);
		int[] limits = Limits.mjn();
		ByteSource source = Trace.akuw(limits[0]);
		BlockTable table = (BlockTable)(object)source;
		// Smallest bit count whose power of two reaches the pattern count: 5 patterns give 3 bits.
		// One pattern gives 0 bits, so no planes are decoded and every index stays 0.
		int bitsPerValue = 0;
		int count = 1;
		while (count < table.aban())
		{
			bitsPerValue++;
			count <<= 1;
		}
		// The first pattern's width and height are used by the skip test below.
		DecodedBlock target = table.abao()[0];
		int blockWidth = target.ajiu();
		int blockHeight = target.ajiv();
		bool useFlag = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221)) != 0;
		int flagValue = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221));
		if (!useFlag)
		{
			kaa.yzc(flagValue, (MaskPattern)null);
			kaa.yzd();
		}
		int fillValue = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221));
		target = new DecodedBlock(oxf, oxg, kaa, jzz, kab);
		target.ajiv(fillValue);
		bool skipEnabled = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221)) != 0;
		DecodedBlock skip = null;
		if (skipEnabled)
		{
			skip = new DecodedBlock(gridWidth, gridHeight, kaa, jzz, kab);
			skip.ajiv(0);
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// Positions carry 8 fractional bits, so >> 8 yields pixels; rows step by
					// (vectorY, vectorX) and columns by (vectorX, -vectorY).
					int x = gridX + row * vectorY + column * vectorX;
					int y = gridY + row * vectorX - column * vectorY;
					// A cell is marked skipped when its block lies wholly outside the area bounded
					// by oxf and oxg.
					if (x + blockWidth >> 8 <= 0 || x >> 8 >= oxf || y + blockHeight >> 8 <= 0 || y >> 8 >= oxg)
					{
						skip.ajiv(row, column, 1);
					}
				}
			}
		}
		int[] values = new int[gridWidth * gridHeight];
		short[] offsetsX = new short[4];
		short[] offsetsY = new short[4];
		// The first x offset is 3 when flagValue is at most 1, otherwise 2.
		offsetsX[0] = (short)(flagValue <= 1 ? 3 : 2);
		offsetsY[0] = -1;
		offsetsX[1] = -3;
		offsetsY[1] = -1;
		offsetsX[2] = 2;
		offsetsY[2] = -2;
		offsetsX[3] = -2;
		offsetsY[3] = -2;
		for (int plane = bitsPerValue - 1; plane >= 0; plane--)
		{
			DecodedBlock bitPlane = new DecodedBlock(gridWidth, gridHeight, kaa, jzz, kab);
			bitPlane.ajiv(useFlag, flagValue, false, skipEnabled, skip, offsetsX, offsetsY, -1);
			int valueIndex = 0;
			for (int row = 0; row < gridHeight; row++)
			{
				for (int column = 0; column < gridWidth; column++)
				{
					// Each bit is XORed with the previous low bit before being shifted in, turning
					// Gray code into binary: bits 1 then 1 give 1, then 0, so the value becomes 2.
					int bit = bitPlane.ajiw(column, row) ^ (values[valueIndex] & 1);
					values[valueIndex] = values[valueIndex] << 1 | bit;
					valueIndex++;
				}
			}
		}
		int combination = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221));
		int position = 0;
		for (int row = 0; row < gridHeight; row++)
		{
			int x = gridX + row * vectorY;
			int y = gridY + row * vectorX;
			for (int column = 0; column < gridWidth; column++)
			{
				int patternIndex = values[position];
				// Skipped cells and indices outside the table are left undrawn.
				if ((!skipEnabled || skip.ajiw(row, column) != 1) && patternIndex >= 0 && patternIndex < table.aban())
				{
					DecodedBlock pattern = table.abao()[patternIndex];
					target.ajiv(pattern, x >> 8, y >> 8, combination);
				}
				// Moves along the row with the same column step the skip test used.
				x += vectorX;
				y -= vectorY;
				position++;
			}
		}
		if (this.enableMasking)
		{
			MatrixWriter writer = Trace.akur(Limits.mjo());
			DecodedBlock result = writer.rtm();
			int mode = oxj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("瀷氯瀱氩", 22221));
			result.ajiv(target, oxh, oxi, mode);
		}
		else
		{
			target.ajit = Limits.mji();
			Trace.akus(target);
		}
	}

	private void setColortransform()
	{
		short num = Trace.akva();
		this.flags.setFlags(num);
	}
}
