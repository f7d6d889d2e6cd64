// Written from its callers: the converter stream of the text/HTML/RTF converter pipelines, declared in no copy.
// One class under three names (aliases in RenamedTypes.Mime.cs): StreamCopier.CopyStream creates it as ProgressStream(source,
// converter) and reads converted bytes from it; the builders' BeginTransform(Stream, BlockStream) hand it to the pipeline's
// writer as the byte sink (ByteSink in TextEncodingWriter/CharStreamWriter: SetReader, GetBuffer, Commit, Complete) and
// BeginTransformSource(BlockStream, Stream) to the pipeline's reader as the byte source (StreamTextReader/BlockDecoder:
// TryGetBlock, Advance). It is also the IRefreshable progress target the readers/writers notify after moving bytes.
using System;
using System.IO;

internal class BlockStream : Stream, IRefreshable
{
	private RtfConversionStep pipeline;
	private bool writeMode;
	private bool pipelineDone;
	private bool progressed;

	// Sink side (read mode): the caller's Read buffer the writer fills, and the writer's queue for what did not fit.
	private IBufferReader reader;
	private byte[] target;
	private int targetOffset;
	private int targetCount;
	private int produced;
	private bool endOfOutput;

	// Source side (write mode): the caller's Write buffer the reader takes blocks from.
	private byte[] block;
	private int blockOffset;
	private int blockCount;
	private bool endOfInput;

	/// <summary>
	/// Read mode: reading gives the bytes the converter makes of source.
	/// </summary>
	internal BlockStream(Stream source, StreamCopier converter)
	{
		if (source == null || converter == null)
			throw new ArgumentNullException(source == null ? "source" : "converter");
		this.pipeline = converter.BeginTransform(source, this);
	}

	/// <summary>
	/// Write mode: bytes written are converted into destination.
	/// </summary>
	internal BlockStream(StreamCopier converter, Stream destination)
	{
		if (destination == null || converter == null)
			throw new ArgumentNullException(destination == null ? "destination" : "converter");
		this.writeMode = true;
		this.pipeline = converter.BeginTransformSource(this, destination);
	}

	public override bool CanRead { get { return !this.writeMode && this.pipeline != null; } }

	public override bool CanWrite { get { return this.writeMode && this.pipeline != null; } }

	public override bool CanSeek { get { return false; } }

	public override long Length { get { throw new NotSupportedException(); } }

	public override long Position
	{
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (!this.CanRead)
			throw new NotSupportedException();
		if (buffer == null)
			throw new ArgumentNullException("buffer");
		if (offset < 0 || count < 0 || offset > buffer.Length - count)
			throw new ArgumentOutOfRangeException("offset");
		this.target = buffer;
		this.targetOffset = offset;
		this.targetCount = count;
		this.produced = 0;
		try
		{
			while (true)
			{
				this.DrainReader();
				if (this.produced == count || this.endOfOutput || this.pipelineDone)
					break;
				this.progressed = false;
				this.pipeline.Process();
				// A step that moved no bytes in or out and reports itself finished has nothing more to give.
				if (!this.progressed && this.pipeline.IsComplete())
					this.pipelineDone = true;
			}
			return this.produced;
		}
		finally
		{
			this.target = null;
			this.targetCount = 0;
		}
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (!this.CanWrite)
			throw new NotSupportedException();
		if (buffer == null)
			throw new ArgumentNullException("buffer");
		if (offset < 0 || count < 0 || offset > buffer.Length - count)
			throw new ArgumentOutOfRangeException("offset");
		this.block = buffer;
		this.blockOffset = offset;
		this.blockCount = count;
		try
		{
			while (this.blockCount != 0 && !this.pipelineDone)
			{
				this.pipeline.Process();
				if (this.pipeline.IsComplete())
					this.pipelineDone = true;
			}
		}
		finally
		{
			this.block = null;
			this.blockCount = 0;
		}
	}

	public override void Flush()
	{
		if (this.pipeline == null)
			throw new ObjectDisposedException("BlockStream");
		if (!this.writeMode)
			return;
		// The end of the input lets the reader finish its last characters; the pipeline then runs to its end.
		this.endOfInput = true;
		while (!this.pipelineDone)
		{
			this.pipeline.Process();
			if (this.pipeline.IsComplete())
				this.pipelineDone = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing && this.pipeline != null)
			{
				if (this.writeMode)
					this.Flush();
				IDisposable disposable = this.pipeline as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
		finally
		{
			this.pipeline = null;
			this.reader = null;
			base.Dispose(disposing);
		}
	}

	private void DrainReader()
	{
		if (this.reader == null)
			return;
		byte[] data;
		int offset;
		int count;
		while (this.produced < this.targetCount && this.reader.TryGetBuffer(out data, out offset, out count))
		{
			int n = Math.Min(count, this.targetCount - this.produced);
			Buffer.BlockCopy(data, offset, this.target, this.targetOffset + this.produced, n);
			this.produced += n;
			this.reader.Consume(n);
		}
	}

	/// <summary>
	/// Sink side: the writer that queues what does not fit into the Read buffer; the stream takes it from there.
	/// </summary>
	internal void SetReader(IBufferReader reader)
	{
		this.reader = reader;
	}

	/// <summary>
	/// Sink side: the free part of the Read buffer (count 0 outside a Read).
	/// </summary>
	internal void GetBuffer(out byte[] buffer, out int offset, out int count)
	{
		if (this.target == null)
		{
			buffer = new byte[0];
			offset = 0;
			count = 0;
			return;
		}
		buffer = this.target;
		offset = this.targetOffset + this.produced;
		count = this.targetCount - this.produced;
	}

	/// <summary>
	/// Sink side: count bytes were written at the place GetBuffer gave.
	/// </summary>
	internal void Commit(int count)
	{
		if (count < 0 || count > this.targetCount - this.produced)
			throw new ArgumentOutOfRangeException("count");
		this.produced += count;
		if (count != 0)
			this.progressed = true;
	}

	/// <summary>
	/// Sink side: the writer has handed over its last byte.
	/// </summary>
	internal void Complete()
	{
		this.endOfOutput = true;
		this.progressed = true;
	}

	/// <summary>
	/// Source side: the unread part of the current Write buffer; false while no bytes wait and the input has not ended.
	/// </summary>
	internal bool TryGetBlock(out byte[] data, out int offset, out int count, out bool endOfStream)
	{
		data = this.block;
		offset = this.blockOffset;
		count = this.blockCount;
		endOfStream = this.endOfInput;
		return count != 0 || this.endOfInput;
	}

	/// <summary>
	/// Source side: count bytes of the block were taken.
	/// </summary>
	internal void Advance(int count)
	{
		if (count < 0 || count > this.blockCount)
			throw new ArgumentOutOfRangeException("count");
		this.blockOffset += count;
		this.blockCount -= count;
		if (count != 0)
			this.progressed = true;
	}

	/// <summary>
	/// Progress notice of the readers/writers that moved bytes through a plain stream.
	/// </summary>
	public void Refresh()
	{
		this.progressed = true;
	}
}
