/*
 * Exposes a compound-file directory entry as a stream that keeps data in an in-memory buffer
 * stream until it grows past 32768 bytes, then reads and writes the compound file directly. Each
 * member checks whether the base buffer stream is present. If it is, the call goes to the base
 * class; if not, the class uses its own position and the entry's size.
 */
using System.IO;

internal class TemporaryStream : CompoundStream, IStorageEntry
{
	public TemporaryStream(CompoundFile2 A_0, DirectoryEntry A_1) : base(A_0, A_1)
	{
	}

	public override void ResetBuffer()
	{
		// Entries of 32768 bytes or more skip the base reset, but the position is cleared either
		// way.
		if (base.GetEntry().GetSize() < 32768u)
		{
			base.ResetBuffer();
		}
		this.position = 0L;
	}

	public override int Read(byte[] A_0, int A_1, int A_2)
	{
		int read;
		if (base.GetBufferStream() != null)
		{
			read = base.Read(A_0, A_1, A_2);
		}
		else
		{
			// ReadData fills from index zero, so a nonzero offset reads into a temporary array and
			// copies it over; offset 10, count 4 fills A_0[10..13].
			byte[] target = (A_1 == 0) ? A_0 : new byte[A_2];
			read = base.GetCompoundFile().ReadData(base.GetEntry(), this.position, target, A_2);
			if (A_1 != 0 && read > 0)
			{
				System.Buffer.BlockCopy(target, 0, A_0, A_1, read);
			}
		}
		this.position += (long)read;
		return read;
	}

	public override void Write(byte[] A_0, int A_1, int A_2)
	{
		if (base.GetBufferStream() == null)
		{
			base.GetCompoundFile().WriteData(base.GetEntry(), this.position, A_0, A_1, A_2);
		}
		else
		{
			base.Write(A_0, A_1, A_2);
			// For example, a 32760-byte buffer plus a 16-byte write reaches 32776, so the buffer
			// is written to the file and dropped.
			if (base.GetBufferStream().Length > 32768L)
			{
				base.GetCompoundFile().WriteStream(base.GetEntry(), base.GetBufferStream());
				base.SetBufferStream(null);
			}
		}
		this.position += (long)A_2;
	}

	public override long Seek(long A_0, SeekOrigin A_1)
	{
		if (base.GetBufferStream() == null)
		{
			switch (A_1)
			{
			case SeekOrigin.Begin:
				this.position = A_0;
				break;
			case SeekOrigin.Current:
				this.position += A_0;
				break;
			case SeekOrigin.End:
				// The entry size is the end, so a negative offset counts back from it.
				this.position = base.GetEntry().GetSize() + A_0;
				break;
			}
		}
		else
		{
			this.position = base.GetBufferStream().Seek(A_0, A_1);
		}
		return this.position;
	}

	public override void SetLength(long A_0)
	{
		if (base.GetBufferStream() != null)
		{
			base.SetLength(A_0);
		}
		base.GetEntry().SetSize((uint)A_0);
	}

	public override long Length
	{
		get
		{
			if (base.GetBufferStream() == null)
			{
				return base.GetEntry().GetSize();
			}
			return base.GetBufferStream().Length;
		}
	}

	public override long Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
			if (base.GetBufferStream() != null)
			{
				base.GetBufferStream().Position = value;
			}
		}
	}

	public override void Flush()
	{
		if (base.GetBufferStream() != null)
		{
			base.Flush();
		}
	}

	private const int BufferThreshold = 32768;

	private long position;
}
