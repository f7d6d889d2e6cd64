namespace Spire.CompoundFile.XLS.Native
{
	/// <summary>
	/// Values equal SeekOrigin's, so a direct cast between the two keeps its meaning.
	/// </summary>
	internal enum STREAM_SEEK
	{
		STREAM_SEEK_SET	= 0,        // offsets relative to start (SeekOrigin.Begin)
		STREAM_SEEK_CUR	= 1,        // offsets relative to current seek pos (SeekOrigin.Current)
		STREAM_SEEK_END	= 2,        // offsets relative to end (SeekOrigin.End)
	}

}
