/// <summary>
/// Encode feeds a byte range into a PostScriptObjectWriter whose sink is a CompressedWriter bound
/// to block.amhi(). When amhi() reports positive zzg and zzf, it seeks the shared BitReader to zzg,
/// reads zzf bytes one at a time, and runs them through a Decompressor into block.amhj(). If
/// amhj().Sentinel was changed from long.MinValue, the reader moves to zzg plus that offset, and
/// TableWriter3, which shares the same reader, fills block.amhl(). Last, block.amhk() receives the
/// symbol found for amhl().apln().
/// </summary>
internal class BlockEncoder
{
	private BitReader reader;
	private SymbolTable symbols;
	private TableWriter3 tableWriter;

	public BlockEncoder(SymbolTable symbols, BitReader reader)
	{
		this.reader = reader;
		this.symbols = symbols;
		this.tableWriter = new TableWriter3(reader);
	}
	internal void Encode(BlockContext block, byte[] data, int offset, int count)
	{
		PostScriptObjectWriter writer = new PostScriptObjectWriter();
		CompressedWriter compressedWriter = new CompressedWriter(writer, block.amhi(), false);
		writer.__n2c624232cdd221771294dfbb((IFilterSink)compressedWriter);
		writer.__n7902699be42c8a8e46fbbb45(new SegmentedByteBuffer(data, offset, count));
		if (block.amhi().zzg > 0L && block.amhi().zzf > 0L)
		{
			this.reader.xya(block.amhi().zzg);
			byte[] buffer = new byte[block.amhi().zzf];
			for (int i = 0; i < buffer.Length; i++)
			{
				buffer[i] = this.reader.xyb();
			}
			Decompressor decompressor = new Decompressor();
			DecompressedReader decompressedReader = new DecompressedReader(decompressor, block.amhj());
			decompressor.__n2c624232cdd221771294dfbb((IFilterSink)decompressedReader);
			decompressor.__n7902699be42c8a8e46fbbb45(new SegmentedByteBuffer(buffer));
			// long.MinValue is also Extent's initial Sentinel value, so any other value is read as
			// an offset relative to zzg.
			if (block.amhj().Sentinel != long.MinValue)
			{
				this.reader.xya(block.amhi().zzg + block.amhj().Sentinel);
				this.tableWriter.WriteTable(block.amhl());
			}
		}
		// The cast to ushort keeps only the low 16 bits of apln().
		block.amhk().amhd(this.symbols.vuh((ushort)block.amhl().apln()));
	}
}
