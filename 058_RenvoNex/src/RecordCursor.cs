/// <summary>
/// Each call reads one field of the decoder's current chunk, so the values follow the decoder as it
/// moves between chunks. GetData and GetCount read the decoder's raw input and chunk start instead
/// of the chunk.
/// </summary>
internal struct RecordCursor
{
	internal byte[] GetData()
	{
		return decoder.RawInput();
	}
	internal int GetCount()
	{
		return decoder.ChunkStart();
	}
	internal int GetOffset()
	{
		return decoder.Chunks()[decoder.CurrentChunk()].OwnerId;
	}
	internal short GetKind()
	{
		return decoder.Chunks()[decoder.CurrentChunk()].Permissions;
	}
	internal int GetSize()
	{
		return decoder.Chunks()[decoder.CurrentChunk()].Size;
	}
	internal bool GetIsLast()
	{
		return decoder.Chunks()[decoder.CurrentChunk()].HasSetGid;
	}
	internal bool GetIsValid()
	{
		return decoder.Chunks()[decoder.CurrentChunk()].HasSticky;
	}
	private ChunkDecoder decoder;
	internal RecordCursor(ChunkDecoder chunkDecoder)
	{
		decoder = chunkDecoder;
	}
}
