/*
 * Reassembles data that a metafile carries split across escape records. ExtractEscapeData creates
 * a buffer, calls luy, and hands back the collected bytes. ReadRecord appends the payload of each
 * matching escape record to that buffer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing;
using System.IO;

internal class MetafileEscapeReader : MetafileRecordHandler
{
	private int recordCount;

	private MemoryStream buffer;

	private bool isComplete;

	public MetafileEscapeReader(PageInfo page)
		: base(page)
	{
	}

	/// <summary>
	/// Returns null when the chunks did not add up to a complete set or no bytes were gathered. The
	/// buffer is created before luy runs because ReadRecord writes into it, and it is cleared
	/// afterwards.
	/// </summary>
	internal byte[] ExtractEscapeData()
	{
		buffer = new MemoryStream();
		luy(default(SizeF), false);
		byte[] data = buffer.ToArray();
		GeneralUtils.CloseStream(buffer);
		buffer = null;
		if (!isComplete)
		{
			return null;
		}
		if (data.Length <= 0)
		{
			return null;
		}
		return data;
	}

	/// <summary>
	/// A record is taken only if it is a WmfEscape with MetaEscapeEnhancedMetafile and its
	/// identifier, type and version equal fixed values; any other record returns false. After a
	/// matching record, the method returns true only while the collected bytes fall short of the
	/// declared total.
	/// </summary>
	protected override bool ReadRecord()
	{
		if (lvf().aisl() != GdiWmfRecordType.WmfEscape)
		{
			return false;
		}
		GdiEscape escape = (GdiEscape)lvc().ReadInt16();
		if (escape != GdiEscape.MetaEscapeEnhancedMetafile)
		{
			return false;
		}
		lvc().ReadUInt16();
		int commentIdentifier = lvc().ReadInt32();
		int commentType = lvc().ReadInt32();
		int version = lvc().ReadInt32();
		if (commentIdentifier != 1128680791)
		{
			return false;
		}
		if (commentType != 1)
		{
			return false;
		}
		if (version != 65536)
		{
			return false;
		}
		lvc().ReadUInt16();
		lvc().ReadInt32();
		int commentRecordCount = lvc().ReadInt32();
		int currentRecordSize = lvc().ReadInt32();
		int remainingBytes = lvc().ReadInt32();
		int totalSize = lvc().ReadInt32();
		byte[] chunk = lvc().ReadBytes(currentRecordSize);
		buffer.Write(chunk, 0, chunk.Length);
		recordCount++;
		// For example, with chunks of 100 and 50 bytes and a total of 150, the first record leaves
		// isComplete false and returns true. The second record reaches 150, with 0 bytes remaining
		// and a count of 2, so it sets isComplete and returns false.
		isComplete = totalSize == buffer.Length && remainingBytes == 0 && commentRecordCount == recordCount;
		return buffer.Length < totalSize;
	}
}
