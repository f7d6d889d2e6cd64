using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Walks a metafile's records and keeps the payload of a StretchDib record as raw bytes.
/// GetDibBytes starts the walk through TryLoad and then returns whatever ReadRecord captured.
/// </summary>
internal class DibExtractor : BoundsCalculator2
{
	private byte[] dibBytes;

	public DibExtractor(MetafileImage reader)
		: base(reader)
	{
	}

	protected override bool ReadRecord()
	{
		GdiWmfRecordType recordType = CurrentRecord().RecordType();
		switch (recordType)
		{
		case GdiWmfRecordType.WmfSetWindowOrg:
		case GdiWmfRecordType.WmfSetWindowExt:
			return true;
		}
		if (recordType == GdiWmfRecordType.WmfStretchDib)
		{
			// Skips a fixed 22-byte prefix of the record, and the size below is reduced by the
			// same 22 so that only the remaining payload is read.
			Reader().BaseStream.Position += 22L;
			int size = CurrentRecord().Size() - 22;
			dibBytes = ImageUtil.ReadEmfRecord(Reader(), size);
			return false;
		}
		return false;
	}

	internal byte[] GetDibBytes()
	{
		((DrawingSessionBase)this).TryLoad(default(SizeF), false);
		// Stays null unless a StretchDib record was read during the walk.
		return dibBytes;
	}
}
