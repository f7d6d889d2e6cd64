using System.IO;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Rebuilds an enhanced metafile that is carried in chunks inside WMF escape records. RenderToBytes
/// creates a buffer and drives the record walk through TryLoad. During the walk, ReadRecord appends
/// the payload of each matching escape to that buffer and tracks whether the declared total and
/// chunk count have been reached.
/// </summary>
internal class EmfEscapeExtractor : BoundsCalculator2
{
	private int recordCount;

	private MemoryStream stream;

	private bool isComplete;

	public EmfEscapeExtractor(MetafileReader reader)
		: base(reader)
	{
	}

	internal byte[] RenderToBytes()
	{
		// The stream has to exist before TryLoad runs, because ReadRecord writes each chunk into
		// it.
		stream = new MemoryStream();
		((DrawingSessionBase)this).TryLoad(default(SizeF), false);
		byte[] array = stream.ToArray();
		CommonUtil.DisposeStream(stream);
		stream = null;
		// Returns null when the last chunk read did not complete the assembly, and also when
		// nothing was collected.
		if (!isComplete)
		{
			return null;
		}
		if (array.Length <= 0)
		{
			return null;
		}
		return array;
	}

	protected override bool ReadRecord()
	{
		if (CurrentRecord().RecordType() != GdiWmfRecordType.WmfEscape)
		{
			return false;
		}
		GdiEscape gdiEscape = (GdiEscape)Reader().ReadInt16();
		if (gdiEscape != GdiEscape.MetaEscapeEnhancedMetafile)
		{
			return false;
		}
		Reader().ReadUInt16();
		int commentIdentifier = Reader().ReadInt32();
		int commentType = Reader().ReadInt32();
		int version = Reader().ReadInt32();
		// An escape is ignored if its identifier, comment type or version differs from the
		// expected constant.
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
		Reader().ReadUInt16();
		Reader().ReadInt32();
		int commentRecordCount = Reader().ReadInt32();
		int currentRecordSize = Reader().ReadInt32();
		int remainingBytes = Reader().ReadInt32();
		int enhancedMetafileSize = Reader().ReadInt32();
		byte[] buffer = Reader().ReadBytes(currentRecordSize);
		stream.Write(buffer, 0, buffer.Length);
		recordCount++;
		// The result is complete only if the collected length equals the declared total, no bytes
		// remain and the chunk count matches the declared count. For example, if three chunks are
		// declared but only two are seen, the result stays incomplete.
		if (enhancedMetafileSize == stream.Length && remainingBytes == 0)
		{
			isComplete = commentRecordCount == recordCount;
		}
		else
		{
			isComplete = false;
		}
		// Returns true while fewer bytes than the declared total have been collected.
		return stream.Length < enhancedMetafileSize;
	}
}
