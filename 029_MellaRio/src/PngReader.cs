using System.Linq;
using System.Text;

internal abstract class PngReader
{
	internal System.IO.Stream source;
	private int position;
	internal byte[] buffer = new byte[8];

	protected abstract bool ReadChunk();

	public virtual void Load(System.IO.Stream stream)
	{
		this.source = stream;
		int read = this.source.Read(this.buffer, 0, this.buffer.Length);
		if (read < 8)
		{
			return;
		}
		if (this.buffer[0] != 137 || this.buffer[1] != 80 || this.buffer[2] != 78 || this.buffer[3] != 71
			|| this.buffer[4] != 13 || this.buffer[5] != 10 || this.buffer[6] != 26 || this.buffer[7] != 10)
		{
			return;
		}
		this.position += 8;
		while (true)
		{
			read = this.source.Read(this.buffer, 0, this.buffer.Length);
			if (read < 8)
			{
				return;
			}
			int chunkSize = 8 + this.ReadBigEndianInt() + 4;
			bool more = this.ReadChunk();
			this.position += chunkSize;
			if (!more)
			{
				return;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected int Position()
	{
		return this.position;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected string ChunkType()
	{
		return System.Text.Encoding.ASCII.GetString(this.buffer, 4, 4);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected int ReadBigEndianInt()
	{
		int result = 0;
		for (int index = 0; index < 4; index++)
		{
			result += (this.buffer[index] & 255) << 24 - index * 8;
		}
		return result;
	}

	protected void SkipChunk()
	{
		int length = this.ReadBigEndianInt() + 4;
		this.Skip(length);
	}

	protected void Skip(long count)
	{
		while (count > 0L)
		{
			long newPosition = this.source.Seek(count, System.IO.SeekOrigin.Current);
			if (newPosition <= 0L)
			{
				return;
			}
			count -= newPosition;
		}
	}
}
