// Written from its callers (CompoundStorage2.CreateStream/GetStream; the LanvoDex classes of this name
// are internal to LanvoDex): the NamedStream (IPathStore's stream) over a data stream of a compound file, named after its
// entry. Disposing the view leaves the data stream in its storage; Flush writes it into the file.
using System.IO;

internal class StreamAdapter : NamedStream
{
	private BaseRecord record;

	public StreamAdapter(BaseRecord record)
		: base(record.GetEntry().Name)
	{
		this.record = record;
	}

	public override bool CanRead
	{
		get { return record.CanRead; }
	}

	public override bool CanSeek
	{
		get { return record.CanSeek; }
	}

	public override bool CanWrite
	{
		get { return record.CanWrite; }
	}

	public override long Length
	{
		get { return record.Length; }
	}

	public override long Position
	{
		get { return record.Position; }
		set { record.Position = value; }
	}

	public override void Flush()
	{
		record.Flush();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return record.Read(buffer, offset, count);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		record.Write(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return record.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		record.SetLength(value);
	}
}
