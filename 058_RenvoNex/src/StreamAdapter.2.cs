/// <summary>
/// Exposes an ordinary Stream as a RandomAccessStream by seeking to the requested position before
/// every read or write, which requires a seekable stream. Disposal closes the wrapped stream only
/// when ownsStream is true, and it always drops the reference.
/// </summary>
internal class StreamAdapter : RandomAccessStream {
	protected bool ownsStream;
	protected System.IO.Stream stream;
	public StreamAdapter(System.IO.Stream stream, bool ownsStream) {
		this.stream = stream;
		this.ownsStream = ownsStream;
	}
	protected override void Dispose() {
		if(ownsStream)
			stream.Close();
		stream = null;
		base.Dispose();
	}
	internal override int ReadAt(long position, byte[] buffer, int offset, int count) {
		stream.Position = position;
		// Read may return fewer bytes than count, and returns zero at the end of the stream.
		return stream.Read(buffer, offset, count);
	}
	internal override void SetLength(long length) { stream.SetLength(length); }
	internal override void WriteAt(long position, byte[] buffer, int offset, int count) {
		stream.Position = position;
		stream.Write(buffer, offset, count);
	}
	internal override long Length { get { return stream.Length; } }
}
