/// <summary>
/// Used to read records into a <see cref="RecordTable5"/>.
/// </summary>
internal partial class SheetReader4 : ReaderBase
{
	/// <summary>
	/// Order matters: ReadBOF consumes its fields, one aqxs() result is discarded, and the next
	/// becomes m_BOFStart, whose audp() feeds the table that m_records wraps.
	/// </summary>
	internal SheetReader4(BinaryStreamReader2 reader)
	{
		m_wsReader = new BlockSource(reader);
		ReadBOF();
		m_wsReader.aqxs();
		m_BOFStart = m_wsReader.aqxs();
		RecordTableReader oNameTableStart = new RecordTableReader(m_BOFStart.audp());
		m_records = new RecordTable5(oNameTableStart.ReadTable());
	}

	internal bool HasResult()
	{
		// Results exist only when the table's Items() is non-null.
		return m_records.Items() != null;
	}

	private void ReadBOF()
	{
		m_wsReader.aqxo();
		m_wsReader.aqxo();
		m_wsReader.aqxo();
		m_wsReader.aqxq();
	}

	internal override void Serialize(EndianWriter visitor)
	{
		// This reader cannot be written back.
		throw new System.NotSupportedException("");
	}
}
