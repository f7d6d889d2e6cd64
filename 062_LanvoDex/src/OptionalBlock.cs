/*
 * Writes a PackedRecord only when the presence flag is set. On read, the flag alone decides
 * whether one is expected.
 */
using System.IO;

internal class OptionalBlock:
	BinaryRecord
{
	private bool m_isSeries = false;
	private PackedRecord m_seriesFormat = null;

	internal bool HasValue()
	{
		return m_isSeries;
	}

	internal void HasValue(bool input)
	{
		m_isSeries=input;
	}

	internal PackedRecord Payload()
	{
		return m_seriesFormat;
	}

	internal void Payload(PackedRecord sf)
	{
		// The flag follows the payload, so passing null also clears it.
		m_isSeries=sf!=null;
		m_seriesFormat=sf;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		// HasValue must be set before reading, because the stream holds no marker saying a payload
		// follows.
		if (m_isSeries==false) return;

		Payload(new PackedRecord());
		Payload().ReadFrom(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		if (m_isSeries==false) return;

		Payload().WriteTo(writer);
	}
}
