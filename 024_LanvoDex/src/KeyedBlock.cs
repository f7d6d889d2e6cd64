internal partial class KeyedBlock : KeyedRecord
{
	/// <summary>
	/// Reads in the order Write emits: aiqn, the entry count, aiqk, and then count BitPacker
	/// entries, each read with the version and aiqk.
	/// </summary>
	internal static KeyedBlock Read(ByteReader2 reader, int version)
	{
		int messageId = 16;
		KeyedBlock block = new KeyedBlock();
		block.aiqm = version;
		block.aiqn = reader.aazg();
		int count = reader.aazf();
		block.aiqk = reader.aazc();
		// Rejects a negative count, or an aiqk below the minimum that BitPacker.aapp gives for the
		// version, before the array is allocated.
		if (count < 0 || block.aiqk < BitPacker.aapp(version))
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
		}
		block.aiql = new BitPacker[count];
		for (int i = 0; i < count; i++)
		{
			block.aiql[i] = BitPacker.aapp(reader, version, block.aiqk);
		}
		return block;
	}

	internal override void Write(ByteWriter writer)
	{
		writer.aayz((int)this.aiqn);
		writer.aayy(this.aiql.Length);
		writer.aayw(this.aiqk);
		for (int i = 0; i < this.aiql.Length; i++)
		{
			this.aiql[i].aapp(writer, this.aiqk);
		}
	}

	/// <summary>
	/// Recomputes aiqk from the version that Read stored in aiqm, through StreamUtil.aaws with a
	/// width argument of 4.
	/// </summary>
	internal void UpdateChecksum()
	{
		this.aiqk = StreamUtil.aaws((long)BitPacker.aapp(this.aiqm), 4);
	}

	public KeyedBlock()
	{
	}
}
