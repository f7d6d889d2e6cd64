/// <summary>
/// WriteTable fills an ObjectList from the shared BitReader in a fixed order: a value from xxx and
/// a count from xyc. Only a positive count is followed by an offset size, the offsets and the data
/// bytes. A final xxx value less one ends the table.
/// </summary>
internal class TableWriter3
{
	private BitReader reader;

	public TableWriter3(BitReader reader)
	{
		this.reader = reader;
	}
	internal void WriteTable(ObjectList table)
	{
		table.apll(this.reader.xxx());
		table.aplm((int)this.reader.xyc());
		if (table.apln() > 0)
		{
			table.aplm(this.reader.xyd());
			// There is one more offset than the count. For example, count 3 reads four offsets,
			// and a last offset of 11 gives 10 data bytes.
			table.aplm(new int[table.apln() + 1]);
			for (int i = 0; i <= table.apln(); i++)
			{
				table.aplp()[i] = this.reader.xya((int)table.aplo());
			}
			int lastOffset = table.aplp()[table.aplp().Length - 1];
			int dataLength = lastOffset - 1;
			table.aplm(new byte[dataLength]);
			for (int j = 0; j < table.aplm().Length; j++)
			{
				table.aplm()[j] = this.reader.xyb();
			}
		}
		table.aplm(this.reader.xxx() - 1L);
	}
}
