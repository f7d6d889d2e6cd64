internal partial class RasterGrid : BaseCodec
{
	internal int RowCount
	{
		get
		{
			return rowTotal;
		}
	}

	public RasterGrid(ByteBuffer2 buffer)
		: base(buffer)
	{
		flagStore = new Jbig2DecodeFlags();
		slotStore = new BitSource();
	}

	/// <summary>
	/// Reads the flags, row height, spacing and four slot values from the stream in that order. It
	/// then builds one sub-block per row inside a single tall block.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		int key = 15;
		ReadFlags();
		rowHeight = lgx.aptw();
		rowSpacing = lgx.aptw();
		short[] slots = new short[4];
		lgx.apto(slots);
		maxIndex = slotStore.qrk(slots);
		bool flagSet = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 1;
		int flagValue = flagStore.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
		if (!flagSet)
		{
			lgv.acgr(flagValue, null);
			lgv.achd();
		}
		short[] offsetsX = new short[4];
		short[] offsetsY = new short[4];
		// The first X offset follows the row height, while the other three offsets are fixed.
		offsetsX[0] = (short)(-rowHeight);
		offsetsY[0] = 0;
		offsetsX[1] = -3;
		offsetsY[1] = -1;
		offsetsX[2] = 2;
		offsetsY[2] = -2;
		offsetsX[3] = -2;
		offsetsY[3] = -2;
		// Rows run from 0 to maxIndex, so a maxIndex of 4 gives 5 rows and a block 5 * rowHeight
		// tall.
		rowTotal = maxIndex + 1;
		BlockDescriptor block = new BlockDescriptor(rowTotal * rowHeight, rowSpacing, lgv, lgu, lgw);
		block.aoak(0);
		block.aoak(flagSet, flagValue, false, false, null, offsetsX, offsetsY, lgt.nvn() - 7);
		BlockDescriptor[] blocks = new BlockDescriptor[rowTotal];
		int offset = 0;
		// Each row starts rowHeight below the previous one. With a rowHeight of 8, the offsets are
		// 0, 8, 16 and so on.
		for (int i = 0; i < rowTotal; i++)
		{
			blocks[i] = block.aoak(offset, 0, rowHeight, rowSpacing);
			offset += rowHeight;
		}
		rows = blocks;
	}

	/// <summary>
	/// Returns the array built by the decode step, which also sets RowCount.
	/// </summary>
	internal BlockDescriptor[] GetRows()
	{
		return rows;
	}

	private void ReadFlags()
	{
		short flags = lgx.aptw();
		flagStore.setFlags(flags);
	}
}
